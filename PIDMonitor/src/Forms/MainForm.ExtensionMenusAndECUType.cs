/*
 * Lets extensions place their commands in the main menus and the toolbar, and lets the user choose
 * the ECU type by hand or have it detected on a timer, after which the matching diagnostic
 * database is reloaded. Each extension menu item and toolbar button stores its
 * PIDMonitorMenuCommand in Tag, and removal and updates find their items by comparing that
 * reference. ECU selection shares Global.ECUType, Global.ECUSelectMode, Global.DetectECUPeriod and
 * Global.ConnStatus with the rest of the program. Every path that changes the ECU type sets
 * Global.ECUType before calling ReloadDiagnosticsDB, because that method picks its resource by
 * reading the global.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SelleZo.J1939;
using SelleZo.J1939.Data;
using PIDMonitor.Extensibility;
using PIDMonitor.Forms;
using System.IO;
using PIDMonitor.TabControl;
using PIDMonitor.Data;
using SelleZo.CAN;
using PIDMonitor.Diagnostics;
using System.Xml;
using PIDMonitor.Utils;

namespace PIDMonitor.Forms
{
    public partial class MainForm : Form, IServiceProvider, ITSC1SenderService
    {
		/// <summary>
		/// Disposes the designer components only on an explicit Dispose, not from a finalizer, and
		/// always passes the call on to the base Form.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) 
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        #region Extension menu commands

        /// <summary>
        /// A command whose Menu has no matching menu item gets no menu entry, but it can still get
        /// a toolbar button. In File and Tools the new entry goes in front of the first item that
        /// is not an extension command. Example: for [extA, Open, Save] the index is 1, so the new
        /// entry lands between extA and Open.
        /// </summary>
        private void AddMenuCommandItem(PIDMonitorMenuCommand command)
        {
            ToolStripMenuItem menu = GetMenuFromType(command.Menu);
            int index;
            if (menu != null)
            {
                index = GetMenuInsertIndex(command.Menu);
                ToolStripItem menuItem = CreateToolStripMenuItem(command);
                // -1 means no built-in item was found, or the menu has no insert rule, so the
                // entry is appended.
                if (index < 0 || index >= menu.DropDownItems.Count)
                    menu.DropDownItems.Add(menuItem);
                else
                    menu.DropDownItems.Insert(index, menuItem);
                // Separators tagged "extended" stay hidden until at least one extension command is
                // in the menu.
                ShowExtenderSeparators(menu, true);
            }

            // A toolbar button needs an image, because its DisplayStyle shows only the image.
            if (command.AddToToolbar && command.Image != null)
            {
                ToolStripButton button = new ToolStripButton();
                button.Tag = command;
                button.DisplayStyle = ToolStripItemDisplayStyle.Image;
                button.Text = command.Text;
                button.Image = command.Image;
                button.Checked = command.Checked;
                button.Enabled = command.Enabled;
                button.Visible = command.Visible;
                button.ImageTransparentColor = command.ImageTransparentColor;
                button.Size = new Size(23, 22);
                // Both the menu item and the button call the command's handler, so either one runs
                // the same action.
                button.Click += command.EventHandler;

                // extension buttons follow the built-in ones, ordered by priority
                for (index = 5; index < toolBar.Items.Count && toolBar.Items[index].Tag != null; index++)
                {
                    // The scan starts at toolbar position 5 and moves on while items have a Tag.
                    // It stops at the first untagged item or the first command with a higher
                    // ToolbarPriority. Example: priorities 1 and 3 at positions 5 and 6 give index
                    // 6 for a priority-2 command. Equal priorities go after existing ones, so
                    // buttons with the same priority keep the order they were added in.
                    PIDMonitorMenuCommand other = toolBar.Items[index].Tag as PIDMonitorMenuCommand;
                    if (other != null && other.ToolbarPriority > command.ToolbarPriority)
                        break;
                }
                toolBar.Items.Insert(index, button);
            }
        }

        /// <summary>
        /// Changes only separators whose Tag string is "extended" and leaves all other items alone.
        /// </summary>
        private void ShowExtenderSeparators(ToolStripMenuItem menu, bool show)
        {
            foreach (ToolStripItem item in menu.DropDownItems)
            {
                if (item is ToolStripSeparator)
                {
                    if (item.Tag != null && item.Tag.ToString() == "extended")
                        item.Visible = show;
                }
            }
        }

        /// <summary>
        /// Removes the command's menu entry and its toolbar button, if it has one. remaining counts
        /// the other extension commands left in the menu, and when none remain the extension
        /// separators are hidden again.
        /// </summary>
        private void RemoveMenuCommandItem(PIDMonitorMenuCommand command)
        {
            int remaining = 0;
            ToolStripMenuItem menu = GetMenuFromType(command.Menu);
            // The loop works on a copy because it removes items from DropDownItems while looping.
            ToolStripItem[] items = new ToolStripItem[menu.DropDownItems.Count];
            menu.DropDownItems.CopyTo(items, 0);
            foreach (ToolStripItem item in items)
            {
                PIDMonitorMenuCommand itemCommand = item.Tag as PIDMonitorMenuCommand;
                if (itemCommand != null)
                {
                    remaining++;
                    if (itemCommand == command)
                    {
                        remaining--;
                        menu.DropDownItems.Remove(item);
                        // Breaking right after Remove stops the foreach before it can go on over
                        // the toolbar collection it has just changed.
                        foreach (ToolStripItem toolItem in toolBar.Items)
                        {
                            PIDMonitorMenuCommand toolCommand = toolItem.Tag as PIDMonitorMenuCommand;
                            if (toolCommand == itemCommand)
                            {
                                toolBar.Items.Remove(toolItem);
                                break;
                            }
                        }
                    }
                }
            }
            ShowExtenderSeparators(menu, remaining != 0);
        }

        /// <summary>
        /// Copies a command's current state onto its menu item and toolbar button, matching them by
        /// reference. A button gets no ShortcutKeys, since only menu items show them.
        /// </summary>
        private void ChangeMenuCommandItem(PIDMonitorMenuCommand command)
        {
            ToolStripMenuItem menu = GetMenuFromType(command.Menu);
            foreach (ToolStripItem item in menu.DropDownItems)
            {
                PIDMonitorMenuCommand itemCommand = item.Tag as PIDMonitorMenuCommand;
                if (itemCommand != null && itemCommand == command && item is ToolStripMenuItem)
                    UpdateMenuItem((ToolStripMenuItem)item, itemCommand);
            }

            foreach (ToolStripItem toolItem in toolBar.Items)
            {
                ToolStripButton button = toolItem as ToolStripButton;
                PIDMonitorMenuCommand toolCommand = toolItem.Tag as PIDMonitorMenuCommand;
                if (toolCommand != null && toolCommand == command && button != null)
                {
                    button.Text = command.Text;
                    button.Image = command.Image;
                    button.Checked = command.Checked;
                    button.Enabled = command.Enabled;
                    button.Visible = command.Visible;
                    button.ImageTransparentColor = command.ImageTransparentColor;
                }
            }
        }

        /// <summary>
        /// Only File and Tools have an insert rule. For every other menu, and when every item is an
        /// extension command, the result is -1, which makes the caller append.
        /// </summary>
        private int GetMenuInsertIndex(PIDMonitorMenu menuType)
        {
            switch (menuType)
            {
                case PIDMonitorMenu.File:
                    for (int i = 0; i < fileMenuItem.DropDownItems.Count; i++)
                    {
                        if (!(fileMenuItem.DropDownItems[i].Tag is PIDMonitorMenuCommand))
                            return i;
                    }
                    return -1;
                case PIDMonitorMenu.Tools:
                    for (int i = 0; i < toolsMenuItem.DropDownItems.Count; i++)
                    {
                        if (!(toolsMenuItem.DropDownItems[i].Tag is PIDMonitorMenuCommand))
                            return i;
                    }
                    return -1;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Returns null for a PIDMonitorMenu value that has no case here.
        /// </summary>
        private ToolStripMenuItem GetMenuFromType(PIDMonitorMenu menuType)
        {
            ToolStripMenuItem menu = null;
            switch (menuType)
            {
                case PIDMonitorMenu.File: menu = fileMenuItem; break;
                case PIDMonitorMenu.Connection: menu = connectionMenuItem; break;
                case PIDMonitorMenu.View: menu = viewMenuItem; break;
                case PIDMonitorMenu.Settings: menu = settingsMenuItem; break;
                case PIDMonitorMenu.Tools: menu = toolsMenuItem; break;
            }
            return menu;
        }

        /// <summary>
        /// Tag is set so that RemoveMenuCommandItem and ChangeMenuCommandItem can find this item
        /// later.
        /// </summary>
        private ToolStripMenuItem CreateToolStripMenuItem(PIDMonitorMenuCommand command)
        {
            ToolStripMenuItem menuItem = new ToolStripMenuItem();
            menuItem.Tag = command;
            menuItem.Click += command.EventHandler;
            UpdateMenuItem(menuItem, command);
            return menuItem;
        }

        /// <summary>
        /// Applies all display state, shortcut keys included, and is shared by item creation and
        /// ChangeMenuCommandItem.
        /// </summary>
        private static void UpdateMenuItem(ToolStripMenuItem mi, PIDMonitorMenuCommand cmd)
        {
            mi.Text = cmd.Text;
            mi.Image = cmd.Image;
            mi.ShortcutKeys = cmd.Keys;
            mi.Checked = cmd.Checked;
            mi.Enabled = cmd.Enabled;
            mi.Visible = cmd.Visible;
            mi.ImageTransparentColor = cmd.ImageTransparentColor;
        }

        #endregion

        /// <summary>
        /// Explicit IServiceProvider implementation that hands the request to the form's own
        /// Component.GetService.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            return this.GetService(serviceType);
        }

        #region Auto detect ECU support

        /// <summary>
        /// Clears the trouble-code list and the engine data left from the previous ECU, then
        /// refreshes the views.
        /// </summary>
        private void ECUtypeChangedUpdate()
        {
            listCodes.Items.Clear();
            engineData.ResetData();
            UpdateAll();
        }

        /// <summary>
        /// Each manual-selection handler follows the same pattern, and Cancel changes nothing.
        /// Example: switching from MEFI5 (1) to S3000 (0) resets the data and adds module tab 0 + 2
        /// = 2, while picking S3000 again skips the reset and the tab but still reloads the
        /// database.
        /// </summary>
        private void S3000toolStripMenuItem_Click(object sender, EventArgs e)
       {
           DialogResult status;
           status=MessageBox.Show(this,"You have just selected Manually Select ECU type mode, and S3000 ECU as default ECU. Do you want to save this settings?", "Select S3000 ECU",
           MessageBoxButtons.OKCancel);
           switch (status)
           {
               case DialogResult.OK:
                   {
                       // The reset and the new tab are only needed when the type actually changes.
                       if (Global.ECUType != 0)
                       {
                           ECUtypeChangedUpdate();  //force update after ECU type changed.
                           // The module tab index is the ECU type plus 2.
                           mainTabControl.TabPages.Add(this.ModulesTabPages[2]);
                       }
                       Global.ECUType = 0;   //0------S3000 ECU
                       // Called after ECUType is set, so that the S3000 resource is the one
                       // loaded.
                       ReloadDiagnosticsDB();
                       // Also sets the check marks below and sets ECUSelectMode to 2.
                       ManualSelectECUMode();
                       ManSelectStripMenuItem.Checked = true;
                       AutoDetectStripMenuItem.Checked = false;
                       S3000StripMenuItem.Checked = true;
                       MEFI5StripMenuItem.Checked = false;
                       MEFI6StripMenuItem.Checked = false;
                       A36StripMenuItem.Checked = false;
                       break;
                   }
               case DialogResult.Cancel:
                   break;
           }
       }

        /// <summary>
        /// Same steps as the S3000 handler, for type 1.
        /// </summary>
        private void MEFI5toolStripMenuItem_Click(object sender, EventArgs e)
        {
            DialogResult status;
            status = MessageBox.Show(this, "You have just selected Manually Select ECU type mode, and MEFI5 ECU as default ECU. Do you want to save this settings?",
            "Select MEFI5 ECU",  MessageBoxButtons.OKCancel);
            switch (status)
            {
                case DialogResult.OK:
                    {
                        if (Global.ECUType != 1)   //ECU type changed, reset data
                        {
                            ECUtypeChangedUpdate();  //force update after ECU type changed.
                            // Tab index 3 equals type 1 plus 2.
                            mainTabControl.TabPages.Add(this.ModulesTabPages[3]);

                        }
                        Global.ECUType = 1; //1------MEFI5 ECU
                        ReloadDiagnosticsDB();
                        ManualSelectECUMode();
                        ManSelectStripMenuItem.Checked = true;
                        AutoDetectStripMenuItem.Checked = false;
                        S3000StripMenuItem.Checked = false;
                        MEFI5StripMenuItem.Checked = true;
                        MEFI6StripMenuItem.Checked = false;
                        A36StripMenuItem.Checked = false;
                        break;
                    }
                case DialogResult.Cancel:
                    break;
            }
        }

        /// <summary>
        /// Same steps as the S3000 handler, for type 2.
        /// </summary>
        private void MEFI6toolStripMenuItem_Click(object sender, EventArgs e)
        {
            DialogResult status;
            status = MessageBox.Show(this, "You have just selected Manually Select ECU type mode, and MEFI6  ECU as default ECU. Do you want to save this settings?",
            "Select MEFI6 ECU",  MessageBoxButtons.OKCancel);
            switch (status)
            {
                case DialogResult.OK:
                    {
                        if (Global.ECUType != 2)   //ECU type changed, reset data
                        {
                            ECUtypeChangedUpdate();  //force update after ECU type changed.
                            // Tab index 4 equals type 2 plus 2.
                            mainTabControl.TabPages.Add(this.ModulesTabPages[4]);
                        }
                        Global.ECUType = 2;//2------MEFI6 ECU
                        ReloadDiagnosticsDB();
                        ManualSelectECUMode();
                        ManSelectStripMenuItem.Checked = true;
                        AutoDetectStripMenuItem.Checked = false;
                        S3000StripMenuItem.Checked = false;
                        MEFI5StripMenuItem.Checked = false;
                        MEFI6StripMenuItem.Checked = true;
                        A36StripMenuItem.Checked = false;
                        break;
                    }
                case DialogResult.Cancel:
                    break;
            }
        }

        /// <summary>
        /// Same steps as the S3000 handler, for type 3.
        /// </summary>
        private void A36toolStripMenuItem_Click(object sender, EventArgs e)
        {
            DialogResult status;
            status = MessageBox.Show(this, "You have just selected Manually Select ECU type mode, and A36  ECU as default ECU. Do you want to save this settings?",
            "Select A36 ECU", MessageBoxButtons.OKCancel);
            switch (status)
            {
                case DialogResult.OK:
                    {
                        if (Global.ECUType != 3)   //ECU type changed, reset data
                        {
                            ECUtypeChangedUpdate();  //force update after ECU type changed.
                            // Tab index 5 equals type 3 plus 2.
                            mainTabControl.TabPages.Add(this.ModulesTabPages[5]);                  
                        }
                        Global.ECUType = 3;//3------A36B ECU
                        ReloadDiagnosticsDB();
                        ManualSelectECUMode();
                        ManSelectStripMenuItem.Checked = true;
                        AutoDetectStripMenuItem.Checked = false;
                        S3000StripMenuItem.Checked = false;
                        MEFI5StripMenuItem.Checked = false;
                        MEFI6StripMenuItem.Checked = false;
                        A36StripMenuItem.Checked = true;
                        break;
                    }
                case DialogResult.Cancel:
                    break;
            }
        }

        /// <summary>
        /// Sets auto mode and an unknown type, clears the data, and starts the detection timer. The
        /// database is not reloaded here; the timer does that once a type is known.
        /// </summary>
        private void AutoDetectStripMenuItem_Click(object sender, EventArgs e)
        {
            ManSelectStripMenuItem.Checked = false;
            AutoDetectStripMenuItem.Checked = true;
            Global.ECUSelectMode = 1;  //ECU selection mode: 1---Auto detect, 2---Manually Select
            //Change ECU type to -1, try to detect which ECU we have. 
            Global.ECUType = -1;       //-1------unknown ECU type, if we change it to unknown ECU type, force update for all windows, 
            ECUtypeChangedUpdate();   //if ECU type changed, all tab windows will be reset

            // Detection only moves forward while connected, because the timer does nothing unless
            // ConnStatus is 1.
            MessageBox.Show("Please restart Spectrum Monitoring, and press Connect button again, to start period of 15 sec for ECU detection.");
           
            detectECMtimer.Enabled = true;   //start counting before a supported ECU type is found.
        }

        /// <summary>
        /// Sets only the mode flag and its two check marks. The per-ECU check marks are left to the
        /// caller.
        /// </summary>
        private void ManualSelectECUMode()
       {
            ManSelectStripMenuItem.Checked = true;
            AutoDetectStripMenuItem.Checked = false;
            Global.ECUSelectMode = 2;  //change mode to Manually Select
        }

        /// <summary>
        /// Ticks are ignored while disconnected, so the countdown pauses rather than being spent.
        /// While the type is -1, each tick takes 100 from DetectECUPeriod. Example: from 15000 it
        /// reaches 0 after 150 ticks, and the next tick hits the timeout branch.
        /// </summary>
        private void detectECMtimer_Tick(object sender, EventArgs e)  //max 15 sec
        {
            if (Global.ConnStatus == 1)                        //is connected
            {
                if (Global.ECUType == -1)                         //unknown ECU type, continue count
                {
                    // The timer keeps running while the countdown goes on.
                    if (Global.DetectECUPeriod >= 100)
                        Global.DetectECUPeriod -= 100;

                    else if (Global.DetectECUPeriod == 0)   //timeout, expired 15 sec
                    {
                        //stop timer
                        Global.DetectECUPeriod = 15000;  //restore timeout value
                        // The period is restored before stopping, so a later auto-detect begins
                        // with a full 15000.
                        detectECMtimer.Stop();

                        //disconnect
                        connection.Disconnect();          //disconnect with ECM, notify about error
                        // After a timeout the type stays -1 and the connection is closed.
                        MessageBox.Show("Timeout 15 sec expired, ECM type not recognized. Please manually select ECU type, or restart Spectrum to detect ECU type.");   
                    }                
                }
                else if (Global.ECUType != -1)  //ECU type confirmed
                {
                    // Reached once Global.ECUType holds a detected value other than -1.
                    ECUtypeChangedUpdate();

                    // Loads the database for the type just detected.
                    ReloadDiagnosticsDB();

                    Global.DetectECUPeriod = 15000;  //restore timeout value
                    //change all windows
                    mainTabControl.TabPages.Add(this.ModulesTabPages[Global.ECUType +2] );                                                                   
                    // Stopping here makes sure the tab above is added only once.
                    detectECMtimer.Stop();

                    // The connection is closed here and opened again below, after the views and
                    // check marks match the new type.
                    connection.Disconnect();          //disconnect with ECM                                                              
                   
                    // The detected type becomes the manual choice, so later sessions stop
                    // detecting.
                    ManualSelectECUMode();
                    S3000StripMenuItem.Checked = false;
                    MEFI5StripMenuItem.Checked = false;
                    MEFI6StripMenuItem.Checked = false;
                    A36StripMenuItem.Checked = false;

                    string ECUname = "";
                    // Maps the detected type to its menu check mark and the name shown in the
                    // message.
                    switch (Global.ECUType)
                    {
                        case 3:  A36StripMenuItem.Checked = true;  ECUname = "A36B"; break;                       
                        case 1:  MEFI5StripMenuItem.Checked = true; ECUname = "MEFI5"; break;                      
                        case 2:  MEFI6StripMenuItem.Checked = true; ECUname = "MEFI6"; break;                      
                        case 0:  S3000StripMenuItem.Checked = true; ECUname = "S3000"; break;     
                      default: A36StripMenuItem.Checked = true; ECUname = "S3000"; break;
                    }

                    MessageBox.Show("ECU type " + ECUname + " detected.");
                    // Reconnects so that data is read again under the new ECU type.
                    connection.Connect();     //reconnect                   
                }
            }
        }

        /// <summary>
        /// Picks an embedded XML database by Global.ECUType: 0 to 3 get their own resource, and -1
        /// or any other value gets the default one. It loads the XML into DiagnosticInfo.Default
        /// and then writes the whole database to the user's diagnostics file. A save failure is
        /// wrapped once, then wrapped again by the outer catch, so callers always see the
        /// load-failure message with the save error as its inner exception.
        /// </summary>
        private static void ReloadDiagnosticsDB()
        {
            try
            {
                TextReader tr;
                switch (Global.ECUType)
                {
                    case 0:
                        tr = new StringReader(PIDMonitor.Properties.Resources.S3000diagnosticsDB);
                        break;
                    case 1:
                        tr = new StringReader(PIDMonitor.Properties.Resources.MEFI5diagnosticsDB);
                        break;
                    case 2:
                        tr = new StringReader(PIDMonitor.Properties.Resources.MEFI6diagnosticsDB);
                        break;
                    case 3:
                        tr = new StringReader(PIDMonitor.Properties.Resources.A36diagnosticsDB);
                        break;
                    default:
                        tr = new StringReader(PIDMonitor.Properties.Resources.DefaultDiagnosticsDB);
                        break;
                }
                // Disposes the StringReader whichever resource was chosen.
                using (tr)
                {
                    // Load DM1/DM2 descriptions from XML
                    using (XmlTextReader reader = new XmlTextReader(tr))
                    {
                        // With no resolver, no external DTDs or entities named in the XML are
                        // fetched.
                        reader.XmlResolver = null;
                        DiagnosticInfo.Default.LoadFrom(reader);
                    }
                }
              
                // Save updated (with descriptions) config file
                try
                {
                    // StreamWriter replaces the existing file with the reloaded database.
                    using (StreamWriter tw = new StreamWriter(AppPaths.DiagnosticsDatabasePath))
                    {
                        using (XmlTextWriter writer = new XmlTextWriter(tw))
                        {
                            DiagnosticInfo.Default.SaveTo(writer);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Makes clear that the user's own diagnostics file could not be written.
                    throw new Exception("Failed to save your custom diagnostic inforation and it is lost now", e);
                }
            }
            catch (Exception e)
            {
                // The outer message is the one callers see, whether the load or the save failed.
                throw new Exception("Failed to load diagnostic information. Descriptive trouble code names will not be available", e);
            }

        }

#endregion
    }
}
