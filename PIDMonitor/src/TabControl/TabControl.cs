using System;
using System.Windows.Forms;

namespace PIDMonitor.TabControl
{
	/// <summary>
	/// The tab control of the main window and of the tab pages the plug-ins add, over the
	/// WinForms tab control; its page collection holds PIDMonitor TabPages.
	/// </summary>
	public class TabControl : System.Windows.Forms.TabControl
	{
		private TabPageCollection tabPages;

		public TabControl()
		{
			tabPages = new TabPageCollection(this);
		}

		public new TabPageCollection TabPages
		{
			get { return tabPages; }
		}

		public new TabPage SelectedTab
		{
			get { return base.SelectedTab as TabPage; }
			set { base.SelectedTab = value; }
		}

		/// <summary>
		/// The pages in display order.
		/// </summary>
		public new class TabPageCollection
		{
			private TabControl owner;

			internal TabPageCollection(TabControl owner)
			{
				this.owner = owner;
			}

			private System.Windows.Forms.TabControl.TabPageCollection Pages
			{
				get { return ((System.Windows.Forms.TabControl)owner).TabPages; }
			}

			public int Count
			{
				get { return Pages.Count; }
			}

			public void Add(TabPage page)
			{
				Pages.Add(page);
			}

			public void Insert(int index, TabPage page)
			{
				Pages.Insert(index, page);
			}

			public void RemoveAt(int index)
			{
				Pages.RemoveAt(index);
			}

			public void CopyTo(TabPage[] array)
			{
				((System.Collections.ICollection)Pages).CopyTo(array, 0);
			}
		}
	}
}
