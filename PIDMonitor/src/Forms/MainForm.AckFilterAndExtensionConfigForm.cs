/*
 * Two UI helpers for the PID monitor. ACKMessageBoxFilter, nested in MainForm, inspects incoming
 * J1939 PGNs. It turns acknowledgements from source address 0 into informational message boxes on
 * the parent form's thread. ExtensionConfigForm lists the loaded extensions with checkboxes and
 * keeps the user's list of preloaded extension paths in step with those checkboxes. It takes its
 * services through GetService on Load and then builds the list. From there, checkbox changes edit
 * the settings, and the Load button loads a new DLL before rebuilding the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using System.IO;
using System.Reflection;

using System.Diagnostics;
using System.Timers;

using SelleZo.Utils;
using SelleZo.CAN;
using SelleZo.J1939;

using PIDMonitor.Extensibility;
using PIDMonitor.Properties;
using PIDMonitor.TabControl;
using PIDMonitor.Utils;

namespace PIDMonitor.Forms
{
    /// <summary>
    /// The Main Form for this application, containing the toolstrip
    /// and the main tab display containers.
    /// </summary>
    public partial class MainForm : Form, IServiceProvider, ITSC1SenderService
    {
        #region Internal Class

        /// <summary>
        /// PGN filter that only watches traffic: it pops up a notice for a few acknowledged PGNs
        /// and never claims a PGN.
        /// </summary>
        private class ACKMessageBoxFilter : IPGNFilter
        {
            /// <summary>
            /// A parent form is required because every notice is marshalled through its
            /// BeginInvoke; a null parent throws at construction.
            /// </summary>
            public ACKMessageBoxFilter(Form parent)
            {
                if (null == parent)
                    throw new ArgumentNullException();

                parentForm = parent;
            }

            #region IPGNFilter Members

            /// <summary>
            /// Returns false on every path, whether or not the PGN matched.
            /// </summary>
            public bool FilterPGN(IConnection conn, IPGN pgn)
            {
                // Matches only PGN 59392 from source 0 with exactly 8 data bytes. The length test
                // guarantees that indexes 5 to 7 below exist.
                if ((null != pgn) &&
                    (0 == pgn.Source) &&
                    (59392 == pgn.Number) &&
                    (8 == pgn.Data.Length))
                {
                    // Bytes 5, 6 and 7 form a little-endian 24-bit PGN number. For example, bytes
                    // 0xD3, 0xFE, 0x00 give 0xD3 + (0xFE << 8) = 65235.
                    int pgNumber = (pgn.Data[5]) + (pgn.Data[6] << 8) + (pgn.Data[7] << 16);

                    // BeginInvoke queues NotifyACK on the parent form's thread and returns at
                    // once, so the modal message box never blocks the caller of FilterPGN.
                    parentForm.BeginInvoke(new ProcedureDelegate<int>(NotifyACK), new object[] { pgNumber });
                }

                return false;
            }

            #endregion

            /// <summary>
            /// Maps the acknowledged PGN number to a resource string. Numbers other than the three
            /// listed fall through the switch and show nothing.
            /// </summary>
            private void NotifyACK(int pgNumber)
            {
                switch (pgNumber)
                {
                    case 65235:
                        {
                            MessageBox.Show(Resources.IDS_NOTIFY_ACK_DM11,
                                Resources.IDS_NOTIFY_TITLE,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                        }
                        break;
                    case 65228:
                        {
                            MessageBox.Show(Resources.IDS_NOTIFY_ACK_DM3,
                                Resources.IDS_NOTIFY_TITLE,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                        }
                        break;
                    case 65424:
                        {
                            MessageBox.Show(Resources.IDS_NOTIFY_ACK_CLEAR_EE,
                                Resources.IDS_NOTIFY_TITLE,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                        }
                        break;
                }
            }

            /// <summary>
            /// Form used only as the BeginInvoke target; it is set once in the constructor.
            /// </summary>
            private Form parentForm;
        }

        #endregion

    }
    #region Configure Extensions Form

    /// <summary>
    /// Dialog whose checkboxes mirror which loaded extensions appear in the user's preload
    /// settings. Each list item's Tag holds the extension Type, and every later decision is made
    /// through that Type's assembly.
    /// </summary>
    public class ExtensionConfigForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.ListView extensionListView;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.OpenFileDialog loadExtensionDlg;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.extensionListView = new System.Windows.Forms.ListView();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.loadExtensionDlg = new System.Windows.Forms.OpenFileDialog();
            System.Windows.Forms.Button btnClose = new System.Windows.Forms.Button();
            System.Windows.Forms.Label lblInstructions = new System.Windows.Forms.Label();
            System.Windows.Forms.ColumnHeader columnHeader1 = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.Button btnAdd = new System.Windows.Forms.Button();
            System.Windows.Forms.ColumnHeader columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // btnClose
            // 
            btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            btnClose.DialogResult = System.Windows.Forms.DialogResult.OK;
            btnClose.Location = new System.Drawing.Point(612, 10);
            btnClose.Name = "btnClose";
            btnClose.Size = new System.Drawing.Size(73, 23);
            btnClose.TabIndex = 1;
            btnClose.Text = "Close";
            btnClose.UseVisualStyleBackColor = true;
            // 
            // lblInstructions
            // 
            lblInstructions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            lblInstructions.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            lblInstructions.Location = new System.Drawing.Point(12, 12);
            lblInstructions.Name = "lblInstructions";
            lblInstructions.Size = new System.Drawing.Size(594, 60);
            lblInstructions.TabIndex = 0;
            lblInstructions.Text = "Extensions that are automatically loaded when the Host application starts up are " +
                "shown with a checked checkbox.   Check extensions that you want to load and unche" +
                "ck those you do not want to load.";
            // 
            // columnHeader1
            // 
            columnHeader1.Text = "";
            columnHeader1.Width = 50;
            // 
            // btnAdd
            // 
            btnAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            btnAdd.Location = new System.Drawing.Point(612, 39);
            btnAdd.Name = "btnAdd";
            btnAdd.Size = new System.Drawing.Size(73, 23);
            btnAdd.TabIndex = 2;
            btnAdd.Text = "Load...";
            btnAdd.UseVisualStyleBackColor = true;
            btnAdd.Click += new System.EventHandler(this.OnClickAdd);
            // 
            // columnHeader3
            // 
            columnHeader3.Text = "Location";
            columnHeader3.Width = 300;
            // 
            // extensionListView
            // 
            this.extensionListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.extensionListView.CheckBoxes = true;
            this.extensionListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            columnHeader1,
            this.columnHeader2,
            columnHeader3});
            this.extensionListView.FullRowSelect = true;
            this.extensionListView.GridLines = true;
            this.extensionListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.extensionListView.Location = new System.Drawing.Point(12, 75);
            this.extensionListView.Name = "extensionListView";
            this.extensionListView.Size = new System.Drawing.Size(673, 287);
            this.extensionListView.TabIndex = 3;
            this.extensionListView.UseCompatibleStateImageBehavior = false;
            this.extensionListView.View = System.Windows.Forms.View.Details;
            this.extensionListView.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.OnItemCheck);
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Name";
            this.columnHeader2.Width = 300;
            // 
            // loadExtensionDlg
            // 
            this.loadExtensionDlg.DefaultExt = "dll";
            this.loadExtensionDlg.Filter = "Dynamic Link Libraries (*.dll)|*.dll|All Files (*.*)|*.*";
            // 
            // ExtensionConfigForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = btnClose;
            this.ClientSize = new System.Drawing.Size(697, 374);
            this.Controls.Add(this.extensionListView);
            this.Controls.Add(lblInstructions);
            this.Controls.Add(btnAdd);
            this.Controls.Add(btnClose);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExtensionConfigForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Configure Extensions...";
            this.Load += new System.EventHandler(this.OnLoad);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Designer container, released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Services that get sourced from this form as it is loaded.
        /// </summary>
        private IExtensionService extensionService = null;
        /// <summary>
        /// Set in OnLoad, not in the constructor, so both services are null until the form's Load
        /// event has run.
        /// </summary>
        private IPIDMonitorSettings settingsService = null;

        public ExtensionConfigForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The services are looked up here rather than in the constructor. The asserts only fire in
        /// debug builds.
        /// </summary>
        private void OnLoad(object sender, EventArgs e)
        {
            extensionService = GetService(typeof(IExtensionService)) as IExtensionService;
            settingsService = GetService(typeof(IPIDMonitorSettings)) as IPIDMonitorSettings;
            Debug.Assert(null != extensionService);
            Debug.Assert(null != settingsService);

            RebuildList();
        }

        /// <summary>
        /// A fresh ImageList is created on each rebuild, so image indexes start at 0 again and line
        /// up with the newly added items.
        /// </summary>
        private void RebuildList()
        {
            extensionListView.Items.Clear();
            extensionListView.SmallImageList = new ImageList();

            foreach (object extensionInstance in extensionService.GetLoadedExtensions())
            {
                Image extensionImage = null;

                // The bitmap is optional: types without ToolboxBitmapAttribute get an item with no
                // image.
                if (Attribute.IsDefined(extensionInstance.GetType(), typeof(ToolboxBitmapAttribute), true))
                {
                    ToolboxBitmapAttribute at = (ToolboxBitmapAttribute)(Attribute.GetCustomAttribute(
                        extensionInstance.GetType(), typeof(ToolboxBitmapAttribute)));

                    extensionImage = at.GetImage(extensionInstance);
                }

                // The DisplayName of PIDMonitorExtenderAttribute supplies the text for the Name
                // column.
                PIDMonitorExtenderAttribute attribute = Attribute.GetCustomAttribute(
                    extensionInstance.GetType(), typeof(PIDMonitorExtenderAttribute))
                    as PIDMonitorExtenderAttribute;

                extensionListView.Items.Add(CreateNewListItem(extensionInstance.GetType(),
                    extensionImage, attribute.DisplayName, extensionListView.SmallImageList));
            }
        }

        /// <summary>
        /// Builds a row whose main column holds only the checkbox and icon. Sub-items add the
        /// display name and the assembly file name without extension. The Type is stored in Tag for
        /// OnItemCheck.
        /// </summary>
        private ListViewItem CreateNewListItem(
            Type type, Image bitmap, string name, ImageList imageList)
        {
            ListViewItem newItem = new ListViewItem();

            newItem.Checked = IsExtenderPreloaded(type);
            newItem.SubItems.Add(name);
            newItem.SubItems.Add(Path.GetFileNameWithoutExtension(type.Assembly.Location));
            newItem.Tag = type;

            if (null != bitmap)
            {
                imageList.Images.Add(bitmap);
                // The image just added is the last one in the list, so its index is Count - 1. For
                // example, the third bitmap added gets index 2.
                newItem.ImageIndex = imageList.Images.Count - 1;
            }

            return newItem;
        }

        /// <summary>
        /// Decides "preloaded" by assembly identity, not by path text. Each configured path is
        /// loaded through the extension service and compared with the type's assembly. This loads
        /// every configured path on each call.
        /// </summary>
        private bool IsExtenderPreloaded(Type extenderType)
        {
            foreach (ExtensionConfigElement element in settingsService.UserSettings.ExtensionSettings.LoadedExtensions)
            {
                string path = element.Path;
                Assembly asm = null;

                try
                {
                    // A path that fails to load is swallowed and simply counts as no match.
                    asm = extensionService.LoadAssembly(path);
                }
                catch { }

                if ((null != asm) && (asm == extenderType.Assembly))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// ItemCheck fires before the checkbox changes, so e.NewValue is the pending state and can
        /// still be overridden.
        /// </summary>
        private void OnItemCheck(object sender, ItemCheckEventArgs e)
        {
            ListViewItem item = extensionListView.Items[e.Index];
            Type itemType = (Type)item.Tag;
            bool currentValue = IsExtenderPreloaded(itemType);

            // If the settings already agree with the new state, nothing is done. This early return
            // also absorbs the re-entrant calls caused by setting Checked on duplicates below.
            if ((CheckState.Checked == e.NewValue) && currentValue)
                return;

            if ((CheckState.Checked != e.NewValue) && (!currentValue))
                return;

            ExtensionSettings settings = settingsService.UserSettings.ExtensionSettings;

            // Items from the same assembly share one settings entry, so they are gathered here to
            // move together.
            List<ListViewItem> duplicates = new List<ListViewItem>();

            // Check for and gather any extensions in the list that have the same extension:
            foreach (ListViewItem checkingItem in extensionListView.Items)
            {
                if (ReferenceEquals(checkingItem, item))
                    continue;

                Type checkingType = (Type)checkingItem.Tag;
                if (checkingType.Assembly == itemType.Assembly)
                {
                    duplicates.Add(checkingItem);
                }
            }

            if (CheckState.Checked == e.NewValue)
            {
                // The path is stored before the duplicates are checked. Their re-entered
                // OnItemCheck then finds the assembly preloaded and returns early.
                settings.LoadedExtensions.Add(itemType.Assembly.Location);

                // If there are duplicates for this extension, check them too:
                foreach (ListViewItem checkingItem in duplicates)
                {
                    item = checkingItem;
                    item.Checked = true;                    
                }
            }
            else
            {
                // Declining the warning reverts the pending state to Checked, so the settings and
                // the checkbox stay unchanged.
                if (!ShouldRemoveExtension(itemType))
                {
                    e.NewValue = CheckState.Checked;
                    return;
                }
                // Check to make sure that there aren't any other extensions of this type before
                // removing them all:
                foreach (ListViewItem checkingItem in duplicates)
                {
                    item = checkingItem;
                    // Every duplicate type from the same assembly is asked too. Any refusal
                    // returns before any settings entry is removed.
                    if (!ShouldRemoveExtension((Type)item.Tag))
                        return;
                }

                // The loop runs backwards so RemoveAt does not shift entries that have not been
                // visited yet. Every entry resolving to this assembly is removed, including
                // several paths that load the same assembly.
                for (int i = settings.LoadedExtensions.Count - 1; i >= 0; --i)
                {
                    string path = settings.LoadedExtensions[i].Path;
                    Assembly asm = null;

                    try
                    {
                        asm = extensionService.LoadAssembly(path);
                    }
                    catch { }

                    if ((null != asm) && (asm == itemType.Assembly))
                    {
                        settings.LoadedExtensions.RemoveAt(i);
                    }
                }
                // Then uncheck the duplicates. The path is gone by now, so their re-entered
                // OnItemCheck returns early instead of unchecking this item again.
                foreach (ListViewItem checkingItem in duplicates)
                {
                    item = checkingItem;
                    item.Checked = false;
                }
            }
        }

        /// <summary>
        /// Returns true at once unless the type's attribute sets WarnOnRemove. Otherwise only a Yes
        /// answer allows removal, and No or closing the box keeps the extension.
        /// </summary>
        private bool ShouldRemoveExtension(Type type)
        {
            PIDMonitorExtenderAttribute attribute = (PIDMonitorExtenderAttribute)(Attribute.GetCustomAttribute(
                    type, typeof(PIDMonitorExtenderAttribute)));

            if (attribute.WarnOnRemove)
            {
                DialogResult result = MessageBox.Show(this,
                    "The " + attribute.DisplayName + " extension is critical for the operation"
                    + " of this application.\nAre you sure you don't want to load this extension"
                    + " the next time the application loads?",
                    "Question",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);

                if (result != DialogResult.Yes)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A load failure goes to IErrorReporter when that service is available, and falls back to
        /// a plain message box otherwise.
        /// </summary>
        private void OnClickAdd(object sender, EventArgs e)
        {

            if (loadExtensionDlg.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    extensionService.LoadExtension(loadExtensionDlg.FileName);
                }
                catch (Exception ex)
                {
                    IErrorReporter reporter = GetService(typeof(IErrorReporter)) as IErrorReporter;
                    if (null != reporter)
                    {
                        reporter.ReportError("Error loading the extension", ex);
                    }
                    else
                    {
                        MessageBox.Show(this, ex.Message);
                    }
                }

                // The list is rebuilt after any OK from the dialog, even a failed load, so it
                // always reflects the service's current extensions.
                RebuildList();
            }
        }

        #endregion

    }
}
