using System;
using System.Windows.Forms;
using PIDMonitor.Extensibility;
using PIDMonitor.TabControl;

namespace PIDMonitor.Utils
{
	/// <summary>
	/// Implements a tab control service using custom tab control.
	/// </summary>
	class TabControlService : ITabControlService
	{
		private TabControl.TabControl ctrl;
		public TabControlService(TabControl.TabControl ctrl)
		{
			this.ctrl = ctrl;
		}

		int ITabControlService.GetPageCount()
		{
			return ctrl.TabPages.Count;
		}

		void ITabControlService.AddTab(int requestedIndex, TabPageInfo page)
		{
			TabControl.TabPage ctrlpage = new TabControl.TabPage(page.Title, page.Control);
			if (page.Image != null)
			{
				// The image list is created only when the first tab with an image arrives, and
				// later images are added to that same list.
				if (ctrl.ImageList == null)
				{
					ctrl.ImageList = new ImageList();
				}
				ctrl.ImageList.Images.Add(page.Image);
				// The new image is always last, so with three images the page gets index 2.
				ctrlpage.ImageIndex = ctrl.ImageList.Images.Count - 1;
			}
			// A negative index or one at or past the page count appends the tab instead of
			// inserting it.
			if (requestedIndex < 0 || requestedIndex >= ctrl.TabPages.Count)
				ctrl.TabPages.Add(ctrlpage);
			else
				ctrl.TabPages.Insert(requestedIndex, ctrlpage);
		}
	}
}
