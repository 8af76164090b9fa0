using System.ComponentModel.Design;
using System.Windows.Forms;

namespace PIDMonitor.Extensibility
{
	/// <summary>
	/// Menu items known to the PIDMonitor menu manager.
	/// </summary>
	public enum PIDMonitorMenu 
	{ 
		/// <summary>
		/// The menu a command is placed under. Renaming or reordering members changes what the
		/// values mean to code that stored or compared them.
		/// </summary>
		File,
		Connection,
		View,
		Settings,
		Tools
	}
}
