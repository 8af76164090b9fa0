/*
 * Shows J1939 diagnostic trouble codes collected from a DataConnection and lets the user request
 * clears and resets and save a report. Received DM1 and DM2 group data goes through
 * OnConnectionReceivedGroupData into HandleCodes, which replaces each module's earlier codes in
 * per-module maps and in the combined active or historic lists. UpdateDiagnosticCodeListView then
 * reconciles the two list views with whichever list the source combo box selects. DM1 also carries
 * each module's lamp status, and these are OR-ed together to drive the MIL LED. Connecting or
 * disconnecting wipes all collected state, and the buttons are enabled only while connected.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using SelleZo.J1939;
using SelleZo.J1939.Data;
using SelleZo.Utils;
using SelleZo.CAN;
using PIDMonitor.Diagnostics;

namespace PIDMonitor.Controls
{
    public class DiagnosticsControl : UserControl
    {
        /// <summary>
        /// Win32 message call, used only by the load handler to read and write extra style bits on
        /// the two list views.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern uint SendMessage(IntPtr hWnd, int Msg, uint wParam, uint lParam);

        private DataConnection connection;
        /// <summary>
        /// Combined active codes of every module, in arrival order; HandleCodes keeps it equal to
        /// the union of the lists in moduleActiveCodesMap.
        /// </summary>
        private List<TroubleCodeDisplay> allActiveCodes;
        private List<TroubleCodeDisplay> allHistoricCodes;
        /// <summary>
        /// Lamp state per module Name, filled only from DM1 lamp values 0 and 1; UpdateMil ORs all
        /// entries.
        /// </summary>
        private Dictionary<string, bool> moduleMilMap;
        private Dictionary<string, List<TroubleCodeDisplay>> moduleActiveCodesMap;
        private Dictionary<string, List<TroubleCodeDisplay>> moduleHistoricCodesMap;
        /// <summary>
        /// Module Name, then group name, then the PID values of that group's last reply; read only
        /// when building the saved report.
        /// </summary>
        private Dictionary<string, Dictionary<string, List<PidValue>>> moduleInfoPidMap;

        private Iocomp.Instrumentation.Standard.Led ledMIL;
        private ComboBox cbSources;
        private Button btnClearActive;
        private Button btnClearEE;
        private Button btnSaveDiagnostics;
        private ListView listCodes1;
        private SaveFileDialog saveDialog;
        private ColumnHeader chPcode;
        private ListView listCodes2;
        private ColumnHeader columnHeader2;
        private Label labelHistCodes;
        private Label labelActiveCodes;
        private Button btnClearHistoric;
        private Button btnResetBLM;
        private Button btnResetEEPROM;

        /// <summary>
        /// Resolved through the control's site on each access, so it is null when the host provides
        /// no IErrorReporter.
        /// </summary>
        private IErrorReporter ErrorReporter { get { return GetService(typeof(IErrorReporter)) as IErrorReporter; } }
        public List<TroubleCodeDisplay> AllActiveCodes { get { return allActiveCodes; } }
        public List<TroubleCodeDisplay> AllHistoricCodes { get { return allHistoricCodes; } }

        public bool MILState
        {
            // Reads the LED itself, so it reflects the OR of all modules' lamp states as last
            // applied by UpdateMil.
            get { return ledMIL.Value.AsBoolean; }
        }

        private System.ComponentModel.IContainer components = null;

        public DiagnosticsControl()
        {
            InitializeComponent();
            // Index 0 is the "All" string added in InitializeComponent, so the control starts
            // showing every module before any Connection is set.
            cbSources.SelectedIndex = 0;
            ClearDiagnosticInfo();
            UpdateButtons();
        }

        [System.ComponentModel.DefaultValue(null)]
        public DataConnection Connection
        {
            get
            {
                return connection;
            }
            set
            {
                // Detach from the old connection first so that its events stop reaching this
                // control and handlers are not attached twice if the same connection is set again.
                if (connection != null)
                {
                    connection.Connected -= new EventHandler(OnConnectionStateChanged);
                    connection.Disconnected -= new EventHandler(OnConnectionStateChanged);
                    connection.ReceivedGroupData -= new EventHandler<ReceiveDataEventArgs>(OnConnectionReceivedGroupData);
                }
                connection = value;
                if (connection != null)
                {
                    connection.Connected += new EventHandler(OnConnectionStateChanged);
                    connection.Disconnected += new EventHandler(OnConnectionStateChanged);
                    connection.ReceivedGroupData += new EventHandler<ReceiveDataEventArgs>(OnConnectionReceivedGroupData);
                    connection.Database.Loaded += new EventHandler(OnConnectionDatabaseLoaded);
                }

                UpdateButtons();
                UpdateSourcesComboBox();
            }
        }

        /// <summary>
        /// Combo box item that pairs the module Name used as a map key with the FriendlyName shown
        /// to the user.
        /// </summary>
        private class ModuleName
        {
            private string name;
            private string friendlyName;

            public ModuleName(string name, string friendlyName)
            {
                Name = name;
                FriendlyName = friendlyName;
            }

            public string Name { get { return name; } set { name = value; } }
            public string FriendlyName { get { return friendlyName; } set { friendlyName = value; } }
        }

        private void UpdateSourcesComboBox()
        {
            cbSources.BeginUpdate();
            cbSources.ValueMember = "Name";
            cbSources.DisplayMember = "FriendlyName";
            cbSources.Items.Clear();

            // "ALL" is always inserted first, which is why the rest of the class treats
            // SelectedIndex 0 as "All modules".
            cbSources.Items.Add(new ModuleName("ALL", "All"));

            if (connection != null)
            {
                // Only modules implementing DM1 or DM2 are listed, because those are the only
                // groups that produce trouble codes here.
                foreach (Module module in connection.Database.Modules)
                    if (module.ImplementsGroup("DM1") || module.ImplementsGroup("DM2"))
                        cbSources.Items.Add(new ModuleName(module.Name, module.FriendlyName));
            }

            cbSources.EndUpdate();
            cbSources.SelectedIndex = 0;
        }

        private void OnConnectionStateChanged(object sender, EventArgs e)
        {
            // Codes from an earlier session are dropped both on connect and on disconnect, so the
            // views never mix data from two connections.
            ClearDiagnosticInfo();
            UpdateButtons();
        }

        private void OnConnectionDatabaseLoaded(object sender, EventArgs e)
        {
            UpdateSourcesComboBox();
        }

        private void OnConnectionReceivedGroupData(object src, ReceiveDataEventArgs e)
        {
            switch (e.Group.Name)
            {
                case "DM1":
                    // The asserts pin the field layout this code relies on: index 3 is the lamp
                    // status and index 4 the array of active codes.
                    System.Diagnostics.Debug.Assert(e.PidValues[3].Pid.Name == "MalfunctionIndicatorLampStatus");
                    System.Diagnostics.Debug.Assert(e.PidValues[4].Pid.Name == "ActiveTroubleCodes");
                    System.Diagnostics.Debug.Assert(e.PidValues[4].Pid.IsArray);
                    System.Diagnostics.Debug.Assert(e.PidValues[4].Pid.DataType == typeof(TroubleCode));

                    byte mil = Convert.ToByte(e.PidValues[3].Value);
                    // Only lamp values 0 and 1 update the map; any larger value leaves the
                    // module's previous state, or no entry, unchanged.
                    if (mil < 2)
                    {
                        lock (moduleMilMap)
                            moduleMilMap[e.Source.Name] = Convert.ToBoolean(mil);

                        UpdateMil();
                    }
                    // Active codes are handled even when the lamp value was skipped above.
                    HandleCodes(e.Source, true, (TroubleCode[])e.PidValues[4].Value);
                    break;
                case "DM2":
                    System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.Name == "HistoricTroubleCodes");
                    System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.IsArray);
                    System.Diagnostics.Debug.Assert(e.PidValues[0].Pid.DataType == typeof(TroubleCode));
                    HandleCodes(e.Source, false, (TroubleCode[])e.PidValues[0].Value);
                    break;
                case "S3000_DM19":
                case "SoftwareIDGroup":
                case "ComponentIDGroup":
                    // Identification groups are only stored, for use in the saved report.
                    HandleModuleInfo(e.Source, e.Group, e.PidValues);
                    break;
            }
        }

        private void ClearDiagnosticInfo()
        {
            // The collections are replaced with new instances rather than cleared, and the LED and
            // both list views are reset to match.
            ledMIL.Value.AsBoolean = false;
            listCodes1.Items.Clear();
            listCodes2.Items.Clear();
            allActiveCodes = new List<TroubleCodeDisplay>();
            allHistoricCodes = new List<TroubleCodeDisplay>();

            moduleMilMap = new Dictionary<string, bool>();
            moduleActiveCodesMap = new Dictionary<string, List<TroubleCodeDisplay>>();
            moduleHistoricCodesMap = new Dictionary<string, List<TroubleCodeDisplay>>();
            moduleInfoPidMap = new Dictionary<string, Dictionary<string, List<PidValue>>>();
        }

        private void UpdateButtons()
        {
            if (connection != null && connection.IsConnected)
            {
                btnClearActive.Enabled = true;
                btnClearHistoric.Enabled = true;
                btnClearEE.Enabled = true;
                btnSaveDiagnostics.Enabled = true;
                btnResetBLM.Enabled = true;
                // The EEPROM reset button is enabled only for this ECU type; the other buttons
                // follow the connection state alone.
                if (Global.ECUType == 3) btnResetEEPROM.Enabled = true;
            }
            else
            {
                btnClearActive.Enabled = false;
                btnClearHistoric.Enabled = false;
                btnClearEE.Enabled = false;
                btnSaveDiagnostics.Enabled = false;
                btnResetBLM.Enabled = false;
                btnResetEEPROM.Enabled = false;
            }
        }

        private void UpdateMil()
        {
            // Data events may arrive off the UI thread, so the call re-enters itself on the
            // control's thread through Invoke before touching the LED.
            if (this.InvokeRequired)
            {
                ProcedureDelegate d = delegate
                {
                    UpdateMil();
                };
                Invoke(d);
            }
            else
            {
                bool mil = false;
                // For example, map {A:false, B:true} lights the LED; an empty map turns it off.
                foreach (bool m in moduleMilMap.Values)
                    mil = mil || m;
                ledMIL.Value.AsBoolean = mil;
            }
        }

        private void UpdateDiagnosticCodeListView()
        {
            if (this.InvokeRequired)
            {
                ProcedureDelegate d = delegate
                {
                    UpdateDiagnosticCodeListView();
                };
                Invoke(d);
            }
            else
            {
                // Index 0 means "All" and uses the combined lists; otherwise the selected module's
                // lists are looked up by Name and may be null if that module has sent nothing yet.
                bool all = cbSources.SelectedIndex == 0;
                ModuleName moduleName = null;
                if (!all) moduleName = (ModuleName)cbSources.SelectedItem;

                List<TroubleCodeDisplay> active;
                if (all)
                    active = allActiveCodes;
                else
                    moduleActiveCodesMap.TryGetValue(moduleName.Name, out active);

                List<TroubleCodeDisplay> historic;
                if (all)
                    historic = allHistoricCodes;
                else
                    moduleHistoricCodesMap.TryGetValue(moduleName.Name, out historic);

                // A null list, meaning the module has no entry yet, empties the view.
                if (active == null)
                {
                    listCodes1.Items.Clear();
                }
                else
                {

                    // Iterating over a copy allows removal during the loop; rows whose code is no
                    // longer in the source list are removed.
                    foreach (object o in new System.Collections.ArrayList(listCodes1.Items))
                    {
                        ListViewItem lvi = (ListViewItem)o;
                        TroubleCodeDisplay tcd = (TroubleCodeDisplay)lvi.Tag;
                        if (!active.Contains(tcd))
                            listCodes1.Items.Remove(lvi);
                    }

                    // Only codes without an equal row are added, so existing rows stay in place
                    // rather than the whole view being rebuilt; the cost is quadratic in the
                    // number of codes.
                    foreach (TroubleCodeDisplay tcd in active)
                    {
                        TroubleCodeDisplay thisOne = tcd;
                        bool found = false;
                        foreach (object o in listCodes1.Items)
                        {
                            ListViewItem lvi = (ListViewItem)o;
                            TroubleCodeDisplay tcdTemp = (TroubleCodeDisplay)lvi.Tag;
                            if (thisOne.Equals(tcdTemp))
                            {
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            listCodes1.Items.Add(CreateNewListItem(thisOne));
                        }
                    }
                }


                if (historic == null)
                {
                    listCodes2.Items.Clear();
                }
                else
                {

                    foreach (object o in new System.Collections.ArrayList(listCodes2.Items))
                    {
                        ListViewItem lvi = (ListViewItem)o;
                        TroubleCodeDisplay tcd = (TroubleCodeDisplay)lvi.Tag;
                        if (!historic.Contains(tcd))
                            listCodes2.Items.Remove(lvi);
                    }

                    foreach (TroubleCodeDisplay tcd in historic)
                    {
                        TroubleCodeDisplay thisOne = tcd;

                        bool found = false;
                        foreach (object o in listCodes2.Items)
                        {
                            ListViewItem lvi = (ListViewItem)o;
                            TroubleCodeDisplay tcdTemp = (TroubleCodeDisplay)lvi.Tag;
                            if (thisOne.Equals(tcdTemp))
                            {
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            listCodes2.Items.Add(CreateNewListItem(thisOne));
                        }
                    }
                }

                // Rows are sorted on their item text, the Source column, after every update.
                listCodes1.Sorting = SortOrder.Ascending;
                listCodes1.Sort();

                listCodes2.Sorting = SortOrder.Ascending;
                listCodes2.Sort();
            }
        }

        private ListViewItem CreateNewListItem(TroubleCodeDisplay tcd)
        {
            // The subitem order must match the column order set in InitializeComponent: Source,
            // P-Code, Fault Name, Description, SPN, FMI, Count.
            return new ListViewItem
            {
                Tag = tcd,
                Text = tcd.Module,
                SubItems =
                {
                    tcd.pcode,
                    tcd.Name,
                    tcd.Description,
                    tcd.SPN.ToString(),
                    tcd.FMI.ToString(),
                    tcd.Occurrence.ToString(),
                }
            };
        }

        private void HandleCodes(Module src, bool active, TroubleCode[] codes)
        {
            List<TroubleCodeDisplay> cl = new List<TroubleCodeDisplay>(codes.Length);

            lock (moduleInfoPidMap)
            {
                // Every module that reports codes gets an info entry here, which lets the save
                // handler index moduleInfoPidMap by any module found in the code maps.
                if (!moduleInfoPidMap.ContainsKey(src.Name))
                {
                    moduleInfoPidMap.Add(src.Name, new Dictionary<string, List<PidValue>>());
                }
            }

            //Hack: Don't load empty DTCs
            if (codes.Length == 1 && codes[0].Spn == 0 && codes[0].Fmi == 0 && codes[0].OccurrenceCount == 0 && codes[0].PCode == "0")
                cl.Clear();
            else
                foreach (TroubleCode tc in codes)
                {
                    // Each display item records the module's FriendlyName, which becomes the
                    // Source column.
                    TroubleCodeDisplay tcd = new TroubleCodeDisplay(tc, src.FriendlyName);
                    cl.Add(tcd);
                }

            List<TroubleCodeDisplay> all;
            Dictionary<string, List<TroubleCodeDisplay>> mcm;
            if (active)
            {
                all = allActiveCodes;
                mcm = moduleActiveCodesMap;
            }
            else
            {
                all = allHistoricCodes;
                mcm = moduleHistoricCodesMap;
            }
            List<TroubleCodeDisplay> current;
            // The first report from a module has no entry yet, so it starts from an empty list.
            if (!mcm.TryGetValue(src.Name, out current) || current == null)
            {
                current = new List<TroubleCodeDisplay>();
            }

            // The module's old codes are taken out of the combined list before its new ones are
            // added. For example, with all = [x, y, z], module A previously holding [x, y] and now
            // reporting [w], the result is all = [z, w] and A maps to [w].
            lock (this)
            {
                foreach (TroubleCodeDisplay tcd in current)
                {
                    TroubleCodeDisplay thisOne = tcd;
                    all.Remove(thisOne);
                }
                current.Clear();
                current.AddRange(cl);
                mcm[src.Name] = current;

                all.AddRange(cl);
            }

            // Refreshes both views, not only the one whose list changed.
            UpdateDiagnosticCodeListView();
        }

        private void HandleModuleInfo(Module module, Group group, ICollection<PidValue> pidValueColl)
        {
            List<PidValue> pidValueList = new List<PidValue>(pidValueColl);

            lock (moduleInfoPidMap)
            {
                if (!moduleInfoPidMap.ContainsKey(module.Name))
                {
                    moduleInfoPidMap.Add(module.Name, new Dictionary<string, List<PidValue>>());
                }
                // A later reply to the same group replaces the earlier one; other groups of the
                // module are kept.
                moduleInfoPidMap[module.Name][group.Name] = pidValueList;
            }
        }

        private void DoMultipleRequests(string[] pidNames)
        {
            // Stays 0xFF when "All" is selected or the selected module name is not found in the
            // database.
            byte addr = 0xFF;
            if (cbSources.SelectedIndex != 0)
            {
                string m = ((ModuleName)cbSources.SelectedItem).Name;
                Module mod = connection.Database.TryFindModule(m);
                if (mod != null) addr = mod.Address;
            }

            foreach (string pidName in pidNames)
            {
                // Names not found as groups in the database are skipped silently; requests go out
                // in array order.
                Group group = connection.Database.TryFindGroup(pidName);
                if (group != null)
                {
                    connection.RequestPGNFrom(group.Number, addr);
                }
            }
        }

        private void OnDisplaySelectionChanged(object sender, EventArgs e)
        {
            UpdateDiagnosticCodeListView();
        }

        private void OnClickClear(object sender, EventArgs e)
        {

            // Sends the clear request first and then requests DM1 and DM2 again, so the lists are
            // refilled with the codes that remain.
            DoMultipleRequests(new string[] { "DM11", "DM1", "DM2" });
        }

        private void btnClearHistoric_Click(object sender, EventArgs e)
        {
            DoMultipleRequests(new string[] { "DM3", "DM2", "DM1" });
        }

        private void OnClickClearEEPROM(object sender, EventArgs e)
        {
            DoMultipleRequests(new string[] { "CLEAR_EE", "DM2", "DM1" });
        }

        private void OnClickSaveDiagnostics(object sender, EventArgs e)
        {
            // Checks the combined lists, so a report is offered only if at least one module has
            // active or historic codes.
            if (allActiveCodes.Count == 0 && allHistoricCodes.Count == 0)
            {
                MessageBox.Show(this.FindForm(), "There are no trouble codes to save!", "Nothing to do.", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else if (saveDialog.ShowDialog() == DialogResult.OK)
            {
                // Build list of modules
                List<string> ms = new List<string>();
                // Module names are merged from both maps without duplicates, because a module may
                // have sent only DM1 or only DM2.
                foreach (KeyValuePair<string, List<TroubleCodeDisplay>> p in moduleActiveCodesMap)
                    if (!ms.Contains(p.Key)) ms.Add(p.Key);

                foreach (KeyValuePair<string, List<TroubleCodeDisplay>> p in moduleHistoricCodesMap)
                    if (!ms.Contains(p.Key)) ms.Add(p.Key);

                DiagReport.Module[] modules = new DiagReport.Module[ms.Count];
                for (int i = 0; i < ms.Count; i++)
                {
                    List<TroubleCodeDisplay> active, historic;
                    // A module missing from one map passes null for that list.
                    moduleActiveCodesMap.TryGetValue(ms[i], out active);
                    moduleHistoricCodesMap.TryGetValue(ms[i], out historic);

                    modules[i] = new DiagReport.Module(ms[i], active, historic);

                    List<DiagReport.Module.Info> mi = new List<DiagReport.Module.Info>();
                    foreach (KeyValuePair<string, List<PidValue>> p in moduleInfoPidMap[ms[i]])
                        foreach (PidValue pv in p.Value)
                            mi.Add(new DiagReport.Module.Info(pv.Pid.Name, pv.Pid.GetDisplayString(pv.Value)));
                    modules[i].ModuleInfo = mi.ToArray();
                }

                try
                {
                    DiagReport.SaveFormat sf;
                    System.IO.FileInfo fi = new System.IO.FileInfo(saveDialog.FileName);
                    // The file extension decides the format first; for example "report.htm" gives
                    // HTML and "report.xml" gives XML.
                    if (fi.Extension.ToLower() == ".html" || fi.Extension.ToLower() == ".htm")
                        sf = DiagReport.SaveFormat.HTML;
                    else if (fi.Extension.ToLower() == ".xml")
                        sf = DiagReport.SaveFormat.XML;
                    else
                    {
                        // With any other extension the chosen filter decides; filter 2 is the XML
                        // entry in saveDialog.Filter, and "report.txt" with filter 1 is written as
                        // HTML.
                        if (saveDialog.FilterIndex == 2)    // User selected XML
                            sf = DiagReport.SaveFormat.XML;
                        else                                // user selected HTML
                            sf = DiagReport.SaveFormat.HTML;
                    }

                    DiagReport report = new DiagReport(modules);
                    report.Write(saveDialog.FileName, sf);

                }
                catch (Exception ex)
                {
                    // Write failures are reported only when the host supplies an IErrorReporter.
                    if (ErrorReporter != null)
                    {
                        ErrorReporter.ReportError("Saving diagnostics failed:", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Each list view's current style bits are read and then written back with one extra bit
        /// OR-ed in, so the bits already set are kept.
        /// </summary>
        private void OnDiagnosticsControlLoad(object sender, EventArgs e)
        {

            // Get current styles
            uint styles = SendMessage(listCodes1.Handle, 0x1037, 0, 0);
            // Include detailed view
            styles |= 0x00010000u;
            // Set styles
            SendMessage(listCodes1.Handle, 0x1036, 0, styles);

            // Get current styles
            uint stylesHC = SendMessage(listCodes2.Handle, 0x1037, 0, 0);
            // Include detailed view
            stylesHC |= 0x00010000u;
            // Set styles
            SendMessage(listCodes2.Handle, 0x1036, 0, stylesHC);
        }

        /// <summary>
        /// Sends a single fixed eight-byte payload; unlike the clear buttons, it does not request
        /// DM1 or DM2 again afterwards.
        /// </summary>
        private void btnResetBLM_Click(object sender, EventArgs e)
        {
            //send reset request to the ECU via proprietary message
            byte[] data = new byte[8];
            data[0] = 0x16;
            data[1] = 0x01;
            for (int i = 2; i < 8; i++)
                data[i] = 0;

            connection.SendPGN(new PGN(3, 0xef00, 0, data));
        }

        private void btnResetEEPROM_Click(object sender, EventArgs e)
        {
            try
            {
                // The tool is disposed when the reset returns or throws, and any exception text is
                // shown in a message box.
                using (SelleZo.AFS.FlashLoader.AFSCalibRWTool cal = new SelleZo.AFS.FlashLoader.AFSCalibRWTool())
                {
                    cal.ResetEE(connection);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up the layout; each list view gets seven columns in the order CreateNewListItem
        /// fills them, and the combo box starts with a plain "All" string that
        /// UpdateSourcesComboBox later replaces.
        /// </summary>
        private void InitializeComponent()
        {
            this.chPcode = new ColumnHeader();
            this.ledMIL = new Iocomp.Instrumentation.Standard.Led();
            this.cbSources = new ComboBox();
            this.btnClearActive = new Button();
            this.btnClearEE = new Button();
            this.btnSaveDiagnostics = new Button();
            this.listCodes1 = new ListView();
            this.saveDialog = new SaveFileDialog();
            this.listCodes2 = new ListView();
            this.columnHeader2 = new ColumnHeader();
            this.labelHistCodes = new Label();
            this.labelActiveCodes = new Label();
            this.btnClearHistoric = new Button();
            this.btnResetBLM = new Button();
            this.btnResetEEPROM = new Button();
            Label lblSource = new Label();
            ColumnHeader chSource = new ColumnHeader();
            ColumnHeader chCode = new ColumnHeader();
            ColumnHeader chDesc = new ColumnHeader();
            ColumnHeader chSPN = new ColumnHeader();
            ColumnHeader chFMI = new ColumnHeader();
            ColumnHeader chCount = new ColumnHeader();
            ColumnHeader chSource2 = new ColumnHeader();
            ColumnHeader chCode2 = new ColumnHeader();
            ColumnHeader chDesc2 = new ColumnHeader();
            ColumnHeader chSPN2 = new ColumnHeader();
            ColumnHeader chFMI2 = new ColumnHeader();
            ColumnHeader chCount2 = new ColumnHeader();

            SuspendLayout();

            lblSource.FlatStyle = FlatStyle.System;
            lblSource.Location = new System.Drawing.Point(48, 8);
            lblSource.Name = "lblSource";
            lblSource.Size = new System.Drawing.Size(44, 16);
            lblSource.TabIndex = 0;
            lblSource.Text = "Source:";

            chSource.Text = "Source";

            chCode.Text = "Fault Name";
            chCode.Width = 125;

            chDesc.Text = "Description";
            chDesc.Width = 332;

            chSPN.Text = "SPN";
            chSPN.Width = 67;

            chFMI.Text = "FMI";
            chFMI.Width = 40;

            chCount.Text = "Count";
            chCount.Width = 45;

            chSource2.Text = "Source";

            chCode2.Text = "Fault Name";
            chCode2.Width = 125;

            chDesc2.Text = "Description";
            chDesc2.Width = 332;

            chSPN2.Text = "SPN";
            chSPN2.Width = 67;

            chFMI2.Text = "FMI";
            chFMI2.Width = 40;

            chCount2.Text = "Count";
            chCount2.Width = 45;

            chPcode.Text = "P-Code";
            chPcode.Width = 67;

            this.ledMIL.LoadingBegin();

            this.ledMIL.Indicator.Bezel.Thickness = 2;
            this.ledMIL.Indicator.ColorActive = System.Drawing.Color.Red;
            this.ledMIL.Indicator.ColorInactive = System.Drawing.Color.Silver;
            this.ledMIL.Indicator.ColorInactiveAuto = false;
            this.ledMIL.Indicator.Text = "MIL";
            this.ledMIL.Location = new System.Drawing.Point(0, 0);
            this.ledMIL.Name = "ledMIL";
            this.ledMIL.Size = new System.Drawing.Size(36, 36);

            this.ledMIL.LoadingEnd();

            cbSources.DropDownStyle = ComboBoxStyle.DropDownList;
            cbSources.Items.AddRange(new object[] { "All" });
            cbSources.Location = new System.Drawing.Point(96, 4);
            cbSources.Name = "cbSources";
            cbSources.Size = new System.Drawing.Size(121, 21);
            cbSources.TabIndex = 1;
            cbSources.SelectedIndexChanged += new System.EventHandler(OnDisplaySelectionChanged);

            btnClearActive.FlatStyle = FlatStyle.System;
            btnClearActive.Location = new System.Drawing.Point(688, 32);
            btnClearActive.Name = "btnClearActive";
            btnClearActive.Size = new System.Drawing.Size(112, 24);
            btnClearActive.TabIndex = 4;
            btnClearActive.Text = "Clear Active Codes";
            btnClearActive.Click += new System.EventHandler(OnClickClear);

            btnClearEE.FlatStyle = FlatStyle.System;
            btnClearEE.Location = new System.Drawing.Point(392, 4);
            btnClearEE.Name = "btnClearEE";
            btnClearEE.Size = new System.Drawing.Size(84, 24);
            btnClearEE.TabIndex = 5;
            btnClearEE.Text = "Clear EEPROM";
            btnClearEE.Click += new System.EventHandler(OnClickClearEEPROM);

            btnSaveDiagnostics.FlatStyle = FlatStyle.System;
            btnSaveDiagnostics.Location = new System.Drawing.Point(480, 4);
            btnSaveDiagnostics.Name = "btnSaveDiagnostics";
            btnSaveDiagnostics.Size = new System.Drawing.Size(50, 24);
            btnSaveDiagnostics.TabIndex = 6;
            btnSaveDiagnostics.Text = "Save...";
            btnSaveDiagnostics.Click += new System.EventHandler(OnClickSaveDiagnostics);

            listCodes1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            listCodes1.BorderStyle = BorderStyle.FixedSingle;
            listCodes1.Columns.AddRange(new ColumnHeader[] { chSource, chPcode, chCode, chDesc, chSPN, chFMI, chCount });
            listCodes1.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            listCodes1.FullRowSelect = true;
            listCodes1.GridLines = true;
            listCodes1.Location = new System.Drawing.Point(0, 59);
            listCodes1.Name = "listCodes1";
            listCodes1.Size = new System.Drawing.Size(803, 241);
            listCodes1.TabIndex = 7;
            listCodes1.UseCompatibleStateImageBehavior = false;
            listCodes1.View = View.Details;

            saveDialog.DefaultExt = "html";
            saveDialog.FileName = "diagnostics";
            saveDialog.Filter = "HTML Files (*.html;*.htm)|*.html;*.htm|XML Files (*.xml)|*.xml";
            saveDialog.RestoreDirectory = true;

            listCodes2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            listCodes2.BorderStyle = BorderStyle.FixedSingle;
            listCodes2.Columns.AddRange(new ColumnHeader[] { chSource2, columnHeader2, chCode2, chDesc2, chSPN2, chFMI2, chCount2 });
            listCodes2.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            listCodes2.FullRowSelect = true;
            listCodes2.GridLines = true;
            listCodes2.Location = new System.Drawing.Point(0, 335);
            listCodes2.Name = "listCodes2";
            listCodes2.Size = new System.Drawing.Size(803, 243);
            listCodes2.TabIndex = 9;
            listCodes2.UseCompatibleStateImageBehavior = false;
            listCodes2.View = View.Details;

            columnHeader2.Text = "P-Code";
            columnHeader2.Width = 67;

            labelHistCodes.AutoSize = true;
            labelHistCodes.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
            labelHistCodes.Location = new System.Drawing.Point(306, 315);
            labelHistCodes.Name = "labelHistCodes";
            labelHistCodes.Size = new System.Drawing.Size(182, 17);
            labelHistCodes.TabIndex = 10;
            labelHistCodes.Text = "Historic Diagnostic Codes";

            labelActiveCodes.AutoSize = true;
            labelActiveCodes.Font = new System.Drawing.Font("Tahoma", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.World);
            labelActiveCodes.Location = new System.Drawing.Point(306, 39);
            labelActiveCodes.Name = "labelActiveCodes";
            labelActiveCodes.Size = new System.Drawing.Size(172, 17);
            labelActiveCodes.TabIndex = 11;
            labelActiveCodes.Text = "Active Diagnostic Codes";

            btnClearHistoric.BackColor = System.Drawing.SystemColors.Control;
            btnClearHistoric.Location = new System.Drawing.Point(688, 309);
            btnClearHistoric.Name = "btnClearHistoric";
            btnClearHistoric.Size = new System.Drawing.Size(112, 23);
            btnClearHistoric.TabIndex = 13;
            btnClearHistoric.Text = "Clear Historic Codes";
            btnClearHistoric.UseVisualStyleBackColor = false;
            btnClearHistoric.Click += new System.EventHandler(btnClearHistoric_Click);

            btnResetBLM.FlatStyle = FlatStyle.System;
            btnResetBLM.Location = new System.Drawing.Point(536, 4);
            btnResetBLM.Name = "btnResetBLM";
            btnResetBLM.Size = new System.Drawing.Size(84, 24);
            btnResetBLM.TabIndex = 15;
            btnResetBLM.Text = "Reset BLM";
            btnResetBLM.UseVisualStyleBackColor = true;
            btnResetBLM.Click += new System.EventHandler(btnResetBLM_Click);

            btnResetEEPROM.FlatStyle = FlatStyle.System;
            btnResetEEPROM.Location = new System.Drawing.Point(626, 4);
            btnResetEEPROM.Name = "btnResetEEPROM";
            btnResetEEPROM.Size = new System.Drawing.Size(84, 24);
            btnResetEEPROM.TabIndex = 17;
            btnResetEEPROM.Text = "Reset EEPROM";
            btnResetEEPROM.UseVisualStyleBackColor = true;
            btnResetEEPROM.Click += new System.EventHandler(btnResetEEPROM_Click);

            Controls.Add(btnResetEEPROM);
            Controls.Add(btnResetBLM);
            Controls.Add(btnClearHistoric);
            Controls.Add(labelActiveCodes);
            Controls.Add(labelHistCodes);
            Controls.Add(listCodes2);
            Controls.Add(listCodes1);
            Controls.Add(btnClearActive);
            Controls.Add(lblSource);
            Controls.Add(cbSources);
            Controls.Add(this.ledMIL);
            Controls.Add(btnClearEE);
            Controls.Add(btnSaveDiagnostics);
            Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            Name = "DiagnosticsControl";
            Size = new System.Drawing.Size(803, 592);
            Load += new EventHandler(OnDiagnosticsControlLoad);

            ResumeLayout(false);
            PerformLayout();
        }
    }
}
