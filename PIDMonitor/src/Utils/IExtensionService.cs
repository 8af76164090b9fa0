using System.Collections;
using System.Reflection;

namespace PIDMonitor.Utils
{
	/// <summary>
	/// Loads the plug-in assemblies and creates their PIDMonitor extensions.
	/// </summary>
	public interface IExtensionService
	{
		void LoadExtension(string path);
		ICollection GetLoadedExtensions();
		Assembly LoadAssembly(string path);
	}
}
