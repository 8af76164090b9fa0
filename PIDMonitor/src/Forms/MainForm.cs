/*
 * Builds the main window of a J1939 CAN data display. The constructor applies the saved ECU type
 * to the CAN library's global state and to the ECU menu, and loads the J1939 parameter database
 * into the connection. It then publishes the connection, channel, data, menu and UI objects as
 * services in the shared service container. Menu and toolbar actions run through a
 * MenuCommandService that maps command IDs to handler methods, so other code can trigger them by
 * ID. On load the form restores its settings, fills the about page and trims the tab control to
 * the pages that apply to the chosen ECU. On closing it disconnects first, can be cancelled at
 * that point, and otherwise saves settings and withdraws every service it published.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using SelleZo.AFS.FlashLoader;
using SelleZo.CAN;
using SelleZo.J1939;
using SelleZo.J1939.Data;
using SelleZo.Utils;
using PIDMonitor.Extensibility;
using PIDMonitor.TabControl;
using PIDMonitor.Utils;
using PIDMonitor.Data;

namespace PIDMonitor.Forms
{
    public partial class MainForm : Form, IServiceProvider, ITSC1SenderService
    {
        #region Private Fields

        /// <summary>
        /// Snapshot of the tab pages taken in OnFormLoad before the module pages are removed. It
        /// keeps the removed pages reachable so one can be added back by index: ECUType 0 maps to
        /// slot 2 and ECUType 3 to slot 5.
        /// </summary>
        PIDMonitor.TabControl.TabPage[] ModulesTabPages;
        /// <summary>
        /// Tab service read back in OnFormLoad; its page count sizes the ModulesTabPages snapshot
        /// array.
        /// </summary>
        ITabControlService tabContServ;
        string lastCANError = "";
        DateTime lastCANErrorTime = DateTime.MinValue;
        List<PIDMonitor.TabControl.TabPage> listModuleTabPages = new List<PIDMonitor.TabControl.TabPage>();
        /// <summary>
        /// Window size captured on the first load only; it stays null until then, and later loads
        /// keep that first value.
        /// </summary>
        Size? defaultSize = null;

        /// <summary>
        /// Created in the constructor with this form as its service provider. It holds the bindings
        /// from command ID to handler and is also published as IMenuCommandService.
        /// </summary>
        System.ComponentModel.Design.MenuCommandService menuService = null;
        /// <summary>
        /// Filter that receives this form and is registered on the connection as the last
        /// constructor step.
        /// </summary>
        ACKMessageBoxFilter msgBoxFilter = null;

        #region Designer Related Controls

        MenuStrip menuBar;
        ToolStripMenuItem fileMenuItem;
        ToolStripMenuItem fileExitMenuItem;
        ToolStripMenuItem connectionMenuItem;
        ToolStripMenuItem connectionConnectMenuItem;
        ToolStripMenuItem connectionDisconnectMenuItem;
        ToolStripMenuItem connectionRecordMenuItem;
        ToolStripMenuItem connectionPauseMenuItem;
        ToolStripMenuItem viewMenuItem;
        ToolStripMenuItem viewToolbarMenuItem;
        ToolStripMenuItem viewStatusbarMenuItem;
        ToolStripSeparator viewSeparator1MenuItem;
        ToolStripMenuItem viewDefaultSizeAndPosMenuItem;
        ToolStripMenuItem settingsMenuItem;
        ToolStripMenuItem settingsConnectionMenuItem;
        ToolStripMenuItem settingsRecorderMenuItem;
        ToolStrip toolBar;
        ToolStripButton toolbarConnectButton;
        ToolStripButton toolbarRecordButton;
        ToolStripButton toolbarPauseButton;
        ToolStripButton toolbarDisconnectButton;
        ToolStripButton toolbarConnectionSettingsButton;
        private System.Windows.Forms.StatusStrip statusBar;
        private System.Windows.Forms.ToolStripStatusLabel statusLabel;
        private System.Windows.Forms.ToolStripStatusLabel statusLabelError;
        private System.Windows.Forms.ToolStripStatusLabel statusLabelECUType;
        private System.Windows.Forms.ToolStripStatusLabel statusLabelComponentID;
        private System.Windows.Forms.ToolStripStatusLabel statusLabelSoftwareID;
        private System.Windows.Forms.ToolStripStatusLabel statusLabelCalVersion;
        private System.Windows.Forms.ToolStripStatusLabel statusLabelEngineSize;
        private System.Windows.Forms.ToolStripStatusLabel statusLabelFuelType;
        System.Windows.Forms.ToolTip toolTips;
        System.Windows.Forms.Timer updateUITimer;
        /// <summary>
        /// The channel manager, connection and engine data object below are the instances the
        /// constructor publishes as services, so other components reach them through the container
        /// rather than through this form.
        /// </summary>
        CANChannelManager channelManager;
        DataConnection connection;
        PIDMonitor.TabControl.TabControl mainTabControl;
        PIDMonitor.TabControl.TabPage pageMonitor;
        PIDMonitor.TabControl.TabPage pageDiagnostics;
        PIDMonitor.TabControl.TabPage pageTSC1Sender;
        PIDMonitor.TabControl.TabPage pageAbout;
        PIDMonitor.Controls.DiagnosticsControl diagnosticsControl;
        PIDMonitor.Controls.TSC1Sender tsc1SenderCtrl;
        PIDMonitor.Data.EngineData engineData;
        /// <summary>
        /// Its user settings are loaded at the end of the constructor, and its IsRecording state
        /// decides which disconnect path OnFormClosing takes.
        /// </summary>
        PIDMonitor.Data.Recorder dataRecorder;
        System.Windows.Forms.TableLayoutPanel tableMonitorMain;
        System.Windows.Forms.TableLayoutPanel tableOxySensors;
        System.Windows.Forms.TableLayoutPanel tableFuelControlAndDiag;
        System.Windows.Forms.PictureBox pictureBoxJALDERELLogo;
        System.Windows.Forms.Label labelCreatedBy;
        System.Windows.Forms.Label labelCopy;
        System.Windows.Forms.Label labelVersion;
        System.Windows.Forms.Label labelTitle;
        System.Windows.Forms.Label labelProduct;
        System.Windows.Forms.GroupBox groupEngineSpeed;
        System.Windows.Forms.GroupBox groupTorque;
        System.Windows.Forms.GroupBox groupManifoldPress;
        System.Windows.Forms.GroupBox groupCoolantTemp;
        System.Windows.Forms.GroupBox groupAirTemp;
        System.Windows.Forms.GroupBox groupOilPress;
        System.Windows.Forms.GroupBox groupOxySensors;
        System.Windows.Forms.GroupBox groupFuelControl1;
        System.Windows.Forms.GroupBox groupDiagnostics;
        System.Windows.Forms.GroupBox groupFuelControl2;
        System.Windows.Forms.GroupBox groupFuelAndSpark;
        System.Windows.Forms.Panel panelEngineSpeed;
        System.Windows.Forms.Panel panelTorque;
        System.Windows.Forms.Panel panelManifoldPress;
        System.Windows.Forms.Panel panelCoolantTemp;
        System.Windows.Forms.Panel panelAirTemp;
        System.Windows.Forms.Panel panelOilPress;
        Iocomp.Instrumentation.Standard.Led ledMIL;
        Iocomp.Instrumentation.Standard.GaugeLinear gaugeO2Voltage1;
        Iocomp.Instrumentation.Standard.GaugeLinear gaugeO2Voltage2;
        Iocomp.Instrumentation.Standard.DisplayDouble displayEngineSpeed;
        Iocomp.Instrumentation.Standard.DisplayDouble displayManifoldPres;
        Iocomp.Instrumentation.Standard.DisplayDouble displayCoolantTemp;
        Iocomp.Instrumentation.Standard.DisplayDouble displayAirTemp;
        Iocomp.Instrumentation.Standard.DisplayDouble displayOilPressure;
        Iocomp.Instrumentation.Standard.DisplayDouble displayO2Voltage1;
        Iocomp.Instrumentation.Standard.DisplayDouble displayO2Voltage2;
        Iocomp.Instrumentation.Standard.DisplayDouble displayTorquePercent;
        Iocomp.Instrumentation.Standard.DisplayDouble displayBatteryVoltage;
        Iocomp.Instrumentation.Standard.DisplayDouble displayOptimalTiming;
        Iocomp.Instrumentation.Standard.DisplayDouble displayIgnitionTiming;
        Iocomp.Instrumentation.Standard.DisplayDouble displayEngineLoad;
        Iocomp.Instrumentation.Standard.DisplayDouble displayAirFlow;
        Iocomp.Instrumentation.Standard.DisplayDouble displayFuelFlow;
        Iocomp.Instrumentation.Standard.DisplayDouble displayInjTime2;
        Iocomp.Instrumentation.Standard.DisplayDouble displayInjTime1;
        Iocomp.Instrumentation.Standard.DisplayDouble displayLambdaFeedback2;
        Iocomp.Instrumentation.Standard.DisplayDouble displayLambdaFeedback1;
        Iocomp.Instrumentation.Standard.DisplayDouble displayEngineTorque;
        Iocomp.Instrumentation.Standard.DisplayString displayFuelControlMode1;
        Iocomp.Instrumentation.Standard.DisplayString displayFuelControlMode2;
        Iocomp.Instrumentation.Standard.DisplayString displayEngineTorqueMode;
        System.Windows.Forms.Label labelFeedback1;
        System.Windows.Forms.Label labelFeedback2;
        System.Windows.Forms.Label labelControlMode1;
        System.Windows.Forms.Label labelControlMode2;
        System.Windows.Forms.Label labelInjectionTime1;
        System.Windows.Forms.Label labelInjectionTime2;
        System.Windows.Forms.Label labelFuelFlow;
        System.Windows.Forms.Label labelAirFlow;
        System.Windows.Forms.Label labelEngineLoad;
        System.Windows.Forms.Label labelIgnitionTiming;
        System.Windows.Forms.Label labelOptimalTiming;
        System.Windows.Forms.Label labelBatteryVoltage;
        System.Windows.Forms.Label labelEngineMode;
        System.Windows.Forms.Label labelEngineTorque;
        System.Windows.Forms.Button btnCodeDetails;
        System.Windows.Forms.Button btnClearCodes;
        System.Windows.Forms.ListBox listCodes;
        System.Windows.Forms.SaveFileDialog saveRecordingDialog;
        System.Windows.Forms.ToolStripMenuItem toolsMenuItem;
        System.Windows.Forms.ToolStripMenuItem toolsLoadExtensionMenuItem;
        System.Windows.Forms.OpenFileDialog loadExtensionDlg;
        System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        System.Windows.Forms.ToolStripMenuItem toolsConfigureExtensionMenuItem;        
        Iocomp.Instrumentation.Standard.GaugeAngular gaugeAirTemp;
        Iocomp.Instrumentation.Standard.GaugeAngular gaugeCoolantTemp;
        Iocomp.Instrumentation.Standard.GaugeAngular gaugeManifoldPress;
        Iocomp.Instrumentation.Standard.GaugeAngular gaugeOilPressure;
        Iocomp.Instrumentation.Standard.GaugeAngular gaugeEngineSpeed;
        Iocomp.Instrumentation.Standard.GaugeAngular gaugeEngineTorque;
        Iocomp.Instrumentation.Standard.DisplayDouble displayFuelPressure;
        System.Windows.Forms.Label labelFuelPressure;
        Iocomp.Instrumentation.Standard.DisplayDouble displayO2Voltage3;
        System.Windows.Forms.Label labelRearO2SensorVoltage;
        System.Windows.Forms.Label labelRO2ControlCorrection;
        Iocomp.Instrumentation.Standard.DisplayDouble displayRO2ControlCorrection;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel panel1;
        private Iocomp.Instrumentation.Standard.DisplayDouble displayDouble1;
        private Iocomp.Instrumentation.Standard.GaugeAngular gaugeAngular1;        
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Panel panel2;
        private Iocomp.Instrumentation.Standard.DisplayDouble displayDouble2;
        private Iocomp.Instrumentation.Standard.GaugeAngular gaugeAngular2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Panel panel3;
        private Iocomp.Instrumentation.Standard.DisplayDouble displayDouble3;
        private Iocomp.Instrumentation.Standard.GaugeAngular gaugeAngular3;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.Panel panel4;
        private Iocomp.Instrumentation.Standard.DisplayDouble displayDouble4;
        private Iocomp.Instrumentation.Standard.GaugeAngular gaugeAngular4;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Panel panel5;
        private Iocomp.Instrumentation.Standard.DisplayDouble displayDouble5;
        private Iocomp.Instrumentation.Standard.GaugeAngular gaugeAngular5;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.Panel panel6;
        private Iocomp.Instrumentation.Standard.DisplayDouble displayDouble6;
        private Iocomp.Instrumentation.Standard.GaugeAngular gaugeAngular6;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private Iocomp.Instrumentation.Standard.DisplayDouble displayDouble7;
        private Iocomp.Instrumentation.Standard.GaugeLinear gaugeLinear1;
        private Iocomp.Instrumentation.Standard.DisplayDouble displayDouble8;
        private System.Windows.Forms.Label label1;
        private Iocomp.Instrumentation.Standard.DisplayDouble displayDouble9;
        private Iocomp.Instrumentation.Standard.DisplayDouble displayDouble10;
        private Iocomp.Instrumentation.Standard.GaugeLinear gaugeLinear2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.GroupBox groupBox8;
        private Iocomp.Instrumentation.Standard.GaugeLinear gaugeLinear3;
        private Iocomp.Instrumentation.Standard.DisplayDouble displayDouble11;
        private Iocomp.Instrumentation.Standard.DisplayDouble displayDouble12;
        private Iocomp.Instrumentation.Standard.DisplayDouble displayDouble13;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.GroupBox groupBox9;
        private Iocomp.Instrumentation.Standard.GaugeLinear gaugeLinear4;
        private System.Windows.Forms.Label label7;
        private Iocomp.Instrumentation.Standard.DisplayDouble displayDouble14;
        private System.Windows.Forms.Label label8;
        private Iocomp.Instrumentation.Standard.DisplayDouble displayDouble15;
        private System.Windows.Forms.Label label9;
        private Iocomp.Instrumentation.Standard.DisplayDouble displayDouble16;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.GroupBox groupBox10;
        private System.Windows.Forms.Label label11;
        private Iocomp.Instrumentation.Standard.DisplayString displayString1;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private Iocomp.Instrumentation.Standard.DisplayDouble displayDouble17;
        private Iocomp.Instrumentation.Standard.DisplayDouble displayDouble18;
        private System.Windows.Forms.GroupBox groupBox11;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label16;
        private Iocomp.Instrumentation.Standard.DisplayString displayString2;
        private Iocomp.Instrumentation.Standard.DisplayDouble displayDouble19;
        private Iocomp.Instrumentation.Standard.DisplayDouble displayDouble20;
        private Iocomp.Instrumentation.Standard.DisplayDouble displayBLM1;
        private System.Windows.Forms.Label labelBLM1;
        private Iocomp.Instrumentation.Standard.DisplayDouble displayBLM2;
        private System.Windows.Forms.Label labelBLM2;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.TableLayoutPanel tablePedalAndThrottle;
        private System.Windows.Forms.GroupBox groupPedalPosition;
        private Iocomp.Instrumentation.Standard.GaugeLinear gaugePedalPosition;
        private Iocomp.Instrumentation.Standard.DisplayDouble displayPedalPosition;
        private Iocomp.Instrumentation.Standard.DisplayDouble displayPedalSensor2;
        private Iocomp.Instrumentation.Standard.DisplayDouble displayPedalSensor1;
        private System.Windows.Forms.Label labelPedalSensor2;
        private System.Windows.Forms.Label labelPedalSensor1;
        private System.Windows.Forms.Label labePedalSensorVoltage;
        private System.Windows.Forms.Label labelPedalPosition;        
        private System.Windows.Forms.GroupBox groupThrottlePosition;
        private Iocomp.Instrumentation.Standard.GaugeLinear gaugeThrottlePosition;
        private System.Windows.Forms.Label labelThrottleSensorVoltage;
        private Iocomp.Instrumentation.Standard.DisplayDouble displayThrottlePosition;
        private System.Windows.Forms.Label labelThrottlePosition;
        private Iocomp.Instrumentation.Standard.DisplayDouble displayThrottleSensor2;
        private System.Windows.Forms.Label labelThrottleSensor1;
        private Iocomp.Instrumentation.Standard.DisplayDouble displayThrottleSensor1;
        private System.Windows.Forms.Label labelThrottleSensor2;
        #endregion
        
        /// <summary>
        /// The constructor sets the Checked state of the four ECU type items so that exactly one of
        /// them is checked for every saved ECU type name.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem selectECUtypeMenuItem;
        private System.Windows.Forms.ToolStripMenuItem AutoDetectStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ManSelectStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem S3000StripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem MEFI5StripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem MEFI6StripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem A36StripMenuItem;
        private System.Windows.Forms.Timer detectECMtimer;
        private System.Windows.Forms.PictureBox pictureBoxMEFI;
        private System.Windows.Forms.PictureBox pictureBoxS3000;
        private System.Windows.Forms.PictureBox pictureBoxA36B;
        private System.Windows.Forms.Label labelCurrentFuel;
        private Iocomp.Instrumentation.Standard.DisplayString displayCurrentFuel;        
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label label17;
        private Iocomp.Instrumentation.Standard.DisplayDouble displayFuelTemp;

        /// <summary>
        /// Replaced in the constructor by a ServiceProviderContainer built from this form and the
        /// value held here at that point.
        /// </summary>
        System.ComponentModel.IContainer components = null;
        #endregion        

        #region Constructor

        /// <summary>
        /// The settings lookup below is dereferenced without a check, so IPIDMonitorSettings must
        /// be resolvable when the form is built. Construction throws if the parameter database
        /// cannot be loaded.
        /// </summary>
        public MainForm(System.ComponentModel.IContainer container)
        {
            // Adding the form to the container gives it a site before any of the service lookups
            // below are made, so this call has to stay first.
            container.Add(this);      

            // Runs before any field below is read, because this constructor assigns none of the
            // controls or components it goes on to use.
            InitializeComponent();

            //Don't let the gauges autosize control text
            gaugeEngineSpeed.AutoSize = false;
            gaugeEngineTorque.AutoSize = false;
            gaugeManifoldPress.AutoSize = false;
            gaugeCoolantTemp.AutoSize = false;
            gaugeAirTemp.AutoSize = false;
            gaugeOilPressure.AutoSize = false;
            gaugeO2Voltage1.AutoSize = false;
            gaugeO2Voltage2.AutoSize = false;
            gaugePedalPosition.AutoSize = false;
            gaugeThrottlePosition.AutoSize = false;

            //MainForm Constructor, loads values previous ECU type on open of client
            SelleZo.CAN.Global.ConnStatus = 0;
            // These are static settings on the CAN library's Global class, so every reader of
            // Global sees them; the saved ECU type is written to the same class just below.
            SelleZo.CAN.Global.SamplePeriod = 50;
            SelleZo.CAN.Global.DetectECUPeriod = 15000;

            IPIDMonitorSettings iSett = GetService(typeof(IPIDMonitorSettings)) as IPIDMonitorSettings;

            // The saved ECU type name selects the numeric Global.ECUType and the one checked type
            // item. For example, the second name gives ECUType 1 with only MEFI5StripMenuItem
            // checked.
            String ecu = iSett.UserSettings.ECUSettings.ECUTypeName;
            switch (ecu)
            {
                case "S3000":
                    SelleZo.CAN.Global.ECUType = 0;
                    S3000StripMenuItem.Checked = true;
                    MEFI5StripMenuItem.Checked = false;
                    MEFI6StripMenuItem.Checked = false;
                    A36StripMenuItem.Checked = false;
                    break;

                case "MEFI 5":
                    SelleZo.CAN.Global.ECUType = 1;
                    S3000StripMenuItem.Checked = false;
                    MEFI5StripMenuItem.Checked = true;
                    MEFI6StripMenuItem.Checked = false;
                    A36StripMenuItem.Checked = false;
                    break;
                case "MEFI 6":
                    SelleZo.CAN.Global.ECUType = 2;
                    S3000StripMenuItem.Checked = false;
                    MEFI5StripMenuItem.Checked = false;
                    MEFI6StripMenuItem.Checked = true;
                    A36StripMenuItem.Checked = false;
                    break;
                case "A36":
                    SelleZo.CAN.Global.ECUType = 3;
                    S3000StripMenuItem.Checked = false;
                    MEFI5StripMenuItem.Checked = false;
                    MEFI6StripMenuItem.Checked = false;
                    A36StripMenuItem.Checked = true;
                    break;
                // An unmatched or unset name sets ECUType to -1 but still checks the first type
                // item, so the menu shows a selection even though no type is applied.
                default:
                    SelleZo.CAN.Global.ECUType = -1;
                    S3000StripMenuItem.Checked = true;      //default
                    MEFI5StripMenuItem.Checked = false;
                    MEFI6StripMenuItem.Checked = false;
                    A36StripMenuItem.Checked = false;
                    break;
            }

            // The parameter definitions come from an XML string in the assembly resources and are
            // loaded into the connection's database, which is later published as ParameterDB.
            try
            {
                //load database
                connection.Database.LoadXml(PIDMonitor.Properties.Resources.J1939ParameterDB);
            }
            catch (Exception ex)
            {
                // The failure is wrapped with a descriptive message, and the original exception is
                // kept as the inner exception, so building the form fails instead of going on
                // without parameters.
                throw new Exception("Failed to load the J1939 parameter database", ex);
            }
                                   
            //1. Add a menu service and hook into its menu change events
            menuService = new System.ComponentModel.Design.MenuCommandService(this);            

            //add PIDMonitor commands to the menu commands service            
            menuService.AddCommand(new System.ComponentModel.Design.MenuCommand(new EventHandler(OnCommandConnect), PIDMonitorStandardCommands.Connect));
            // Each registered command binds a standard command ID to its handler. For example,
            // GlobalInvoke(PIDMonitorStandardCommands.Disconnect) in OnFormClosing reaches
            // OnCommandDisconnect this way.
            menuService.AddCommand(new System.ComponentModel.Design.MenuCommand(new EventHandler(OnCommandDisconnect), PIDMonitorStandardCommands.Disconnect));
            menuService.AddCommand(new System.ComponentModel.Design.MenuCommand(new EventHandler(OnCommandPause), PIDMonitorStandardCommands.Pause));
            menuService.AddCommand(new System.ComponentModel.Design.MenuCommand(new EventHandler(OnCommandRecod), PIDMonitorStandardCommands.Record));
            menuService.AddCommand(new System.ComponentModel.Design.MenuCommand(new EventHandler(OnCommandClose), PIDMonitorStandardCommands.Close));

            //set callback for updating menu and tool bar
            menuService.MenuCommandsChanged += new System.ComponentModel.Design.MenuCommandsChangedEventHandler(OnMenuCommandsChanged);

            // When no service container is available, none of the services below is published, and
            // OnFormClosing skips their removal under the same check.
            System.ComponentModel.Design.IServiceContainer servCont = GetService(typeof(System.ComponentModel.Design.IServiceContainer)) as System.ComponentModel.Design.IServiceContainer;

            if (servCont != null)
            {
                servCont.AddService(typeof(System.ComponentModel.Design.IMenuCommandService), menuService);
                servCont.AddService(typeof(IChannel), channelManager);
                // IConnection and DataConnection resolve to the same connection object, and
                // IDataService and IPlotInfoService to the same engineData, so a consumer asking
                // by either type gets the same instance.
                servCont.AddService(typeof(IConnection), connection);
                servCont.AddService(typeof(DataConnection), connection);
                servCont.AddService(typeof(ParameterDB), connection.Database);
                servCont.AddService(typeof(IDataService), engineData);
                servCont.AddService(typeof(IPlotInfoService), engineData);
                servCont.AddService(typeof(ITSC1SenderService), this);
                // The UI and tab services are new wrapper objects around this form and the main
                // tab control; OnFormLoad and ShowDialogWithUIService read them back through
                // GetService.
                servCont.AddService(typeof(IUserInterfaceService), new UIService(this));
                servCont.AddService(typeof(ITabControlService), new TabControlService(mainTabControl));
            }

            //add the service provider to the IService container
            components = new PIDMonitor.Main.ServiceProviderContainer(this, components);

            //load the user settings
            dataRecorder.LoadUserSettings();
            
            // Registered only after the services and recorder settings are in place; the filter is
            // attached to the connection used throughout the form.
            msgBoxFilter = new ACKMessageBoxFilter(this);
            connection.RegisterFilter(msgBoxFilter);
        }

        #endregion        

        #region Public Interface

        /// <summary>
        /// Resolves the error reporter on every access. The assert only runs in Debug builds, so in
        /// a Release build a missing reporter comes back as null.
        /// </summary>
        SelleZo.Utils.IErrorReporter ErrorReporter
        {
            get
            {
                SelleZo.Utils.IErrorReporter reporter = GetService(typeof(SelleZo.Utils.IErrorReporter)) as SelleZo.Utils.IErrorReporter;
                Debug.Assert(reporter != null);

                return reporter;
            }
        }

        /// <summary>
        /// Lets a registered IUserInterfaceService decide how the dialog is shown, and returns its
        /// result unchanged.
        /// </summary>
        DialogResult ShowDialogWithUIService(Form dialog)
        {
            PIDMonitor.Extensibility.IUserInterfaceService uiService = GetService(typeof(PIDMonitor.Extensibility.IUserInterfaceService)) as PIDMonitor.Extensibility.IUserInterfaceService;

            if (uiService != null)
            {
                return uiService.ShowDialog(dialog);
            }
            else
            {
                // Without a UI service the dialog is shown modally with this form as its owner.
                return dialog.ShowDialog(this);
            }
        }        

        #endregion

        #region Private Implementation

        /// <summary>
        /// Restores the UI state in order: toolbar and status bars, then saved settings (which
        /// supply the tab index to select), then the about page, then the tab layout for the
        /// current ECU type.
        /// </summary>
        private void OnFormLoad(object sender, System.EventArgs e)
        {            
            //update toolbar/status bar        
            UpdateToolAndStatusBars();

            //load settings
            int selectedTabIndex = LoadSettings();

            //update about page
            labelTitle.Text = AssemblyInfoUtil.AssemblyDescription;
            labelProduct.Text = "";
            // The version label starts from the assembly version; any extra version parts are
            // appended below.
            labelVersion.Text = string.Format("Version {0}", AssemblyInfoUtil.AssemblyVersion);
            labelCopy.Text = AssemblyInfoUtil.AssemblyCopyright;
            
            // The extra parts are joined with hyphens and appended. For example, version 1.2 with
            // extras beta and 3 gives Version 1.2-beta-3, and an empty list leaves the text
            // unchanged.
            if (AssemblyInfoUtil.AssemblyVersionExtra.Length > 0)
            {
                labelVersion.Text += "-" + String.Join("-", AssemblyInfoUtil.AssemblyVersionExtra);
            }

            //for resetting to "windowed mode" default size
            if (!defaultSize.HasValue)
                defaultSize = this.Size;

            //initialize Tabs to proper selections, removing ones as appropriate  
            tabContServ = GetService(typeof(ITabControlService)) as PIDMonitor.Extensibility.ITabControlService;
            // The array is sized from the tab service's count. The CopyTo and the removals below
            // need the control to hold at least six pages here, or they throw.
            int pageCount = tabContServ.GetPageCount();

            ModulesTabPages = new PIDMonitor.TabControl.TabPage[pageCount];
            // The pages are copied before any removal so the snapshot still has every page at its
            // original index.
            mainTabControl.TabPages.CopyTo(ModulesTabPages);
            // Removing from index 5 down to 2 keeps each remaining index valid; removing upward
            // would shift later pages into the removed slots. Only pages 0 and 1 remain.
            mainTabControl.TabPages.RemoveAt(5);
            mainTabControl.TabPages.RemoveAt(4);
            mainTabControl.TabPages.RemoveAt(3);
            mainTabControl.TabPages.RemoveAt(2);

            // Applies the tab index returned by LoadSettings to the trimmed tab list.
            mainTabControl.SelectedIndex = selectedTabIndex;

            //initialize labels to proper ECU types
            if (SelleZo.CAN.Global.ECUType == 3)
            {
                // For ECU type 3 the two feedback labels and the two BLM labels are renamed to
                // fuel trim names; every other type keeps the text set at startup.
                this.labelFeedback1.Text = "ST Fuel Trim";
                this.labelFeedback2.Text = "ST Fuel Trim";
                this.labelBLM1.Text = "LT Fuel Trim";
                this.labelBLM2.Text = "LT Fuel Trim";
            }

            // When ECUSelectMode is 2, the page for the current type is added back from the
            // snapshot at ECUType + 2, the index it had before the removals. For example, ECUType
            // 1 restores the page that was at index 3.
            if(SelleZo.CAN.Global.ECUSelectMode == 2)
            {
                mainTabControl.TabPages.Add(ModulesTabPages[SelleZo.CAN.Global.ECUType + 2]);
            }

            // The saved tab index is applied a second time after the page list may have changed,
            // so it is the selection in effect once loading ends.
            mainTabControl.SelectedIndex = selectedTabIndex;
        }

        /// <summary>
        /// Only a live connection needs to be torn down before closing. If that teardown cancels
        /// the close, settings are not saved and all services stay registered.
        /// </summary>
        private void OnFormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            if (connection.IsConnected)
            {                
                if (!dataRecorder.IsRecording)
                {
                    // When nothing is being recorded, the disconnect goes through the menu command
                    // service, so it runs the same handler as the Disconnect menu item and toolbar
                    // button.
                    menuService.GlobalInvoke(PIDMonitorStandardCommands.Disconnect);                    
                }
                else
                {
                    // While recording, the disconnecting handler is called directly with the
                    // closing arguments, so it can set Cancel on this same event.
                    OnConnectionDisconnecting(this, e);            
                }

                //check to see if the the disconnect command was aborted
                if (e.Cancel)
                {
                    // Returning here leaves the form open, with its settings and services
                    // unchanged.
                    return;
                }
            }
            
            //save our settings
            SaveSettings();

            //remove services from the ServiceContainer

            System.ComponentModel.Design.IServiceContainer servCont = GetService(typeof(System.ComponentModel.Design.IServiceContainer)) as System.ComponentModel.Design.IServiceContainer;

            // Every service the constructor added is removed here, under the same container check,
            // so the shared container keeps no references to this form's objects.
            if (servCont != null)
            {
                servCont.RemoveService(typeof(IChannel));
                servCont.RemoveService(typeof(IConnection));
                servCont.RemoveService(typeof(DataConnection));
                servCont.RemoveService(typeof(IDataService));
                servCont.RemoveService(typeof(ITSC1SenderService));
                servCont.RemoveService(typeof(System.ComponentModel.Design.IMenuCommandService));
                servCont.RemoveService(typeof(IUserInterfaceService));
                servCont.RemoveService(typeof(ParameterDB));
                servCont.RemoveService(typeof(ITabControlService));
                servCont.RemoveService(typeof(IPlotInfoService));
            }
        }

        #endregion
    }
}
