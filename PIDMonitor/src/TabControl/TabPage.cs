using System;
using System.Windows.Forms;

namespace PIDMonitor.TabControl
{
	/// <summary>
	/// A page of the PIDMonitor tab control: a title, an image index into the tab control's
	/// ImageList, and the control it shows.
	/// </summary>
	public class TabPage : System.Windows.Forms.TabPage
	{
		public TabPage()
		{
		}

		/// <summary>
		/// A page that shows the control filling it.
		/// </summary>
		public TabPage(string title, Control control)
		{
			Text = title;
			control.Dock = DockStyle.Fill;
			Controls.Add(control);
		}

		public string Title
		{
			get { return Text; }
			set { Text = value; }
		}

		/// <summary>
		/// True while this page is the selected page of its tab control; setting it true
		/// selects the page.
		/// </summary>
		public bool Selected
		{
			get
			{
				System.Windows.Forms.TabControl owner = Parent as System.Windows.Forms.TabControl;
				return owner != null && owner.SelectedTab == this;
			}
			set
			{
				System.Windows.Forms.TabControl owner = Parent as System.Windows.Forms.TabControl;
				if (value && owner != null)
					owner.SelectedTab = this;
			}
		}
	}
}
