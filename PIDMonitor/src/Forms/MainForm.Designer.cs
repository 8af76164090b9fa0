namespace PIDMonitor.Forms
{
    partial class MainForm
    {
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// InitializeComponentPart3 lays out the tab pages and the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            System.Windows.Forms.ToolStripSeparator fileExtensionSeparator;
            System.Windows.Forms.ToolStripSeparator connectionExtensionSeparator;
            System.Windows.Forms.ToolStripSeparator viewExtensionSeparator;
            System.Windows.Forms.ToolStripSeparator settingsExtensionSeparator;
            System.Windows.Forms.ToolStripSeparator toolsExtensionSeparator;
            System.Windows.Forms.ImageList tabImageList;
            Iocomp.Classes.PointerGaugeAngular pointerGaugeAngular1 = new Iocomp.Classes.PointerGaugeAngular();
            Iocomp.Classes.PointerGaugeAngular pointerGaugeAngular2 = new Iocomp.Classes.PointerGaugeAngular();
            Iocomp.Classes.PointerGaugeAngular pointerGaugeAngular3 = new Iocomp.Classes.PointerGaugeAngular();
            Iocomp.Classes.PointerGaugeAngular pointerGaugeAngular4 = new Iocomp.Classes.PointerGaugeAngular();
            Iocomp.Classes.PointerGaugeAngular pointerGaugeAngular5 = new Iocomp.Classes.PointerGaugeAngular();
            Iocomp.Classes.PointerGaugeAngular pointerGaugeAngular6 = new Iocomp.Classes.PointerGaugeAngular();
            Iocomp.Classes.PointerGaugeAngular pointerGaugeAngular7 = new Iocomp.Classes.PointerGaugeAngular();
            Iocomp.Classes.PointerGaugeAngular pointerGaugeAngular8 = new Iocomp.Classes.PointerGaugeAngular();
            Iocomp.Classes.PointerGaugeLinear pointerGaugeLinear1 = new Iocomp.Classes.PointerGaugeLinear();
            Iocomp.Classes.PointerGaugeLinear pointerGaugeLinear2 = new Iocomp.Classes.PointerGaugeLinear();
            Iocomp.Classes.PointerGaugeLinear pointerGaugeLinear3 = new Iocomp.Classes.PointerGaugeLinear();
            Iocomp.Classes.PointerGaugeLinear pointerGaugeLinear4 = new Iocomp.Classes.PointerGaugeLinear();
            this.menuBar = new System.Windows.Forms.MenuStrip();
            this.fileMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.fileExitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.connectionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.connectionConnectMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.connectionDisconnectMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.connectionRecordMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.connectionPauseMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewToolbarMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewStatusbarMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.viewSeparator1MenuItem = new System.Windows.Forms.ToolStripSeparator();
            this.viewDefaultSizeAndPosMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsConnectionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.settingsRecorderMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolBar = new System.Windows.Forms.ToolStrip();
            this.toolbarConnectButton = new System.Windows.Forms.ToolStripButton();
            this.toolbarRecordButton = new System.Windows.Forms.ToolStripButton();
            this.toolbarPauseButton = new System.Windows.Forms.ToolStripButton();
            this.toolbarDisconnectButton = new System.Windows.Forms.ToolStripButton();
            this.toolbarConnectionSettingsButton = new System.Windows.Forms.ToolStripButton();
            this.statusBar = new System.Windows.Forms.StatusStrip();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusLabelError = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusLabelECUType = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusLabelComponentID = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusLabelSoftwareID = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusLabelCalVersion = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusLabelEngineSize = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusLabelFuelType = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolTips = new System.Windows.Forms.ToolTip(this.components);
            this.updateUITimer = new System.Windows.Forms.Timer(this.components);
            this.channelManager = new SelleZo.CAN.CANChannelManager();
            this.connection = new SelleZo.J1939.Data.DataConnection(this.components);
            this.mainTabControl = new PIDMonitor.TabControl.TabControl();
            this.pageMonitor = new PIDMonitor.TabControl.TabPage();
            this.pageDiagnostics = new PIDMonitor.TabControl.TabPage();
            this.pageTSC1Sender = new PIDMonitor.TabControl.TabPage();
            this.pageAbout = new PIDMonitor.TabControl.TabPage();
            this.diagnosticsControl = new PIDMonitor.Controls.DiagnosticsControl();
            this.tsc1SenderCtrl = new PIDMonitor.Controls.TSC1Sender();
            this.engineData = new PIDMonitor.Data.EngineData(this.components);
            this.dataRecorder = new PIDMonitor.Data.Recorder(this.components);
            this.tableMonitorMain = new System.Windows.Forms.TableLayoutPanel();
            this.tableOxySensors = new System.Windows.Forms.TableLayoutPanel();
            this.tableFuelControlAndDiag = new System.Windows.Forms.TableLayoutPanel();
            this.pictureBoxJALDERELLogo = new System.Windows.Forms.PictureBox();
            this.labelCreatedBy = new System.Windows.Forms.Label();
            this.labelCopy = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.labelTitle = new System.Windows.Forms.Label();
            this.labelProduct = new System.Windows.Forms.Label();
            this.groupEngineSpeed = new System.Windows.Forms.GroupBox();
            this.groupTorque = new System.Windows.Forms.GroupBox();
            this.groupManifoldPress = new System.Windows.Forms.GroupBox();
            this.groupCoolantTemp = new System.Windows.Forms.GroupBox();
            this.groupAirTemp = new System.Windows.Forms.GroupBox();
            this.groupOilPress = new System.Windows.Forms.GroupBox();
            this.groupOxySensors = new System.Windows.Forms.GroupBox();
            this.groupFuelControl1 = new System.Windows.Forms.GroupBox();
            this.groupDiagnostics = new System.Windows.Forms.GroupBox();
            this.groupFuelControl2 = new System.Windows.Forms.GroupBox();
            this.groupFuelAndSpark = new System.Windows.Forms.GroupBox();
            this.panelEngineSpeed = new System.Windows.Forms.Panel();
            this.panelTorque = new System.Windows.Forms.Panel();
            this.panelManifoldPress = new System.Windows.Forms.Panel();
            this.panelCoolantTemp = new System.Windows.Forms.Panel();
            this.panelAirTemp = new System.Windows.Forms.Panel();
            this.panelOilPress = new System.Windows.Forms.Panel();
            this.ledMIL = new Iocomp.Instrumentation.Standard.Led();
            this.gaugeO2Voltage1 = new Iocomp.Instrumentation.Standard.GaugeLinear();
            this.gaugeO2Voltage2 = new Iocomp.Instrumentation.Standard.GaugeLinear();
            this.displayEngineSpeed = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.displayManifoldPres = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.displayCoolantTemp = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.displayAirTemp = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.displayOilPressure = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.displayO2Voltage1 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.displayO2Voltage2 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.displayTorquePercent = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.displayBatteryVoltage = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.displayOptimalTiming = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.displayIgnitionTiming = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.displayEngineLoad = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.displayAirFlow = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.displayFuelFlow = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.displayInjTime2 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.displayInjTime1 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.displayLambdaFeedback2 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.displayLambdaFeedback1 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.displayEngineTorque = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.displayFuelControlMode1 = new Iocomp.Instrumentation.Standard.DisplayString();
            this.displayFuelControlMode2 = new Iocomp.Instrumentation.Standard.DisplayString();
            this.displayEngineTorqueMode = new Iocomp.Instrumentation.Standard.DisplayString();
            this.labelFeedback1 = new System.Windows.Forms.Label();
            this.labelFeedback2 = new System.Windows.Forms.Label();
            this.labelControlMode1 = new System.Windows.Forms.Label();
            this.labelControlMode2 = new System.Windows.Forms.Label();
            this.labelInjectionTime1 = new System.Windows.Forms.Label();
            this.labelInjectionTime2 = new System.Windows.Forms.Label();
            this.labelFuelFlow = new System.Windows.Forms.Label();
            this.labelAirFlow = new System.Windows.Forms.Label();
            this.labelEngineLoad = new System.Windows.Forms.Label();
            this.labelIgnitionTiming = new System.Windows.Forms.Label();
            this.labelOptimalTiming = new System.Windows.Forms.Label();
            this.labelBatteryVoltage = new System.Windows.Forms.Label();
            this.labelEngineMode = new System.Windows.Forms.Label();
            this.labelEngineTorque = new System.Windows.Forms.Label();
            this.btnCodeDetails = new System.Windows.Forms.Button();
            this.btnClearCodes = new System.Windows.Forms.Button();
            this.listCodes = new System.Windows.Forms.ListBox();
            this.saveRecordingDialog = new System.Windows.Forms.SaveFileDialog();
            this.toolsMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolsLoadExtensionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadExtensionDlg = new System.Windows.Forms.OpenFileDialog();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolsConfigureExtensionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.gaugeAirTemp = new Iocomp.Instrumentation.Standard.GaugeAngular();
            this.gaugeCoolantTemp = new Iocomp.Instrumentation.Standard.GaugeAngular();
            this.gaugeManifoldPress = new Iocomp.Instrumentation.Standard.GaugeAngular();
            this.gaugeOilPressure = new Iocomp.Instrumentation.Standard.GaugeAngular();
            this.gaugeEngineSpeed = new Iocomp.Instrumentation.Standard.GaugeAngular();
            this.gaugeEngineTorque = new Iocomp.Instrumentation.Standard.GaugeAngular();
            this.displayFuelPressure = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.labelFuelPressure = new System.Windows.Forms.Label();
            this.displayO2Voltage3 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.labelRearO2SensorVoltage = new System.Windows.Forms.Label();
            this.labelRO2ControlCorrection = new System.Windows.Forms.Label();
            this.displayRO2ControlCorrection = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.displayDouble1 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.gaugeAngular1 = new Iocomp.Instrumentation.Standard.GaugeAngular();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.displayDouble2 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.gaugeAngular2 = new Iocomp.Instrumentation.Standard.GaugeAngular();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.displayDouble3 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.gaugeAngular3 = new Iocomp.Instrumentation.Standard.GaugeAngular();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.panel4 = new System.Windows.Forms.Panel();
            this.displayDouble4 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.gaugeAngular4 = new Iocomp.Instrumentation.Standard.GaugeAngular();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.panel5 = new System.Windows.Forms.Panel();
            this.displayDouble5 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.gaugeAngular5 = new Iocomp.Instrumentation.Standard.GaugeAngular();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.panel6 = new System.Windows.Forms.Panel();
            this.displayDouble6 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.gaugeAngular6 = new Iocomp.Instrumentation.Standard.GaugeAngular();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.displayDouble7 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.gaugeLinear1 = new Iocomp.Instrumentation.Standard.GaugeLinear();
            this.displayDouble8 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.label1 = new System.Windows.Forms.Label();
            this.displayDouble9 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.displayDouble10 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.gaugeLinear2 = new Iocomp.Instrumentation.Standard.GaugeLinear();
            this.label2 = new System.Windows.Forms.Label();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.gaugeLinear3 = new Iocomp.Instrumentation.Standard.GaugeLinear();
            this.displayDouble11 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.displayDouble12 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.displayDouble13 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.groupBox9 = new System.Windows.Forms.GroupBox();
            this.gaugeLinear4 = new Iocomp.Instrumentation.Standard.GaugeLinear();
            this.label7 = new System.Windows.Forms.Label();
            this.displayDouble14 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.label8 = new System.Windows.Forms.Label();
            this.displayDouble15 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.label9 = new System.Windows.Forms.Label();
            this.displayDouble16 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.label10 = new System.Windows.Forms.Label();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.groupBox10 = new System.Windows.Forms.GroupBox();
            this.label11 = new System.Windows.Forms.Label();
            this.displayString1 = new Iocomp.Instrumentation.Standard.DisplayString();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.displayDouble17 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.displayDouble18 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.groupBox11 = new System.Windows.Forms.GroupBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this.displayString2 = new Iocomp.Instrumentation.Standard.DisplayString();
            this.displayDouble19 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.displayDouble20 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.displayBLM1 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.labelBLM1 = new System.Windows.Forms.Label();
            this.displayBLM2 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.labelBLM2 = new System.Windows.Forms.Label();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.tablePedalAndThrottle = new System.Windows.Forms.TableLayoutPanel();
            this.groupPedalPosition = new System.Windows.Forms.GroupBox();
            this.gaugePedalPosition = new Iocomp.Instrumentation.Standard.GaugeLinear();
            this.displayPedalPosition = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.displayPedalSensor2 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.displayPedalSensor1 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.labelPedalSensor2 = new System.Windows.Forms.Label();
            this.labelPedalSensor1 = new System.Windows.Forms.Label();
            this.labePedalSensorVoltage = new System.Windows.Forms.Label();
            this.labelPedalPosition = new System.Windows.Forms.Label();
            this.groupThrottlePosition = new System.Windows.Forms.GroupBox();
            this.gaugeThrottlePosition = new Iocomp.Instrumentation.Standard.GaugeLinear();
            this.labelThrottleSensorVoltage = new System.Windows.Forms.Label();
            this.displayThrottlePosition = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.labelThrottlePosition = new System.Windows.Forms.Label();
            this.displayThrottleSensor2 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.labelThrottleSensor1 = new System.Windows.Forms.Label();
            this.displayThrottleSensor1 = new Iocomp.Instrumentation.Standard.DisplayDouble();
            this.labelThrottleSensor2 = new System.Windows.Forms.Label();
            this.selectECUtypeMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.AutoDetectStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ManSelectStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.S3000StripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MEFI5StripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.MEFI6StripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.A36StripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.detectECMtimer = new System.Windows.Forms.Timer(this.components);
            this.pictureBoxMEFI = new System.Windows.Forms.PictureBox();
            this.pictureBoxS3000 = new System.Windows.Forms.PictureBox();
            this.pictureBoxA36B = new System.Windows.Forms.PictureBox();
            this.labelCurrentFuel = new System.Windows.Forms.Label();
            this.displayCurrentFuel = new Iocomp.Instrumentation.Standard.DisplayString();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.label17 = new System.Windows.Forms.Label();
            this.displayFuelTemp = new Iocomp.Instrumentation.Standard.DisplayDouble();
            fileExtensionSeparator = new System.Windows.Forms.ToolStripSeparator();
            connectionExtensionSeparator = new System.Windows.Forms.ToolStripSeparator();
            viewExtensionSeparator = new System.Windows.Forms.ToolStripSeparator();
            settingsExtensionSeparator = new System.Windows.Forms.ToolStripSeparator();
            toolsExtensionSeparator = new System.Windows.Forms.ToolStripSeparator();
            tabImageList = new System.Windows.Forms.ImageList(this.components);
            this.menuBar.SuspendLayout();
            this.statusBar.SuspendLayout();
            this.toolBar.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.panel2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.panel3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.panel4.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.panel5.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.panel6.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.groupBox8.SuspendLayout();
            this.groupBox9.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.groupBox10.SuspendLayout();
            this.groupBox11.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            this.pageMonitor.SuspendLayout();
            this.tableMonitorMain.SuspendLayout();
            this.groupAirTemp.SuspendLayout();
            this.panelAirTemp.SuspendLayout();
            this.groupEngineSpeed.SuspendLayout();
            this.panelEngineSpeed.SuspendLayout();
            this.groupTorque.SuspendLayout();
            this.panelTorque.SuspendLayout();
            this.groupCoolantTemp.SuspendLayout();
            this.panelCoolantTemp.SuspendLayout();
            this.groupManifoldPress.SuspendLayout();
            this.panelManifoldPress.SuspendLayout();
            this.groupOilPress.SuspendLayout();
            this.panelOilPress.SuspendLayout();
            this.groupOxySensors.SuspendLayout();
            this.tableOxySensors.SuspendLayout();
            this.tableFuelControlAndDiag.SuspendLayout();
            this.groupFuelControl2.SuspendLayout();
            this.groupFuelControl1.SuspendLayout();
            this.groupDiagnostics.SuspendLayout();
            this.groupFuelAndSpark.SuspendLayout();
            this.tablePedalAndThrottle.SuspendLayout();
            this.groupPedalPosition.SuspendLayout();
            this.groupThrottlePosition.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.pageDiagnostics.SuspendLayout();
            this.pageTSC1Sender.SuspendLayout();
            this.pageAbout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMEFI)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxS3000)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxA36B)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxJALDERELLogo)).BeginInit();
            this.SuspendLayout();
            // 
            // menuBar
            // 
            this.menuBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileMenuItem,
            this.connectionMenuItem,
            this.viewMenuItem,
            this.settingsMenuItem,
            this.selectECUtypeMenuItem,
            this.toolsMenuItem});
            this.menuBar.Location = new System.Drawing.Point(0, 0);
            this.menuBar.Name = "menuBar";
            this.menuBar.Size = new System.Drawing.Size(1012, 24);
            this.menuBar.TabIndex = 0;
            // 
            // fileMenuItem
            // 
            this.fileMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            fileExtensionSeparator,
            this.fileExitMenuItem});
            this.fileMenuItem.Name = "fileMenuItem";
            this.fileMenuItem.Text = "&File";
            // 
            // fileExtensionSeparator
            // 
            fileExtensionSeparator.Name = "fileExtensionSeparator";
            fileExtensionSeparator.Tag = "extended";
            fileExtensionSeparator.Visible = false;
            // 
            // fileExitMenuItem
            // 
            this.fileExitMenuItem.Name = "fileExitMenuItem";
            this.fileExitMenuItem.Text = "E&xit";
            this.fileExitMenuItem.Click += new System.EventHandler(this.OnClickExit);
            // 
            // connectionMenuItem
            // 
            this.connectionMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.connectionConnectMenuItem,
            this.connectionDisconnectMenuItem,
            this.connectionRecordMenuItem,
            this.connectionPauseMenuItem,
            connectionExtensionSeparator});
            this.connectionMenuItem.Name = "connectionMenuItem";
            this.connectionMenuItem.Text = "&Connection";
            // 
            // connectionConnectMenuItem
            // 
            this.connectionConnectMenuItem.Name = "connectionConnectMenuItem";
            this.connectionConnectMenuItem.Text = "&Connect";
            this.connectionConnectMenuItem.Click += new System.EventHandler(this.OnClickConnect);
            // 
            // connectionDisconnectMenuItem
            // 
            this.connectionDisconnectMenuItem.Name = "connectionDisconnectMenuItem";
            this.connectionDisconnectMenuItem.Text = "&Disconnect";
            this.connectionDisconnectMenuItem.Click += new System.EventHandler(this.OnClickDisconnect);
            // 
            // connectionRecordMenuItem
            // 
            this.connectionRecordMenuItem.Name = "connectionRecordMenuItem";
            this.connectionRecordMenuItem.Text = "&Record";
            this.connectionRecordMenuItem.Click += new System.EventHandler(this.OnClickRecord);
            // 
            // connectionPauseMenuItem
            // 
            this.connectionPauseMenuItem.Name = "connectionPauseMenuItem";
            this.connectionPauseMenuItem.Text = "&Pause";
            this.connectionPauseMenuItem.Click += new System.EventHandler(this.OnClickPause);
            // 
            // connectionExtensionSeparator
            // 
            connectionExtensionSeparator.Name = "connectionExtensionSeparator";
            connectionExtensionSeparator.Tag = "extended";
            connectionExtensionSeparator.Visible = false;
            // 
            // viewMenuItem
            // 
            this.viewMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.viewToolbarMenuItem,
            this.viewStatusbarMenuItem,
            this.viewSeparator1MenuItem,
            this.viewDefaultSizeAndPosMenuItem,
            viewExtensionSeparator});
            this.viewMenuItem.Name = "viewMenuItem";
            this.viewMenuItem.Text = "&View";
            // 
            // viewToolbarMenuItem
            // 
            this.viewToolbarMenuItem.Checked = true;
            this.viewToolbarMenuItem.CheckOnClick = true;
            this.viewToolbarMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.viewToolbarMenuItem.Name = "viewToolbarMenuItem";
            this.viewToolbarMenuItem.Text = "&Toolbar";
            this.viewToolbarMenuItem.Click += new System.EventHandler(this.OnClickViewToolbar);
            // 
            // viewStatusbarMenuItem
            // 
            this.viewStatusbarMenuItem.Checked = true;
            this.viewStatusbarMenuItem.CheckOnClick = true;
            this.viewStatusbarMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.viewStatusbarMenuItem.Name = "viewStatusbarMenuItem";
            this.viewStatusbarMenuItem.Text = "&Status Bar";
            this.viewStatusbarMenuItem.Click += new System.EventHandler(this.OnClickViewStatusbar);
            // 
            // viewSeparator1MenuItem
            // 
            this.viewSeparator1MenuItem.Name = "viewSeparator1MenuItem";
            // 
            // viewDefaultSizeAndPosMenuItem
            // 
            this.viewDefaultSizeAndPosMenuItem.Name = "viewDefaultSizeAndPosMenuItem";
            this.viewDefaultSizeAndPosMenuItem.Text = "&Default Size";
            this.viewDefaultSizeAndPosMenuItem.Click += new System.EventHandler(this.OnClickRestoreWindowSize);
            // 
            // viewExtensionSeparator
            // 
            viewExtensionSeparator.Name = "viewExtensionSeparator";
            viewExtensionSeparator.Tag = "extended";
            viewExtensionSeparator.Visible = false;
            // 
            // settingsMenuItem
            // 
            this.settingsMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.settingsConnectionMenuItem,
            this.settingsRecorderMenuItem,
            settingsExtensionSeparator});
            this.settingsMenuItem.Name = "settingsMenuItem";
            this.settingsMenuItem.Text = "&Settings";
            // 
            // settingsConnectionMenuItem
            // 
            this.settingsConnectionMenuItem.Name = "settingsConnectionMenuItem";
            this.settingsConnectionMenuItem.Text = "&Connection...";
            this.settingsConnectionMenuItem.Click += new System.EventHandler(this.OnClickConnectionSettings);
            // 
            // settingsRecorderMenuItem
            // 
            this.settingsRecorderMenuItem.Name = "settingsRecorderMenuItem";
            this.settingsRecorderMenuItem.Text = "&Recorder...";
            this.settingsRecorderMenuItem.Click += new System.EventHandler(this.OnClickConfigureRecorder);
            // 
            // settingsExtensionSeparator
            // 
            settingsExtensionSeparator.Name = "settingsExtensionSeparator";
            settingsExtensionSeparator.Tag = "extended";
            settingsExtensionSeparator.Visible = false;
            // 
            // selectECUtypeMenuItem
            // 
            this.selectECUtypeMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.AutoDetectStripMenuItem,
            this.ManSelectStripMenuItem,
            this.S3000StripMenuItem,
            this.MEFI5StripMenuItem,
            this.MEFI6StripMenuItem,
            this.A36StripMenuItem});
            this.selectECUtypeMenuItem.Name = "selectECUtypeMenuItem";
            this.selectECUtypeMenuItem.Text = "&ECU Type";
            // 
            // AutoDetectStripMenuItem
            // 
            this.AutoDetectStripMenuItem.Name = "AutoDetectStripMenuItem";
            this.AutoDetectStripMenuItem.Text = "&Auto Detect";
            this.AutoDetectStripMenuItem.Click += new System.EventHandler(this.AutoDetectStripMenuItem_Click);
            // 
            // ManSelectStripMenuItem
            // 
            this.ManSelectStripMenuItem.Name = "ManSelectStripMenuItem";
            this.ManSelectStripMenuItem.Text = "&Manual Select";
            // 
            // S3000StripMenuItem
            // 
            this.S3000StripMenuItem.Name = "S3000StripMenuItem";
            this.S3000StripMenuItem.Text = "S3000";
            this.S3000StripMenuItem.Click += new System.EventHandler(this.S3000toolStripMenuItem_Click);
            // 
            // MEFI5StripMenuItem
            // 
            this.MEFI5StripMenuItem.Name = "MEFI5StripMenuItem";
            this.MEFI5StripMenuItem.Text = "MEFI 5";
            this.MEFI5StripMenuItem.Click += new System.EventHandler(this.MEFI5toolStripMenuItem_Click);
            // 
            // MEFI6StripMenuItem
            // 
            this.MEFI6StripMenuItem.Name = "MEFI6StripMenuItem";
            this.MEFI6StripMenuItem.Text = "MEFI 6";
            this.MEFI6StripMenuItem.Click += new System.EventHandler(this.MEFI6toolStripMenuItem_Click);
            // 
            // A36StripMenuItem
            // 
            this.A36StripMenuItem.Name = "A36StripMenuItem";
            this.A36StripMenuItem.Text = "A36";
            this.A36StripMenuItem.Click += new System.EventHandler(this.A36toolStripMenuItem_Click);
            // 
            // toolsMenuItem
            // 
            this.toolsMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            toolsExtensionSeparator,
            this.toolsLoadExtensionMenuItem,
            this.toolStripSeparator4,
            this.toolsConfigureExtensionMenuItem});
            this.toolsMenuItem.Name = "toolsMenuItem";
            this.toolsMenuItem.Text = "&Tools";
            // 
            // toolsExtensionSeparator
            // 
            toolsExtensionSeparator.Name = "toolsExtensionSeparator";
            toolsExtensionSeparator.Tag = "extended";
            toolsExtensionSeparator.Visible = false;
            // 
            // toolsLoadExtensionMenuItem
            // 
            this.toolsLoadExtensionMenuItem.Name = "toolsLoadExtensionMenuItem";
            this.toolsLoadExtensionMenuItem.Text = "&Load Extension...";
            this.toolsLoadExtensionMenuItem.Click += new System.EventHandler(this.OnLoadExtensionClick);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            // 
            // toolsConfigureExtensionMenuItem
            // 
            this.toolsConfigureExtensionMenuItem.Name = "toolsConfigureExtensionMenuItem";
            this.toolsConfigureExtensionMenuItem.Text = "&Configure Extensions...";
            this.toolsConfigureExtensionMenuItem.Click += new System.EventHandler(this.OnConfigureExtensionsClick);
            // 
            // toolBar
            // 
            this.toolBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolbarConnectButton,
            this.toolbarDisconnectButton,
            this.toolbarRecordButton,
            this.toolbarPauseButton,
            this.toolbarConnectionSettingsButton});
            this.toolBar.Location = new System.Drawing.Point(0, 24);
            this.toolBar.Name = "toolBar";
            this.toolBar.Size = new System.Drawing.Size(1012, 25);
            this.toolBar.TabIndex = 1;
            // 
            // toolbarConnectButton
            // 
            this.toolbarConnectButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolbarConnectButton.Name = "toolbarConnectButton";
            this.toolbarConnectButton.Text = "Connect";
            this.toolbarConnectButton.Click += new System.EventHandler(this.OnClickConnect);
            // 
            // toolbarDisconnectButton
            // 
            this.toolbarDisconnectButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolbarDisconnectButton.Name = "toolbarDisconnectButton";
            this.toolbarDisconnectButton.Text = "Disconnect";
            this.toolbarDisconnectButton.Click += new System.EventHandler(this.OnClickDisconnect);
            // 
            // toolbarRecordButton
            // 
            this.toolbarRecordButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolbarRecordButton.Name = "toolbarRecordButton";
            this.toolbarRecordButton.Text = "Record";
            this.toolbarRecordButton.Click += new System.EventHandler(this.OnClickRecord);
            // 
            // toolbarPauseButton
            // 
            this.toolbarPauseButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolbarPauseButton.Name = "toolbarPauseButton";
            this.toolbarPauseButton.Text = "Pause";
            this.toolbarPauseButton.Click += new System.EventHandler(this.OnClickPause);
            // 
            // toolbarConnectionSettingsButton
            // 
            this.toolbarConnectionSettingsButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolbarConnectionSettingsButton.Name = "toolbarConnectionSettingsButton";
            this.toolbarConnectionSettingsButton.Text = "Connection Settings";
            this.toolbarConnectionSettingsButton.Click += new System.EventHandler(this.OnClickConnectionSettings);
            // 
            // statusBar
            // 
            this.statusBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabel,
            this.statusLabelError,
            this.statusLabelECUType,
            this.statusLabelComponentID,
            this.statusLabelSoftwareID,
            this.statusLabelCalVersion,
            this.statusLabelEngineSize,
            this.statusLabelFuelType});
            this.statusBar.Location = new System.Drawing.Point(0, 660);
            this.statusBar.Name = "statusBar";
            this.statusBar.Size = new System.Drawing.Size(1012, 22);
            this.statusBar.TabIndex = 2;
            // 
            // statusLabel
            // 
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Spring = true;
            this.statusLabel.Text = "Not Connected. Ready";
            this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // statusLabelError
            // 
            this.statusLabelError.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.statusLabelError.Name = "statusLabelError";
            // 
            // statusLabelECUType
            // 
            this.statusLabelECUType.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.statusLabelECUType.Name = "statusLabelECUType";
            // 
            // statusLabelComponentID
            // 
            this.statusLabelComponentID.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.statusLabelComponentID.Name = "statusLabelComponentID";
            // 
            // statusLabelSoftwareID
            // 
            this.statusLabelSoftwareID.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.statusLabelSoftwareID.Name = "statusLabelSoftwareID";
            // 
            // statusLabelCalVersion
            // 
            this.statusLabelCalVersion.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.statusLabelCalVersion.Name = "statusLabelCalVersion";
            // 
            // statusLabelEngineSize
            // 
            this.statusLabelEngineSize.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.statusLabelEngineSize.Name = "statusLabelEngineSize";
            // 
            // statusLabelFuelType
            // 
            this.statusLabelFuelType.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Left;
            this.statusLabelFuelType.Name = "statusLabelFuelType";
            // 
            // updateUITimer
            // 
            this.updateUITimer.Enabled = true;
            this.updateUITimer.Interval = 200;
            this.updateUITimer.Tick += new System.EventHandler(this.OnUpdateUITimerTick);
            // 
            // detectECMtimer
            // 
            this.detectECMtimer.Tick += new System.EventHandler(this.detectECMtimer_Tick);
            // 
            // saveRecordingDialog
            // 
            this.saveRecordingDialog.DefaultExt = "csv";
            this.saveRecordingDialog.Filter = "Comma Separated Values (*.csv)|*.csv|All Files (*.*)|*.*";
            this.saveRecordingDialog.Title = "Save Recorded Data";
            // 
            // loadExtensionDlg
            // 
            this.loadExtensionDlg.DefaultExt = "dll";
            this.loadExtensionDlg.Filter = "Dynamic Link Libraries (*.dll)|*.dll|All Files (*.*)|*.*";
            // 
            // tabImageList
            // 
            tabImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            tabImageList.ImageSize = new System.Drawing.Size(16, 16);
            tabImageList.Images.Add((System.Drawing.Image)(resources.GetObject("tabImageList.Diagnostics")));
            tabImageList.Images.Add((System.Drawing.Image)(resources.GetObject("tabImageList.About")));
            tabImageList.Images.Add((System.Drawing.Image)(resources.GetObject("tabImageList.Monitor")));
            tabImageList.Images.Add((System.Drawing.Image)(resources.GetObject("tabImageList.TSC1")));
            // 
            // mainTabControl
            // 
            this.mainTabControl.ImageList = tabImageList;
            // 
            // pictureBox4
            // 
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.TabStop = false;
            this.pictureBox4.Visible = false;
            // 
            // gaugeEngineSpeed
            // 
            this.gaugeEngineSpeed.LoadingBegin();
            this.gaugeEngineSpeed.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gaugeEngineSpeed.Hub.Size = 2;
            this.gaugeEngineSpeed.Location = new System.Drawing.Point(0, 0);
            this.gaugeEngineSpeed.Name = "gaugeEngineSpeed";
            pointerGaugeAngular1.Margin = 4;
            pointerGaugeAngular1.Size = 3;
            pointerGaugeAngular1.Style = Iocomp.Types.PointerStyleGaugeAngular.Arrow;
            pointerGaugeAngular2.Color = System.Drawing.Color.Red;
            pointerGaugeAngular2.Margin = 4;
            pointerGaugeAngular2.Size = 2;
            this.gaugeEngineSpeed.Pointers.Add(pointerGaugeAngular1);
            this.gaugeEngineSpeed.Pointers.Add(pointerGaugeAngular2);
            this.gaugeEngineSpeed.ScaleDisplay.TextFormatting.Precision = 0;
            this.gaugeEngineSpeed.ScaleRange.Span = 3000;
            this.gaugeEngineSpeed.Size = new System.Drawing.Size(177, 144);
            this.gaugeEngineSpeed.LoadingEnd();
            // 
            // displayEngineSpeed
            // 
            this.displayEngineSpeed.LoadingBegin();
            this.displayEngineSpeed.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.displayEngineSpeed.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayEngineSpeed.ForeColor = System.Drawing.Color.Black;
            this.displayEngineSpeed.Location = new System.Drawing.Point(44, 147);
            this.displayEngineSpeed.Name = "displayEngineSpeed";
            this.displayEngineSpeed.Size = new System.Drawing.Size(90, 20);
            this.displayEngineSpeed.TextFormatting.Precision = 0;
            this.displayEngineSpeed.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.FixedDecimalPoints;
            this.displayEngineSpeed.TextFormatting.UnitsText = " rpm";
            this.displayEngineSpeed.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayEngineSpeed.LoadingEnd();
            // 
            // gaugeEngineTorque
            // 
            this.gaugeEngineTorque.LoadingBegin();
            this.gaugeEngineTorque.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gaugeEngineTorque.Hub.Size = 2;
            this.gaugeEngineTorque.Location = new System.Drawing.Point(0, 0);
            this.gaugeEngineTorque.Name = "gaugeEngineTorque";
            pointerGaugeAngular3.Margin = 4;
            pointerGaugeAngular3.Size = 3;
            pointerGaugeAngular3.Style = Iocomp.Types.PointerStyleGaugeAngular.Arrow;
            pointerGaugeAngular4.Color = System.Drawing.Color.Red;
            pointerGaugeAngular4.Margin = 4;
            pointerGaugeAngular4.Size = 2;
            this.gaugeEngineTorque.Pointers.Add(pointerGaugeAngular3);
            this.gaugeEngineTorque.Pointers.Add(pointerGaugeAngular4);
            this.gaugeEngineTorque.ScaleDisplay.TextFormatting.Precision = 0;
            this.gaugeEngineTorque.ScaleRange.Min = -125;
            this.gaugeEngineTorque.ScaleRange.Span = 250;
            this.gaugeEngineTorque.Size = new System.Drawing.Size(177, 144);
            this.gaugeEngineTorque.LoadingEnd();
            // 
            // displayTorquePercent
            // 
            this.displayTorquePercent.LoadingBegin();
            this.displayTorquePercent.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.displayTorquePercent.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayTorquePercent.ForeColor = System.Drawing.Color.Black;
            this.displayTorquePercent.Location = new System.Drawing.Point(44, 147);
            this.displayTorquePercent.Name = "displayTorquePercent";
            this.displayTorquePercent.Size = new System.Drawing.Size(90, 20);
            this.displayTorquePercent.TextFormatting.Precision = 0;
            this.displayTorquePercent.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.FixedDecimalPoints;
            this.displayTorquePercent.TextFormatting.UnitsText = " %";
            this.displayTorquePercent.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayTorquePercent.LoadingEnd();
            // 
            // gaugeCoolantTemp
            // 
            this.gaugeCoolantTemp.LoadingBegin();
            this.gaugeCoolantTemp.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gaugeCoolantTemp.Hub.Size = 2;
            this.gaugeCoolantTemp.Location = new System.Drawing.Point(0, 0);
            this.gaugeCoolantTemp.Name = "gaugeCoolantTemp";
            pointerGaugeAngular5.Margin = 4;
            pointerGaugeAngular5.Size = 3;
            pointerGaugeAngular5.Style = Iocomp.Types.PointerStyleGaugeAngular.Arrow;
            this.gaugeCoolantTemp.Pointers.Add(pointerGaugeAngular5);
            this.gaugeCoolantTemp.ScaleDisplay.TextFormatting.Precision = 0;
            this.gaugeCoolantTemp.ScaleRange.Min = -40;
            this.gaugeCoolantTemp.ScaleRange.Span = 160;
            this.gaugeCoolantTemp.Size = new System.Drawing.Size(177, 144);
            this.gaugeCoolantTemp.LoadingEnd();
            // 
            // displayCoolantTemp
            // 
            this.displayCoolantTemp.LoadingBegin();
            this.displayCoolantTemp.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.displayCoolantTemp.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayCoolantTemp.ForeColor = System.Drawing.Color.Black;
            this.displayCoolantTemp.Location = new System.Drawing.Point(44, 147);
            this.displayCoolantTemp.Name = "displayCoolantTemp";
            this.displayCoolantTemp.Size = new System.Drawing.Size(90, 20);
            this.displayCoolantTemp.TextFormatting.Precision = 1;
            this.displayCoolantTemp.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.FixedDecimalPoints;
            this.displayCoolantTemp.TextFormatting.UnitsText = " °C";
            this.displayCoolantTemp.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayCoolantTemp.LoadingEnd();
            // 
            // gaugeAirTemp
            // 
            this.gaugeAirTemp.LoadingBegin();
            this.gaugeAirTemp.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gaugeAirTemp.Hub.Size = 2;
            this.gaugeAirTemp.Location = new System.Drawing.Point(0, 0);
            this.gaugeAirTemp.Name = "gaugeAirTemp";
            pointerGaugeAngular6.Margin = 4;
            pointerGaugeAngular6.Size = 3;
            pointerGaugeAngular6.Style = Iocomp.Types.PointerStyleGaugeAngular.Arrow;
            this.gaugeAirTemp.Pointers.Add(pointerGaugeAngular6);
            this.gaugeAirTemp.ScaleDisplay.TextFormatting.Precision = 0;
            this.gaugeAirTemp.ScaleRange.Min = -40;
            this.gaugeAirTemp.ScaleRange.Span = 160;
            this.gaugeAirTemp.Size = new System.Drawing.Size(177, 144);
            this.gaugeAirTemp.LoadingEnd();
            // 
            // displayAirTemp
            // 
            this.displayAirTemp.LoadingBegin();
            this.displayAirTemp.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.displayAirTemp.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayAirTemp.ForeColor = System.Drawing.Color.Black;
            this.displayAirTemp.Location = new System.Drawing.Point(44, 147);
            this.displayAirTemp.Name = "displayAirTemp";
            this.displayAirTemp.Size = new System.Drawing.Size(90, 20);
            this.displayAirTemp.TextFormatting.Precision = 1;
            this.displayAirTemp.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.FixedDecimalPoints;
            this.displayAirTemp.TextFormatting.UnitsText = " °C";
            this.displayAirTemp.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayAirTemp.LoadingEnd();
            // 
            // gaugeOilPressure
            // 
            this.gaugeOilPressure.LoadingBegin();
            this.gaugeOilPressure.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gaugeOilPressure.Hub.Size = 2;
            this.gaugeOilPressure.Location = new System.Drawing.Point(0, 0);
            this.gaugeOilPressure.Name = "gaugeOilPressure";
            pointerGaugeAngular7.Margin = 4;
            pointerGaugeAngular7.Size = 3;
            pointerGaugeAngular7.Style = Iocomp.Types.PointerStyleGaugeAngular.Arrow;
            this.gaugeOilPressure.Pointers.Add(pointerGaugeAngular7);
            this.gaugeOilPressure.ScaleDisplay.TextFormatting.Precision = 0;
            this.gaugeOilPressure.ScaleRange.Span = 500;
            this.gaugeOilPressure.Size = new System.Drawing.Size(177, 144);
            this.gaugeOilPressure.LoadingEnd();
            // 
            // displayOilPressure
            // 
            this.displayOilPressure.LoadingBegin();
            this.displayOilPressure.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.displayOilPressure.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayOilPressure.ForeColor = System.Drawing.Color.Black;
            this.displayOilPressure.Location = new System.Drawing.Point(44, 147);
            this.displayOilPressure.Name = "displayOilPressure";
            this.displayOilPressure.Size = new System.Drawing.Size(90, 20);
            this.displayOilPressure.TextFormatting.Precision = 0;
            this.displayOilPressure.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.FixedDecimalPoints;
            this.displayOilPressure.TextFormatting.UnitsText = " kPa";
            this.displayOilPressure.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayOilPressure.LoadingEnd();
            // 
            // gaugeManifoldPress
            // 
            this.gaugeManifoldPress.LoadingBegin();
            this.gaugeManifoldPress.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gaugeManifoldPress.Hub.Size = 2;
            this.gaugeManifoldPress.Location = new System.Drawing.Point(0, 0);
            this.gaugeManifoldPress.Name = "gaugeManifoldPress";
            pointerGaugeAngular8.Margin = 4;
            pointerGaugeAngular8.Size = 3;
            pointerGaugeAngular8.Style = Iocomp.Types.PointerStyleGaugeAngular.Arrow;
            this.gaugeManifoldPress.Pointers.Add(pointerGaugeAngular8);
            this.gaugeManifoldPress.ScaleDisplay.TextFormatting.Precision = 0;
            this.gaugeManifoldPress.ScaleRange.Span = 100;
            this.gaugeManifoldPress.Size = new System.Drawing.Size(177, 144);
            this.gaugeManifoldPress.LoadingEnd();
            // 
            // displayManifoldPres
            // 
            this.displayManifoldPres.LoadingBegin();
            this.displayManifoldPres.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.displayManifoldPres.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayManifoldPres.ForeColor = System.Drawing.Color.Black;
            this.displayManifoldPres.Location = new System.Drawing.Point(44, 147);
            this.displayManifoldPres.Name = "displayManifoldPres";
            this.displayManifoldPres.Size = new System.Drawing.Size(90, 20);
            this.displayManifoldPres.TextFormatting.Precision = 1;
            this.displayManifoldPres.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.FixedDecimalPoints;
            this.displayManifoldPres.TextFormatting.UnitsText = " kPaa";
            this.displayManifoldPres.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayManifoldPres.LoadingEnd();
            // 
            // gaugeO2Voltage1
            // 
            this.gaugeO2Voltage1.LoadingBegin();
            this.gaugeO2Voltage1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.gaugeO2Voltage1.Location = new System.Drawing.Point(28, 3);
            this.gaugeO2Voltage1.Name = "gaugeO2Voltage1";
            pointerGaugeLinear1.Color = System.Drawing.Color.SteelBlue;
            this.gaugeO2Voltage1.Pointers.Add(pointerGaugeLinear1);
            this.gaugeO2Voltage1.ScaleRange.Span = 1;
            this.gaugeO2Voltage1.Size = new System.Drawing.Size(40, 258);
            this.gaugeO2Voltage1.LoadingEnd();
            // 
            // gaugeO2Voltage2
            // 
            this.gaugeO2Voltage2.LoadingBegin();
            this.gaugeO2Voltage2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.gaugeO2Voltage2.Location = new System.Drawing.Point(125, 3);
            this.gaugeO2Voltage2.Name = "gaugeO2Voltage2";
            pointerGaugeLinear2.Color = System.Drawing.Color.SteelBlue;
            this.gaugeO2Voltage2.Pointers.Add(pointerGaugeLinear2);
            this.gaugeO2Voltage2.ScaleRange.Span = 1;
            this.gaugeO2Voltage2.Size = new System.Drawing.Size(40, 258);
            this.gaugeO2Voltage2.LoadingEnd();
            // 
            // displayO2Voltage1
            // 
            this.displayO2Voltage1.LoadingBegin();
            this.displayO2Voltage1.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.displayO2Voltage1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayO2Voltage1.ForeColor = System.Drawing.Color.Black;
            this.displayO2Voltage1.Location = new System.Drawing.Point(3, 268);
            this.displayO2Voltage1.Name = "displayO2Voltage1";
            this.displayO2Voltage1.Size = new System.Drawing.Size(90, 20);
            this.displayO2Voltage1.TextFormatting.Precision = 3;
            this.displayO2Voltage1.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.FixedDecimalPoints;
            this.displayO2Voltage1.TextFormatting.UnitsText = " V";
            this.displayO2Voltage1.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayO2Voltage1.LoadingEnd();
            // 
            // displayO2Voltage2
            // 
            this.displayO2Voltage2.LoadingBegin();
            this.displayO2Voltage2.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.displayO2Voltage2.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayO2Voltage2.ForeColor = System.Drawing.Color.Black;
            this.displayO2Voltage2.Location = new System.Drawing.Point(100, 268);
            this.displayO2Voltage2.Name = "displayO2Voltage2";
            this.displayO2Voltage2.Size = new System.Drawing.Size(90, 20);
            this.displayO2Voltage2.TextFormatting.Precision = 3;
            this.displayO2Voltage2.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.FixedDecimalPoints;
            this.displayO2Voltage2.TextFormatting.UnitsText = " V";
            this.displayO2Voltage2.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayO2Voltage2.LoadingEnd();
            // 
            // displayO2Voltage3
            // 
            this.displayO2Voltage3.LoadingBegin();
            this.displayO2Voltage3.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.displayO2Voltage3.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayO2Voltage3.ForeColor = System.Drawing.Color.Black;
            this.displayO2Voltage3.Location = new System.Drawing.Point(100, 295);
            this.displayO2Voltage3.Name = "displayO2Voltage3";
            this.displayO2Voltage3.Size = new System.Drawing.Size(90, 20);
            this.displayO2Voltage3.TextFormatting.Precision = 3;
            this.displayO2Voltage3.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.FixedDecimalPoints;
            this.displayO2Voltage3.TextFormatting.UnitsText = " V";
            this.displayO2Voltage3.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayO2Voltage3.LoadingEnd();
            // 
            // displayRO2ControlCorrection
            // 
            this.displayRO2ControlCorrection.LoadingBegin();
            this.displayRO2ControlCorrection.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.displayRO2ControlCorrection.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayRO2ControlCorrection.ForeColor = System.Drawing.Color.Black;
            this.displayRO2ControlCorrection.Location = new System.Drawing.Point(100, 322);
            this.displayRO2ControlCorrection.Name = "displayRO2ControlCorrection";
            this.displayRO2ControlCorrection.Size = new System.Drawing.Size(90, 20);
            this.displayRO2ControlCorrection.TextFormatting.Precision = 1;
            this.displayRO2ControlCorrection.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.FixedDecimalPoints;
            this.displayRO2ControlCorrection.TextFormatting.UnitsText = " %";
            this.displayRO2ControlCorrection.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayRO2ControlCorrection.LoadingEnd();
            // 
            // displayLambdaFeedback1
            // 
            this.displayLambdaFeedback1.LoadingBegin();
            this.displayLambdaFeedback1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayLambdaFeedback1.ForeColor = System.Drawing.Color.Black;
            this.displayLambdaFeedback1.Location = new System.Drawing.Point(88, 14);
            this.displayLambdaFeedback1.Name = "displayLambdaFeedback1";
            this.displayLambdaFeedback1.Size = new System.Drawing.Size(70, 20);
            this.displayLambdaFeedback1.TextFormatting.Precision = 1;
            this.displayLambdaFeedback1.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.FixedDecimalPoints;
            this.displayLambdaFeedback1.TextFormatting.UnitsText = " %";
            this.displayLambdaFeedback1.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayLambdaFeedback1.LoadingEnd();
            // 
            // displayBLM1
            // 
            this.displayBLM1.LoadingBegin();
            this.displayBLM1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayBLM1.ForeColor = System.Drawing.Color.Black;
            this.displayBLM1.Location = new System.Drawing.Point(88, 40);
            this.displayBLM1.Name = "displayBLM1";
            this.displayBLM1.Size = new System.Drawing.Size(70, 20);
            this.displayBLM1.TextFormatting.Precision = 1;
            this.displayBLM1.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.FixedDecimalPoints;
            this.displayBLM1.TextFormatting.UnitsText = " %";
            this.displayBLM1.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayBLM1.LoadingEnd();
            // 
            // displayFuelControlMode1
            // 
            this.displayFuelControlMode1.LoadingBegin();
            this.displayFuelControlMode1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayFuelControlMode1.ForeColor = System.Drawing.Color.Black;
            this.displayFuelControlMode1.Location = new System.Drawing.Point(88, 66);
            this.displayFuelControlMode1.Name = "displayFuelControlMode1";
            this.displayFuelControlMode1.Size = new System.Drawing.Size(70, 20);
            this.displayFuelControlMode1.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayFuelControlMode1.LoadingEnd();
            // 
            // displayInjTime1
            // 
            this.displayInjTime1.LoadingBegin();
            this.displayInjTime1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayInjTime1.ForeColor = System.Drawing.Color.Black;
            this.displayInjTime1.Location = new System.Drawing.Point(88, 92);
            this.displayInjTime1.Name = "displayInjTime1";
            this.displayInjTime1.Size = new System.Drawing.Size(70, 20);
            this.displayInjTime1.TextFormatting.Precision = 2;
            this.displayInjTime1.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.FixedDecimalPoints;
            this.displayInjTime1.TextFormatting.UnitsText = " ms";
            this.displayInjTime1.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayInjTime1.LoadingEnd();
            // 
            // displayLambdaFeedback2
            // 
            this.displayLambdaFeedback2.LoadingBegin();
            this.displayLambdaFeedback2.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayLambdaFeedback2.ForeColor = System.Drawing.Color.Black;
            this.displayLambdaFeedback2.Location = new System.Drawing.Point(88, 14);
            this.displayLambdaFeedback2.Name = "displayLambdaFeedback2";
            this.displayLambdaFeedback2.Size = new System.Drawing.Size(70, 20);
            this.displayLambdaFeedback2.TextFormatting.Precision = 1;
            this.displayLambdaFeedback2.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.FixedDecimalPoints;
            this.displayLambdaFeedback2.TextFormatting.UnitsText = " %";
            this.displayLambdaFeedback2.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayLambdaFeedback2.LoadingEnd();
            // 
            // displayBLM2
            // 
            this.displayBLM2.LoadingBegin();
            this.displayBLM2.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayBLM2.ForeColor = System.Drawing.Color.Black;
            this.displayBLM2.Location = new System.Drawing.Point(88, 40);
            this.displayBLM2.Name = "displayBLM2";
            this.displayBLM2.Size = new System.Drawing.Size(70, 20);
            this.displayBLM2.TextFormatting.Precision = 1;
            this.displayBLM2.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.FixedDecimalPoints;
            this.displayBLM2.TextFormatting.UnitsText = " %";
            this.displayBLM2.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayBLM2.LoadingEnd();
            // 
            // displayFuelControlMode2
            // 
            this.displayFuelControlMode2.LoadingBegin();
            this.displayFuelControlMode2.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayFuelControlMode2.ForeColor = System.Drawing.Color.Black;
            this.displayFuelControlMode2.Location = new System.Drawing.Point(88, 66);
            this.displayFuelControlMode2.Name = "displayFuelControlMode2";
            this.displayFuelControlMode2.Size = new System.Drawing.Size(70, 20);
            this.displayFuelControlMode2.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayFuelControlMode2.LoadingEnd();
            // 
            // displayInjTime2
            // 
            this.displayInjTime2.LoadingBegin();
            this.displayInjTime2.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayInjTime2.ForeColor = System.Drawing.Color.Black;
            this.displayInjTime2.Location = new System.Drawing.Point(88, 92);
            this.displayInjTime2.Name = "displayInjTime2";
            this.displayInjTime2.Size = new System.Drawing.Size(70, 20);
            this.displayInjTime2.TextFormatting.Precision = 2;
            this.displayInjTime2.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.FixedDecimalPoints;
            this.displayInjTime2.TextFormatting.UnitsText = " ms";
            this.displayInjTime2.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayInjTime2.LoadingEnd();
            // 
            // displayFuelFlow
            // 
            this.displayFuelFlow.LoadingBegin();
            this.displayFuelFlow.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayFuelFlow.ForeColor = System.Drawing.Color.Black;
            this.displayFuelFlow.Location = new System.Drawing.Point(99, 38);
            this.displayFuelFlow.Name = "displayFuelFlow";
            this.displayFuelFlow.Size = new System.Drawing.Size(69, 20);
            this.displayFuelFlow.TextFormatting.Precision = 1;
            this.displayFuelFlow.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.FixedDecimalPoints;
            this.displayFuelFlow.TextFormatting.UnitsText = " kg/h";
            this.displayFuelFlow.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayFuelFlow.LoadingEnd();
            // 
            // displayAirFlow
            // 
            this.displayAirFlow.LoadingBegin();
            this.displayAirFlow.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayAirFlow.ForeColor = System.Drawing.Color.Black;
            this.displayAirFlow.Location = new System.Drawing.Point(99, 61);
            this.displayAirFlow.Name = "displayAirFlow";
            this.displayAirFlow.Size = new System.Drawing.Size(69, 20);
            this.displayAirFlow.TextFormatting.Precision = 1;
            this.displayAirFlow.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.FixedDecimalPoints;
            this.displayAirFlow.TextFormatting.UnitsText = " kg/h";
            this.displayAirFlow.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayAirFlow.LoadingEnd();
            // 
            // displayEngineLoad
            // 
            this.displayEngineLoad.LoadingBegin();
            this.displayEngineLoad.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayEngineLoad.ForeColor = System.Drawing.Color.Black;
            this.displayEngineLoad.Location = new System.Drawing.Point(99, 81);
            this.displayEngineLoad.Name = "displayEngineLoad";
            this.displayEngineLoad.Size = new System.Drawing.Size(69, 20);
            this.displayEngineLoad.TextFormatting.Precision = 0;
            this.displayEngineLoad.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.FixedDecimalPoints;
            this.displayEngineLoad.TextFormatting.UnitsText = " %";
            this.displayEngineLoad.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayEngineLoad.LoadingEnd();
            // 
            // displayIgnitionTiming
            // 
            this.displayIgnitionTiming.LoadingBegin();
            this.displayIgnitionTiming.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayIgnitionTiming.ForeColor = System.Drawing.Color.Black;
            this.displayIgnitionTiming.Location = new System.Drawing.Point(99, 103);
            this.displayIgnitionTiming.Name = "displayIgnitionTiming";
            this.displayIgnitionTiming.Size = new System.Drawing.Size(69, 20);
            this.displayIgnitionTiming.TextFormatting.Precision = 1;
            this.displayIgnitionTiming.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.FixedDecimalPoints;
            this.displayIgnitionTiming.TextFormatting.UnitsText = " °";
            this.displayIgnitionTiming.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayIgnitionTiming.LoadingEnd();
            // 
            // displayOptimalTiming
            // 
            this.displayOptimalTiming.LoadingBegin();
            this.displayOptimalTiming.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayOptimalTiming.ForeColor = System.Drawing.Color.Black;
            this.displayOptimalTiming.Location = new System.Drawing.Point(99, 125);
            this.displayOptimalTiming.Name = "displayOptimalTiming";
            this.displayOptimalTiming.Size = new System.Drawing.Size(69, 20);
            this.displayOptimalTiming.TextFormatting.Precision = 1;
            this.displayOptimalTiming.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.FixedDecimalPoints;
            this.displayOptimalTiming.TextFormatting.UnitsText = " °";
            this.displayOptimalTiming.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayOptimalTiming.LoadingEnd();
            // 
            // displayBatteryVoltage
            // 
            this.displayBatteryVoltage.LoadingBegin();
            this.displayBatteryVoltage.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayBatteryVoltage.ForeColor = System.Drawing.Color.Black;
            this.displayBatteryVoltage.Location = new System.Drawing.Point(99, 145);
            this.displayBatteryVoltage.Name = "displayBatteryVoltage";
            this.displayBatteryVoltage.Size = new System.Drawing.Size(69, 20);
            this.displayBatteryVoltage.TextFormatting.Precision = 1;
            this.displayBatteryVoltage.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.FixedDecimalPoints;
            this.displayBatteryVoltage.TextFormatting.UnitsText = " V";
            this.displayBatteryVoltage.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayBatteryVoltage.LoadingEnd();
            // 
            // displayEngineTorqueMode
            // 
            this.displayEngineTorqueMode.LoadingBegin();
            this.displayEngineTorqueMode.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayEngineTorqueMode.ForeColor = System.Drawing.Color.Black;
            this.displayEngineTorqueMode.Location = new System.Drawing.Point(99, 168);
            this.displayEngineTorqueMode.Name = "displayEngineTorqueMode";
            this.displayEngineTorqueMode.Size = new System.Drawing.Size(69, 20);
            this.displayEngineTorqueMode.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayEngineTorqueMode.LoadingEnd();
            // 
            // displayEngineTorque
            // 
            this.displayEngineTorque.LoadingBegin();
            this.displayEngineTorque.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayEngineTorque.ForeColor = System.Drawing.Color.Black;
            this.displayEngineTorque.Location = new System.Drawing.Point(99, 190);
            this.displayEngineTorque.Name = "displayEngineTorque";
            this.displayEngineTorque.Size = new System.Drawing.Size(69, 20);
            this.displayEngineTorque.TextFormatting.Precision = 0;
            this.displayEngineTorque.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.FixedDecimalPoints;
            this.displayEngineTorque.TextFormatting.UnitsText = " Nm";
            this.displayEngineTorque.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayEngineTorque.LoadingEnd();
            // 
            // displayCurrentFuel
            // 
            this.displayCurrentFuel.LoadingBegin();
            this.displayCurrentFuel.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayCurrentFuel.ForeColor = System.Drawing.Color.Black;
            this.displayCurrentFuel.Location = new System.Drawing.Point(99, 213);
            this.displayCurrentFuel.Name = "displayCurrentFuel";
            this.displayCurrentFuel.Size = new System.Drawing.Size(69, 20);
            this.displayCurrentFuel.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayCurrentFuel.LoadingEnd();
            // 
            // displayFuelTemp
            // 
            this.displayFuelTemp.LoadingBegin();
            this.displayFuelTemp.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayFuelTemp.ForeColor = System.Drawing.Color.Black;
            this.displayFuelTemp.Location = new System.Drawing.Point(99, 235);
            this.displayFuelTemp.Name = "displayFuelTemp";
            this.displayFuelTemp.Size = new System.Drawing.Size(69, 20);
            this.displayFuelTemp.TextFormatting.Precision = 1;
            this.displayFuelTemp.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.FixedDecimalPoints;
            this.displayFuelTemp.TextFormatting.UnitsText = " °C";
            this.displayFuelTemp.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayFuelTemp.LoadingEnd();
            // 
            // ledMIL
            // 
            this.ledMIL.LoadingBegin();
            this.ledMIL.Indicator.ColorActive = System.Drawing.Color.Red;
            this.ledMIL.Indicator.ColorInactiveAuto = true;
            this.ledMIL.Indicator.Text = "MIL";
            this.ledMIL.Location = new System.Drawing.Point(10, 20);
            this.ledMIL.Name = "ledMIL";
            this.ledMIL.Size = new System.Drawing.Size(40, 40);
            this.ledMIL.LoadingEnd();
            // 
            // listCodes
            // 
            this.listCodes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listCodes.IntegralHeight = false;
            this.listCodes.Location = new System.Drawing.Point(10, 66);
            this.listCodes.Name = "listCodes";
            this.listCodes.Size = new System.Drawing.Size(218, 155);
            this.listCodes.TabIndex = 1;
            // 
            // btnClearCodes
            // 
            this.btnClearCodes.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnClearCodes.Location = new System.Drawing.Point(10, 229);
            this.btnClearCodes.Name = "btnClearCodes";
            this.btnClearCodes.Size = new System.Drawing.Size(100, 25);
            this.btnClearCodes.TabIndex = 2;
            this.btnClearCodes.Text = "Clear Codes";
            this.btnClearCodes.UseVisualStyleBackColor = true;
            this.btnClearCodes.Click += new System.EventHandler(this.OnClickClearCodes);
            // 
            // btnCodeDetails
            // 
            this.btnCodeDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCodeDetails.Location = new System.Drawing.Point(128, 229);
            this.btnCodeDetails.Name = "btnCodeDetails";
            this.btnCodeDetails.Size = new System.Drawing.Size(100, 25);
            this.btnCodeDetails.TabIndex = 3;
            this.btnCodeDetails.Text = "Details...";
            this.btnCodeDetails.UseVisualStyleBackColor = true;
            this.btnCodeDetails.Click += new System.EventHandler(this.OnClickCodeDetails);
            // 
            // gaugePedalPosition
            // 
            this.gaugePedalPosition.LoadingBegin();
            this.gaugePedalPosition.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.gaugePedalPosition.Location = new System.Drawing.Point(170, 16);
            this.gaugePedalPosition.Name = "gaugePedalPosition";
            pointerGaugeLinear3.Color = System.Drawing.Color.SteelBlue;
            this.gaugePedalPosition.Pointers.Add(pointerGaugeLinear3);
            this.gaugePedalPosition.ScaleRange.Span = 100;
            this.gaugePedalPosition.Size = new System.Drawing.Size(130, 20);
            this.gaugePedalPosition.LoadingEnd();
            // 
            // displayPedalPosition
            // 
            this.displayPedalPosition.LoadingBegin();
            this.displayPedalPosition.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayPedalPosition.ForeColor = System.Drawing.Color.Black;
            this.displayPedalPosition.Location = new System.Drawing.Point(90, 16);
            this.displayPedalPosition.Name = "displayPedalPosition";
            this.displayPedalPosition.Size = new System.Drawing.Size(70, 20);
            this.displayPedalPosition.TextFormatting.Precision = 1;
            this.displayPedalPosition.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.FixedDecimalPoints;
            this.displayPedalPosition.TextFormatting.UnitsText = " %";
            this.displayPedalPosition.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayPedalPosition.LoadingEnd();
            // 
            // displayPedalSensor1
            // 
            this.displayPedalSensor1.LoadingBegin();
            this.displayPedalSensor1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayPedalSensor1.ForeColor = System.Drawing.Color.Black;
            this.displayPedalSensor1.Location = new System.Drawing.Point(100, 81);
            this.displayPedalSensor1.Name = "displayPedalSensor1";
            this.displayPedalSensor1.Size = new System.Drawing.Size(80, 20);
            this.displayPedalSensor1.TextFormatting.Precision = 2;
            this.displayPedalSensor1.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.FixedDecimalPoints;
            this.displayPedalSensor1.TextFormatting.UnitsText = " V";
            this.displayPedalSensor1.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayPedalSensor1.LoadingEnd();
            // 
            // displayPedalSensor2
            // 
            this.displayPedalSensor2.LoadingBegin();
            this.displayPedalSensor2.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayPedalSensor2.ForeColor = System.Drawing.Color.Black;
            this.displayPedalSensor2.Location = new System.Drawing.Point(190, 81);
            this.displayPedalSensor2.Name = "displayPedalSensor2";
            this.displayPedalSensor2.Size = new System.Drawing.Size(80, 20);
            this.displayPedalSensor2.TextFormatting.Precision = 2;
            this.displayPedalSensor2.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.FixedDecimalPoints;
            this.displayPedalSensor2.TextFormatting.UnitsText = " V";
            this.displayPedalSensor2.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayPedalSensor2.LoadingEnd();
            // 
            // gaugeThrottlePosition
            // 
            this.gaugeThrottlePosition.LoadingBegin();
            this.gaugeThrottlePosition.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.gaugeThrottlePosition.Location = new System.Drawing.Point(170, 16);
            this.gaugeThrottlePosition.Name = "gaugeThrottlePosition";
            pointerGaugeLinear4.Color = System.Drawing.Color.SteelBlue;
            this.gaugeThrottlePosition.Pointers.Add(pointerGaugeLinear4);
            this.gaugeThrottlePosition.ScaleRange.Span = 100;
            this.gaugeThrottlePosition.Size = new System.Drawing.Size(130, 20);
            this.gaugeThrottlePosition.LoadingEnd();
            // 
            // displayThrottlePosition
            // 
            this.displayThrottlePosition.LoadingBegin();
            this.displayThrottlePosition.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayThrottlePosition.ForeColor = System.Drawing.Color.Black;
            this.displayThrottlePosition.Location = new System.Drawing.Point(90, 16);
            this.displayThrottlePosition.Name = "displayThrottlePosition";
            this.displayThrottlePosition.Size = new System.Drawing.Size(70, 20);
            this.displayThrottlePosition.TextFormatting.Precision = 1;
            this.displayThrottlePosition.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.FixedDecimalPoints;
            this.displayThrottlePosition.TextFormatting.UnitsText = " %";
            this.displayThrottlePosition.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayThrottlePosition.LoadingEnd();
            // 
            // displayThrottleSensor1
            // 
            this.displayThrottleSensor1.LoadingBegin();
            this.displayThrottleSensor1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayThrottleSensor1.ForeColor = System.Drawing.Color.Black;
            this.displayThrottleSensor1.Location = new System.Drawing.Point(100, 81);
            this.displayThrottleSensor1.Name = "displayThrottleSensor1";
            this.displayThrottleSensor1.Size = new System.Drawing.Size(80, 20);
            this.displayThrottleSensor1.TextFormatting.Precision = 2;
            this.displayThrottleSensor1.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.FixedDecimalPoints;
            this.displayThrottleSensor1.TextFormatting.UnitsText = " V";
            this.displayThrottleSensor1.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayThrottleSensor1.LoadingEnd();
            // 
            // displayThrottleSensor2
            // 
            this.displayThrottleSensor2.LoadingBegin();
            this.displayThrottleSensor2.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayThrottleSensor2.ForeColor = System.Drawing.Color.Black;
            this.displayThrottleSensor2.Location = new System.Drawing.Point(190, 81);
            this.displayThrottleSensor2.Name = "displayThrottleSensor2";
            this.displayThrottleSensor2.Size = new System.Drawing.Size(80, 20);
            this.displayThrottleSensor2.TextFormatting.Precision = 2;
            this.displayThrottleSensor2.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.FixedDecimalPoints;
            this.displayThrottleSensor2.TextFormatting.UnitsText = " V";
            this.displayThrottleSensor2.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayThrottleSensor2.LoadingEnd();
            this.InitializeComponentPart3();
        }

        #endregion
    }
}
