/*
 * Registers as a PIDMonitor extender and adds one tab per database module, each holding a
 * ModulePIDListCtrl bound to the shared DataConnection. Modules whose icon is S3000 or SAX500 get
 * a magenta-keyed bitmap; other modules get no image.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PIDMonitor.Extensibility;
using SelleZo.J1939.Data;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;

namespace PIDMonitor.ModulePIDList
{
	[PIDMonitorExtender("Module PID List Tabs", WarnOnRemove = true)]
	[ToolboxBitmap(typeof(ModulePIDListExtender))]
	public class ModulePIDListExtender : Component
	{
		public ModulePIDListExtender(IContainer container)
		{
			// Adding to the container first gives this component a site, which the GetService
			// calls below depend on.
			container.Add(this);

			IUserInterfaceService userService = GetService(typeof(IUserInterfaceService)) as IUserInterfaceService;
			ITabControlService tabService = GetService(typeof(ITabControlService)) as ITabControlService;
			DataConnection connection = GetService(typeof(DataConnection)) as DataConnection;
			if (userService == null)
				throw new NullReferenceException("Failed to acquire the IUserInterface service");
			if (tabService == null)
				throw new NullReferenceException("Failed to acquire the ITabControlService service");
			if (connection == null)
				throw new NullReferenceException("Failed to acquire the DataConnection service");

			// Tabs are inserted starting at index 1, one after another, in module order.
			int tabIndex = 1;
			foreach (Module mod in connection.Database.Modules)
			{
				ModulePIDListCtrl modCtrl;

				modCtrl = new ModulePIDListCtrl();
				modCtrl.Connection = connection;
				modCtrl.Module = mod.Name;

				// A null icon becomes empty so Trim and ToUpper are safe, and an empty icon falls
				// through to no image.
				string icon = (mod.Icon != null) ? mod.Icon : string.Empty;
				Image tabImg; // Images need to be within this scope for the image to show up in the tab
				switch (icon.Trim().ToUpper())
				{
					case "S3000":
						// Clones the resource so MakeTransparent changes only this tab's copy.
						tabImg = (Bitmap)Properties.Resources.S3000.Clone();
						((Bitmap)tabImg).MakeTransparent(Color.FromArgb(0xFF, 0x00, 0xFF));
						break;
					case "SAX500":
						tabImg = (Bitmap)Properties.Resources.SAX500.Clone();
						((Bitmap)tabImg).MakeTransparent(Color.FromArgb(0xFF, 0x00, 0xFF));
						break;
					default:
						tabImg = null;
						break;
				}
				
				tabService.AddTab(tabIndex++, new TabPageInfo(mod.FriendlyName, tabImg, modCtrl));
			}
		}
	}
}
