/*
 * Builds the four-tab main window and wires its connection, CAN-error, TSC1-send and form
 * lifecycle events.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using Iocomp.Classes;
using System.ComponentModel;
using System.Threading;
using SelleZo.J1939;
using PIDMonitor.Extensibility;
using SelleZo.Utils;
using PIDMonitor.Properties;
using Iocomp.Instrumentation;
using Iocomp;
using SelleZo.CAN;
using SelleZo.AFS.FlashLoader;

namespace PIDMonitor.Forms
{
    #region Class MainForm

    public partial class MainForm : Form, IServiceProvider, ITSC1SenderService
    {
        /// <summary>
        /// Resumes each container's layout only at the end, so layout runs after every size and
        /// position is set.
        /// </summary>
        private void InitializeComponentPart3()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.mainTabControl.Location = new System.Drawing.Point(0, 49);
            this.mainTabControl.Name = "mainTabControl";
            this.mainTabControl.SelectedIndex = 0;
            this.mainTabControl.Size = new System.Drawing.Size(1012, 611);
            this.mainTabControl.TabIndex = 3;
            this.mainTabControl.TabPages.Add(this.pageMonitor);
            this.mainTabControl.TabPages.Add(this.pageDiagnostics);
            this.mainTabControl.TabPages.Add(this.pageTSC1Sender);
            this.mainTabControl.TabPages.Add(this.pageAbout);
            // 
            // pageMonitor
            // 
            this.pageMonitor.BackColor = System.Drawing.Color.White;
            this.pageMonitor.Controls.Add(this.tableMonitorMain);
            this.pageMonitor.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.pageMonitor.ImageIndex = 2;
            this.pageMonitor.Location = new System.Drawing.Point(0, 0);
            this.pageMonitor.Name = "pageMonitor";
            this.pageMonitor.Size = new System.Drawing.Size(1012, 586);
            this.pageMonitor.TabIndex = 0;
            this.pageMonitor.Title = "Monitor";
            // 
            // tableMonitorMain
            // 
            this.tableMonitorMain.ColumnCount = 4;
            this.tableMonitorMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 23.51253F));
            this.tableMonitorMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 23.51253F));
            this.tableMonitorMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 207F));
            this.tableMonitorMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 52.97495F));
            this.tableMonitorMain.Controls.Add(this.groupAirTemp, 0, 2);
            this.tableMonitorMain.Controls.Add(this.groupEngineSpeed, 0, 0);
            this.tableMonitorMain.Controls.Add(this.groupTorque, 1, 0);
            this.tableMonitorMain.Controls.Add(this.groupCoolantTemp, 0, 1);
            this.tableMonitorMain.Controls.Add(this.groupManifoldPress, 1, 2);
            this.tableMonitorMain.Controls.Add(this.groupOilPress, 1, 1);
            this.tableMonitorMain.Controls.Add(this.groupOxySensors, 2, 0);
            this.tableMonitorMain.Controls.Add(this.tableFuelControlAndDiag, 3, 0);
            this.tableMonitorMain.Controls.Add(this.tablePedalAndThrottle, 2, 2);
            this.tableMonitorMain.Controls.Add(this.pictureBox2, 3, 3);
            this.tableMonitorMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableMonitorMain.Location = new System.Drawing.Point(0, 0);
            this.tableMonitorMain.Name = "tableMonitorMain";
            this.tableMonitorMain.RowCount = 4;
            this.tableMonitorMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33256F));
            this.tableMonitorMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33611F));
            this.tableMonitorMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 19.8286F));
            this.tableMonitorMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 13.50273F));
            this.tableMonitorMain.Size = new System.Drawing.Size(1012, 586);
            this.tableMonitorMain.TabIndex = 0;
            // 
            // groupAirTemp
            // 
            this.groupAirTemp.Controls.Add(this.panelAirTemp);
            this.groupAirTemp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupAirTemp.Location = new System.Drawing.Point(3, 393);
            this.groupAirTemp.Name = "groupAirTemp";
            this.tableMonitorMain.SetRowSpan(this.groupAirTemp, 2);
            this.groupAirTemp.Size = new System.Drawing.Size(183, 190);
            this.groupAirTemp.TabIndex = 4;
            this.groupAirTemp.TabStop = false;
            this.groupAirTemp.Text = "Air Temperature";
            // 
            // panelAirTemp
            // 
            this.panelAirTemp.Controls.Add(this.displayAirTemp);
            this.panelAirTemp.Controls.Add(this.gaugeAirTemp);
            this.panelAirTemp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelAirTemp.Location = new System.Drawing.Point(3, 16);
            this.panelAirTemp.Name = "panelAirTemp";
            this.panelAirTemp.Size = new System.Drawing.Size(177, 171);
            this.panelAirTemp.TabIndex = 0;
            // 
            // groupEngineSpeed
            // 
            this.groupEngineSpeed.Controls.Add(this.panelEngineSpeed);
            this.groupEngineSpeed.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupEngineSpeed.Location = new System.Drawing.Point(3, 3);
            this.groupEngineSpeed.Name = "groupEngineSpeed";
            this.groupEngineSpeed.Size = new System.Drawing.Size(183, 189);
            this.groupEngineSpeed.TabIndex = 0;
            this.groupEngineSpeed.TabStop = false;
            this.groupEngineSpeed.Text = "Engine Speed";
            // 
            // panelEngineSpeed
            // 
            this.panelEngineSpeed.Controls.Add(this.displayEngineSpeed);
            this.panelEngineSpeed.Controls.Add(this.gaugeEngineSpeed);
            this.panelEngineSpeed.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEngineSpeed.Location = new System.Drawing.Point(3, 16);
            this.panelEngineSpeed.Name = "panelEngineSpeed";
            this.panelEngineSpeed.Size = new System.Drawing.Size(177, 170);
            this.panelEngineSpeed.TabIndex = 0;
            // 
            // groupTorque
            // 
            this.groupTorque.Controls.Add(this.panelTorque);
            this.groupTorque.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupTorque.Location = new System.Drawing.Point(192, 3);
            this.groupTorque.Name = "groupTorque";
            this.groupTorque.Size = new System.Drawing.Size(183, 189);
            this.groupTorque.TabIndex = 1;
            this.groupTorque.TabStop = false;
            this.groupTorque.Text = "Torque";
            // 
            // panelTorque
            // 
            this.panelTorque.Controls.Add(this.displayTorquePercent);
            this.panelTorque.Controls.Add(this.gaugeEngineTorque);
            this.panelTorque.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelTorque.Location = new System.Drawing.Point(3, 16);
            this.panelTorque.Name = "panelTorque";
            this.panelTorque.Size = new System.Drawing.Size(177, 170);
            this.panelTorque.TabIndex = 0;
            // 
            // groupCoolantTemp
            // 
            this.groupCoolantTemp.Controls.Add(this.panelCoolantTemp);
            this.groupCoolantTemp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupCoolantTemp.Location = new System.Drawing.Point(3, 198);
            this.groupCoolantTemp.Name = "groupCoolantTemp";
            this.groupCoolantTemp.Size = new System.Drawing.Size(183, 189);
            this.groupCoolantTemp.TabIndex = 2;
            this.groupCoolantTemp.TabStop = false;
            this.groupCoolantTemp.Text = "Coolant Temperature";
            // 
            // panelCoolantTemp
            // 
            this.panelCoolantTemp.Controls.Add(this.displayCoolantTemp);
            this.panelCoolantTemp.Controls.Add(this.gaugeCoolantTemp);
            this.panelCoolantTemp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelCoolantTemp.Location = new System.Drawing.Point(3, 16);
            this.panelCoolantTemp.Name = "panelCoolantTemp";
            this.panelCoolantTemp.Size = new System.Drawing.Size(177, 170);
            this.panelCoolantTemp.TabIndex = 0;
            // 
            // groupManifoldPress
            // 
            this.groupManifoldPress.Controls.Add(this.panelManifoldPress);
            this.groupManifoldPress.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupManifoldPress.Location = new System.Drawing.Point(192, 393);
            this.groupManifoldPress.Name = "groupManifoldPress";
            this.tableMonitorMain.SetRowSpan(this.groupManifoldPress, 2);
            this.groupManifoldPress.Size = new System.Drawing.Size(183, 190);
            this.groupManifoldPress.TabIndex = 5;
            this.groupManifoldPress.TabStop = false;
            this.groupManifoldPress.Text = "Manifold Pressure";
            // 
            // panelManifoldPress
            // 
            this.panelManifoldPress.Controls.Add(this.displayManifoldPres);
            this.panelManifoldPress.Controls.Add(this.gaugeManifoldPress);
            this.panelManifoldPress.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelManifoldPress.Location = new System.Drawing.Point(3, 16);
            this.panelManifoldPress.Name = "panelManifoldPress";
            this.panelManifoldPress.Size = new System.Drawing.Size(177, 171);
            this.panelManifoldPress.TabIndex = 0;
            // 
            // groupOilPress
            // 
            this.groupOilPress.Controls.Add(this.panelOilPress);
            this.groupOilPress.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupOilPress.Location = new System.Drawing.Point(192, 198);
            this.groupOilPress.Name = "groupOilPress";
            this.groupOilPress.Size = new System.Drawing.Size(183, 189);
            this.groupOilPress.TabIndex = 3;
            this.groupOilPress.TabStop = false;
            this.groupOilPress.Text = "Oil Pressure";
            // 
            // panelOilPress
            // 
            this.panelOilPress.Controls.Add(this.displayOilPressure);
            this.panelOilPress.Controls.Add(this.gaugeOilPressure);
            this.panelOilPress.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelOilPress.Location = new System.Drawing.Point(3, 16);
            this.panelOilPress.Name = "panelOilPress";
            this.panelOilPress.Size = new System.Drawing.Size(177, 170);
            this.panelOilPress.TabIndex = 0;
            // 
            // groupOxySensors
            // 
            this.groupOxySensors.Controls.Add(this.tableOxySensors);
            this.groupOxySensors.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupOxySensors.Location = new System.Drawing.Point(381, 3);
            this.groupOxySensors.Name = "groupOxySensors";
            this.tableMonitorMain.SetRowSpan(this.groupOxySensors, 2);
            this.groupOxySensors.Size = new System.Drawing.Size(201, 384);
            this.groupOxySensors.TabIndex = 6;
            this.groupOxySensors.TabStop = false;
            this.groupOxySensors.Text = "Oxygen Sensor(s)";
            // 
            // tableOxySensors
            // 
            this.tableOxySensors.ColumnCount = 2;
            this.tableOxySensors.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableOxySensors.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableOxySensors.Controls.Add(this.displayO2Voltage1, 0, 1);
            this.tableOxySensors.Controls.Add(this.gaugeO2Voltage1, 0, 0);
            this.tableOxySensors.Controls.Add(this.displayRO2ControlCorrection, 1, 3);
            this.tableOxySensors.Controls.Add(this.labelRearO2SensorVoltage, 0, 2);
            this.tableOxySensors.Controls.Add(this.displayO2Voltage3, 1, 2);
            this.tableOxySensors.Controls.Add(this.displayO2Voltage2, 1, 1);
            this.tableOxySensors.Controls.Add(this.gaugeO2Voltage2, 1, 0);
            this.tableOxySensors.Controls.Add(this.labelRO2ControlCorrection, 0, 3);
            this.tableOxySensors.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableOxySensors.Location = new System.Drawing.Point(3, 16);
            this.tableOxySensors.Margin = new System.Windows.Forms.Padding(0);
            this.tableOxySensors.Name = "tableOxySensors";
            this.tableOxySensors.RowCount = 4;
            this.tableOxySensors.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableOxySensors.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableOxySensors.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableOxySensors.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 27F));
            this.tableOxySensors.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableOxySensors.Size = new System.Drawing.Size(195, 365);
            this.tableOxySensors.TabIndex = 0;
            // 
            // labelRearO2SensorVoltage
            // 
            this.labelRearO2SensorVoltage.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.labelRearO2SensorVoltage.AutoSize = true;
            this.labelRearO2SensorVoltage.Location = new System.Drawing.Point(18, 318);
            this.labelRearO2SensorVoltage.Name = "labelRearO2SensorVoltage";
            this.labelRearO2SensorVoltage.Size = new System.Drawing.Size(60, 12);
            this.labelRearO2SensorVoltage.TabIndex = 20;
            this.labelRearO2SensorVoltage.Text = "RO2 Voltage";
            this.labelRearO2SensorVoltage.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelRO2ControlCorrection
            // 
            this.labelRO2ControlCorrection.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.labelRO2ControlCorrection.AutoSize = true;
            this.labelRO2ControlCorrection.Location = new System.Drawing.Point(12, 345);
            this.labelRO2ControlCorrection.Name = "labelRO2ControlCorrection";
            this.labelRO2ControlCorrection.Size = new System.Drawing.Size(73, 12);
            this.labelRO2ControlCorrection.TabIndex = 26;
            this.labelRO2ControlCorrection.Text = "RO2 correction";
            this.labelRO2ControlCorrection.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tableFuelControlAndDiag
            // 
            this.tableFuelControlAndDiag.ColumnCount = 2;
            this.tableFuelControlAndDiag.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 183F));
            this.tableFuelControlAndDiag.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableFuelControlAndDiag.Controls.Add(this.groupFuelControl2, 1, 0);
            this.tableFuelControlAndDiag.Controls.Add(this.groupFuelControl1, 0, 0);
            this.tableFuelControlAndDiag.Controls.Add(this.groupDiagnostics, 1, 1);
            this.tableFuelControlAndDiag.Controls.Add(this.groupFuelAndSpark, 0, 1);
            this.tableFuelControlAndDiag.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableFuelControlAndDiag.Location = new System.Drawing.Point(585, 0);
            this.tableFuelControlAndDiag.Margin = new System.Windows.Forms.Padding(0);
            this.tableFuelControlAndDiag.Name = "tableFuelControlAndDiag";
            this.tableFuelControlAndDiag.RowCount = 2;
            this.tableMonitorMain.SetRowSpan(this.tableFuelControlAndDiag, 2);
            this.tableFuelControlAndDiag.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 122F));
            this.tableFuelControlAndDiag.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableFuelControlAndDiag.Size = new System.Drawing.Size(427, 390);
            this.tableFuelControlAndDiag.TabIndex = 8;
            // 
            // groupFuelControl2
            // 
            this.groupFuelControl2.Controls.Add(this.displayBLM2);
            this.groupFuelControl2.Controls.Add(this.labelBLM2);
            this.groupFuelControl2.Controls.Add(this.labelInjectionTime2);
            this.groupFuelControl2.Controls.Add(this.displayFuelControlMode2);
            this.groupFuelControl2.Controls.Add(this.labelControlMode2);
            this.groupFuelControl2.Controls.Add(this.labelFeedback2);
            this.groupFuelControl2.Controls.Add(this.displayLambdaFeedback2);
            this.groupFuelControl2.Controls.Add(this.displayInjTime2);
            this.groupFuelControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupFuelControl2.Location = new System.Drawing.Point(186, 3);
            this.groupFuelControl2.Name = "groupFuelControl2";
            this.groupFuelControl2.Size = new System.Drawing.Size(238, 116);
            this.groupFuelControl2.TabIndex = 1;
            this.groupFuelControl2.TabStop = false;
            this.groupFuelControl2.Text = "Bank 2 Fuel Control";
            // 
            // labelBLM2
            // 
            this.labelBLM2.Location = new System.Drawing.Point(5, 40);
            this.labelBLM2.Name = "labelBLM2";
            this.labelBLM2.Size = new System.Drawing.Size(77, 20);
            this.labelBLM2.TabIndex = 9;
            this.labelBLM2.Text = "BLM";
            this.labelBLM2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelInjectionTime2
            // 
            this.labelInjectionTime2.Location = new System.Drawing.Point(7, 92);
            this.labelInjectionTime2.Name = "labelInjectionTime2";
            this.labelInjectionTime2.Size = new System.Drawing.Size(78, 20);
            this.labelInjectionTime2.TabIndex = 2;
            this.labelInjectionTime2.Text = "Injection Time";
            this.labelInjectionTime2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelControlMode2
            // 
            this.labelControlMode2.Location = new System.Drawing.Point(7, 66);
            this.labelControlMode2.Name = "labelControlMode2";
            this.labelControlMode2.Size = new System.Drawing.Size(78, 20);
            this.labelControlMode2.TabIndex = 1;
            this.labelControlMode2.Text = "Control Mode";
            this.labelControlMode2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelFeedback2
            // 
            this.labelFeedback2.Location = new System.Drawing.Point(7, 14);
            this.labelFeedback2.Name = "labelFeedback2";
            this.labelFeedback2.Size = new System.Drawing.Size(78, 20);
            this.labelFeedback2.TabIndex = 0;
            this.labelFeedback2.Text = "Feedback";
            this.labelFeedback2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // groupFuelControl1
            // 
            this.groupFuelControl1.Controls.Add(this.labelBLM1);
            this.groupFuelControl1.Controls.Add(this.displayBLM1);
            this.groupFuelControl1.Controls.Add(this.labelInjectionTime1);
            this.groupFuelControl1.Controls.Add(this.labelControlMode1);
            this.groupFuelControl1.Controls.Add(this.labelFeedback1);
            this.groupFuelControl1.Controls.Add(this.displayFuelControlMode1);
            this.groupFuelControl1.Controls.Add(this.displayInjTime1);
            this.groupFuelControl1.Controls.Add(this.displayLambdaFeedback1);
            this.groupFuelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupFuelControl1.Location = new System.Drawing.Point(3, 3);
            this.groupFuelControl1.Name = "groupFuelControl1";
            this.groupFuelControl1.Size = new System.Drawing.Size(177, 116);
            this.groupFuelControl1.TabIndex = 0;
            this.groupFuelControl1.TabStop = false;
            this.groupFuelControl1.Text = "Bank 1 Fuel Control";
            // 
            // labelBLM1
            // 
            this.labelBLM1.Location = new System.Drawing.Point(7, 40);
            this.labelBLM1.Name = "labelBLM1";
            this.labelBLM1.Size = new System.Drawing.Size(77, 20);
            this.labelBLM1.TabIndex = 8;
            this.labelBLM1.Text = "BLM";
            this.labelBLM1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelInjectionTime1
            // 
            this.labelInjectionTime1.Location = new System.Drawing.Point(8, 92);
            this.labelInjectionTime1.Name = "labelInjectionTime1";
            this.labelInjectionTime1.Size = new System.Drawing.Size(77, 20);
            this.labelInjectionTime1.TabIndex = 2;
            this.labelInjectionTime1.Text = "Injection Time";
            this.labelInjectionTime1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelControlMode1
            // 
            this.labelControlMode1.Location = new System.Drawing.Point(8, 66);
            this.labelControlMode1.Name = "labelControlMode1";
            this.labelControlMode1.Size = new System.Drawing.Size(78, 20);
            this.labelControlMode1.TabIndex = 1;
            this.labelControlMode1.Text = "Control Mode";
            this.labelControlMode1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelFeedback1
            // 
            this.labelFeedback1.Location = new System.Drawing.Point(7, 14);
            this.labelFeedback1.Name = "labelFeedback1";
            this.labelFeedback1.Size = new System.Drawing.Size(77, 20);
            this.labelFeedback1.TabIndex = 0;
            this.labelFeedback1.Text = "Feedback";
            this.labelFeedback1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // groupDiagnostics
            // 
            this.groupDiagnostics.Controls.Add(this.btnCodeDetails);
            this.groupDiagnostics.Controls.Add(this.btnClearCodes);
            this.groupDiagnostics.Controls.Add(this.listCodes);
            this.groupDiagnostics.Controls.Add(this.ledMIL);
            this.groupDiagnostics.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupDiagnostics.Location = new System.Drawing.Point(186, 125);
            this.groupDiagnostics.Name = "groupDiagnostics";
            this.groupDiagnostics.Size = new System.Drawing.Size(238, 262);
            this.groupDiagnostics.TabIndex = 3;
            this.groupDiagnostics.TabStop = false;
            this.groupDiagnostics.Text = "Diagnostics";
            // 
            // groupFuelAndSpark
            // 
            this.groupFuelAndSpark.Controls.Add(this.label17);
            this.groupFuelAndSpark.Controls.Add(this.displayFuelTemp);
            this.groupFuelAndSpark.Controls.Add(this.displayCurrentFuel);
            this.groupFuelAndSpark.Controls.Add(this.labelCurrentFuel);
            this.groupFuelAndSpark.Controls.Add(this.labelEngineTorque);
            this.groupFuelAndSpark.Controls.Add(this.labelBatteryVoltage);
            this.groupFuelAndSpark.Controls.Add(this.labelEngineLoad);
            this.groupFuelAndSpark.Controls.Add(this.displayEngineTorqueMode);
            this.groupFuelAndSpark.Controls.Add(this.displayFuelPressure);
            this.groupFuelAndSpark.Controls.Add(this.displayFuelFlow);
            this.groupFuelAndSpark.Controls.Add(this.labelEngineMode);
            this.groupFuelAndSpark.Controls.Add(this.labelOptimalTiming);
            this.groupFuelAndSpark.Controls.Add(this.labelAirFlow);
            this.groupFuelAndSpark.Controls.Add(this.labelIgnitionTiming);
            this.groupFuelAndSpark.Controls.Add(this.labelFuelPressure);
            this.groupFuelAndSpark.Controls.Add(this.displayEngineTorque);
            this.groupFuelAndSpark.Controls.Add(this.labelFuelFlow);
            this.groupFuelAndSpark.Controls.Add(this.displayBatteryVoltage);
            this.groupFuelAndSpark.Controls.Add(this.displayAirFlow);
            this.groupFuelAndSpark.Controls.Add(this.displayEngineLoad);
            this.groupFuelAndSpark.Controls.Add(this.displayOptimalTiming);
            this.groupFuelAndSpark.Controls.Add(this.displayIgnitionTiming);
            this.groupFuelAndSpark.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupFuelAndSpark.Location = new System.Drawing.Point(3, 125);
            this.groupFuelAndSpark.Name = "groupFuelAndSpark";
            this.groupFuelAndSpark.Size = new System.Drawing.Size(177, 262);
            this.groupFuelAndSpark.TabIndex = 2;
            this.groupFuelAndSpark.TabStop = false;
            this.groupFuelAndSpark.Text = "Fuel && Spark";
            // 
            // label17
            // 
            this.label17.Location = new System.Drawing.Point(10, 235);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(76, 20);
            this.label17.TabIndex = 29;
            this.label17.Text = "Fuel Temp.";
            this.label17.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelCurrentFuel
            // 
            this.labelCurrentFuel.Location = new System.Drawing.Point(8, 213);
            this.labelCurrentFuel.Name = "labelCurrentFuel";
            this.labelCurrentFuel.Size = new System.Drawing.Size(76, 20);
            this.labelCurrentFuel.TabIndex = 17;
            this.labelCurrentFuel.Text = "Current Fuel";
            this.labelCurrentFuel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelEngineTorque
            // 
            this.labelEngineTorque.Location = new System.Drawing.Point(10, 190);
            this.labelEngineTorque.Name = "labelEngineTorque";
            this.labelEngineTorque.Size = new System.Drawing.Size(76, 20);
            this.labelEngineTorque.TabIndex = 7;
            this.labelEngineTorque.Text = "Engine Torque";
            this.labelEngineTorque.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelBatteryVoltage
            // 
            this.labelBatteryVoltage.Location = new System.Drawing.Point(10, 145);
            this.labelBatteryVoltage.Name = "labelBatteryVoltage";
            this.labelBatteryVoltage.Size = new System.Drawing.Size(76, 20);
            this.labelBatteryVoltage.TabIndex = 5;
            this.labelBatteryVoltage.Text = "Battery Voltage";
            this.labelBatteryVoltage.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelEngineLoad
            // 
            this.labelEngineLoad.Location = new System.Drawing.Point(10, 81);
            this.labelEngineLoad.Name = "labelEngineLoad";
            this.labelEngineLoad.Size = new System.Drawing.Size(78, 20);
            this.labelEngineLoad.TabIndex = 2;
            this.labelEngineLoad.Text = "Engine Load";
            this.labelEngineLoad.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // displayFuelPressure
            // 
            this.displayFuelPressure.LoadingBegin();
            this.displayFuelPressure.BackColor = System.Drawing.Color.WhiteSmoke;
            this.displayFuelPressure.ForeColor = System.Drawing.Color.Black;
            this.displayFuelPressure.Location = new System.Drawing.Point(99, 15);
            this.displayFuelPressure.Name = "displayFuelPressure";
            this.displayFuelPressure.Size = new System.Drawing.Size(69, 20);
            this.displayFuelPressure.TextFormatting.Precision = 1;
            this.displayFuelPressure.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.FixedDecimalPoints;
            this.displayFuelPressure.TextFormatting.UnitsText = " kPaa";
            this.displayFuelPressure.TextLayout.AlignmentHorizontal.Style = System.Drawing.StringAlignment.Far;
            this.displayFuelPressure.LoadingEnd();
            // 
            // labelEngineMode
            // 
            this.labelEngineMode.Location = new System.Drawing.Point(11, 168);
            this.labelEngineMode.Name = "labelEngineMode";
            this.labelEngineMode.Size = new System.Drawing.Size(77, 20);
            this.labelEngineMode.TabIndex = 6;
            this.labelEngineMode.Text = "Engine Mode";
            this.labelEngineMode.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelOptimalTiming
            // 
            this.labelOptimalTiming.Location = new System.Drawing.Point(7, 125);
            this.labelOptimalTiming.Name = "labelOptimalTiming";
            this.labelOptimalTiming.Size = new System.Drawing.Size(77, 20);
            this.labelOptimalTiming.TabIndex = 4;
            this.labelOptimalTiming.Text = "Optimal Timing";
            this.labelOptimalTiming.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelAirFlow
            // 
            this.labelAirFlow.Location = new System.Drawing.Point(5, 61);
            this.labelAirFlow.Name = "labelAirFlow";
            this.labelAirFlow.Size = new System.Drawing.Size(79, 20);
            this.labelAirFlow.TabIndex = 1;
            this.labelAirFlow.Text = "Air Flow";
            this.labelAirFlow.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelIgnitionTiming
            // 
            this.labelIgnitionTiming.Location = new System.Drawing.Point(12, 103);
            this.labelIgnitionTiming.Name = "labelIgnitionTiming";
            this.labelIgnitionTiming.Size = new System.Drawing.Size(76, 20);
            this.labelIgnitionTiming.TabIndex = 3;
            this.labelIgnitionTiming.Text = "Ignition Timing";
            this.labelIgnitionTiming.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelFuelPressure
            // 
            this.labelFuelPressure.Location = new System.Drawing.Point(6, 15);
            this.labelFuelPressure.Name = "labelFuelPressure";
            this.labelFuelPressure.Size = new System.Drawing.Size(78, 20);
            this.labelFuelPressure.TabIndex = 0;
            this.labelFuelPressure.Text = "Fuel Pressure";
            this.labelFuelPressure.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelFuelFlow
            // 
            this.labelFuelFlow.Location = new System.Drawing.Point(6, 38);
            this.labelFuelFlow.Name = "labelFuelFlow";
            this.labelFuelFlow.Size = new System.Drawing.Size(78, 20);
            this.labelFuelFlow.TabIndex = 0;
            this.labelFuelFlow.Text = "Fuel Flow";
            this.labelFuelFlow.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tablePedalAndThrottle
            // 
            this.tablePedalAndThrottle.ColumnCount = 2;
            this.tableMonitorMain.SetColumnSpan(this.tablePedalAndThrottle, 2);
            this.tablePedalAndThrottle.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tablePedalAndThrottle.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tablePedalAndThrottle.Controls.Add(this.groupPedalPosition, 0, 0);
            this.tablePedalAndThrottle.Controls.Add(this.groupThrottlePosition, 1, 0);
            this.tablePedalAndThrottle.Dock = System.Windows.Forms.DockStyle.Top;
            this.tablePedalAndThrottle.Location = new System.Drawing.Point(378, 390);
            this.tablePedalAndThrottle.Margin = new System.Windows.Forms.Padding(0);
            this.tablePedalAndThrottle.Name = "tablePedalAndThrottle";
            this.tablePedalAndThrottle.RowCount = 1;
            this.tablePedalAndThrottle.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tablePedalAndThrottle.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 116F));
            this.tablePedalAndThrottle.Size = new System.Drawing.Size(634, 116);
            this.tablePedalAndThrottle.TabIndex = 7;
            // 
            // groupPedalPosition
            // 
            this.groupPedalPosition.Controls.Add(this.gaugePedalPosition);
            this.groupPedalPosition.Controls.Add(this.displayPedalPosition);
            this.groupPedalPosition.Controls.Add(this.displayPedalSensor2);
            this.groupPedalPosition.Controls.Add(this.displayPedalSensor1);
            this.groupPedalPosition.Controls.Add(this.labelPedalSensor2);
            this.groupPedalPosition.Controls.Add(this.labelPedalSensor1);
            this.groupPedalPosition.Controls.Add(this.labePedalSensorVoltage);
            this.groupPedalPosition.Controls.Add(this.labelPedalPosition);
            this.groupPedalPosition.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupPedalPosition.Location = new System.Drawing.Point(3, 3);
            this.groupPedalPosition.Name = "groupPedalPosition";
            this.groupPedalPosition.Size = new System.Drawing.Size(311, 110);
            this.groupPedalPosition.TabIndex = 0;
            this.groupPedalPosition.TabStop = false;
            this.groupPedalPosition.Text = "Pedal Position Sensor";
            // 
            // labelPedalSensor2
            // 
            this.labelPedalSensor2.AutoSize = true;
            this.labelPedalSensor2.Location = new System.Drawing.Point(205, 66);
            this.labelPedalSensor2.Name = "labelPedalSensor2";
            this.labelPedalSensor2.Size = new System.Drawing.Size(44, 12);
            this.labelPedalSensor2.TabIndex = 4;
            this.labelPedalSensor2.Text = "Sensor 2";
            // 
            // labelPedalSensor1
            // 
            this.labelPedalSensor1.AutoSize = true;
            this.labelPedalSensor1.Location = new System.Drawing.Point(114, 66);
            this.labelPedalSensor1.Name = "labelPedalSensor1";
            this.labelPedalSensor1.Size = new System.Drawing.Size(44, 12);
            this.labelPedalSensor1.TabIndex = 4;
            this.labelPedalSensor1.Text = "Sensor 1";
            // 
            // labePedalSensorVoltage
            // 
            this.labePedalSensorVoltage.Location = new System.Drawing.Point(21, 81);
            this.labePedalSensorVoltage.Name = "labePedalSensorVoltage";
            this.labePedalSensorVoltage.Size = new System.Drawing.Size(72, 20);
            this.labePedalSensorVoltage.TabIndex = 4;
            this.labePedalSensorVoltage.Text = "Sensor Voltage";
            // 
            // labelPedalPosition
            // 
            this.labelPedalPosition.AutoSize = true;
            this.labelPedalPosition.Location = new System.Drawing.Point(6, 19);
            this.labelPedalPosition.Name = "labelPedalPosition";
            this.labelPedalPosition.Size = new System.Drawing.Size(67, 12);
            this.labelPedalPosition.TabIndex = 4;
            this.labelPedalPosition.Text = "Pedal Position";
            // 
            // groupThrottlePosition
            // 
            this.groupThrottlePosition.Controls.Add(this.gaugeThrottlePosition);
            this.groupThrottlePosition.Controls.Add(this.labelThrottleSensorVoltage);
            this.groupThrottlePosition.Controls.Add(this.displayThrottlePosition);
            this.groupThrottlePosition.Controls.Add(this.labelThrottlePosition);
            this.groupThrottlePosition.Controls.Add(this.displayThrottleSensor2);
            this.groupThrottlePosition.Controls.Add(this.labelThrottleSensor1);
            this.groupThrottlePosition.Controls.Add(this.displayThrottleSensor1);
            this.groupThrottlePosition.Controls.Add(this.labelThrottleSensor2);
            this.groupThrottlePosition.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupThrottlePosition.Location = new System.Drawing.Point(320, 3);
            this.groupThrottlePosition.Name = "groupThrottlePosition";
            this.groupThrottlePosition.Size = new System.Drawing.Size(311, 110);
            this.groupThrottlePosition.TabIndex = 1;
            this.groupThrottlePosition.TabStop = false;
            this.groupThrottlePosition.Text = "Throttle Position Sensor";
            // 
            // labelThrottleSensorVoltage
            // 
            this.labelThrottleSensorVoltage.Location = new System.Drawing.Point(18, 81);
            this.labelThrottleSensorVoltage.Name = "labelThrottleSensorVoltage";
            this.labelThrottleSensorVoltage.Size = new System.Drawing.Size(72, 12);
            this.labelThrottleSensorVoltage.TabIndex = 4;
            this.labelThrottleSensorVoltage.Text = "Sensor Voltage";
            // 
            // labelThrottlePosition
            // 
            this.labelThrottlePosition.Location = new System.Drawing.Point(6, 19);
            this.labelThrottlePosition.Name = "labelThrottlePosition";
            this.labelThrottlePosition.Size = new System.Drawing.Size(78, 20);
            this.labelThrottlePosition.TabIndex = 4;
            this.labelThrottlePosition.Text = "Throttle Position";
            // 
            // labelThrottleSensor1
            // 
            this.labelThrottleSensor1.AutoSize = true;
            this.labelThrottleSensor1.Location = new System.Drawing.Point(114, 66);
            this.labelThrottleSensor1.Name = "labelThrottleSensor1";
            this.labelThrottleSensor1.Size = new System.Drawing.Size(44, 12);
            this.labelThrottleSensor1.TabIndex = 4;
            this.labelThrottleSensor1.Text = "Sensor 1";
            // 
            // labelThrottleSensor2
            // 
            this.labelThrottleSensor2.AutoSize = true;
            this.labelThrottleSensor2.Location = new System.Drawing.Point(205, 66);
            this.labelThrottleSensor2.Name = "labelThrottleSensor2";
            this.labelThrottleSensor2.Size = new System.Drawing.Size(44, 12);
            this.labelThrottleSensor2.TabIndex = 4;
            this.labelThrottleSensor2.Text = "Sensor 2";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(873, 512);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(136, 71);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox2.TabIndex = 9;
            this.pictureBox2.TabStop = false;
            // 
            // pageDiagnostics
            // 
            this.pageDiagnostics.Controls.Add(this.diagnosticsControl);
            this.pageDiagnostics.ImageIndex = 0;
            this.pageDiagnostics.Location = new System.Drawing.Point(0, 0);
            this.pageDiagnostics.Name = "pageDiagnostics";
            this.pageDiagnostics.Selected = false;
            this.pageDiagnostics.Size = new System.Drawing.Size(1012, 586);
            this.pageDiagnostics.TabIndex = 1;
            this.pageDiagnostics.Title = "Diagnostics";
            // 
            // diagnosticsControl
            // 
            this.diagnosticsControl.Connection = this.connection;
            this.diagnosticsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.diagnosticsControl.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
            this.diagnosticsControl.Location = new System.Drawing.Point(0, 0);
            this.diagnosticsControl.Name = "diagnosticsControl";
            this.diagnosticsControl.Size = new System.Drawing.Size(1012, 586);
            this.diagnosticsControl.TabIndex = 0;
            // 
            // connection
            // 
            this.connection.Channel = this.channelManager;
            this.connection.Connecting += new System.EventHandler(this.OnConnectionConnecting);
            this.connection.Connected += new System.EventHandler(this.OnConnectionConnected);
            this.connection.Disconnecting += new System.EventHandler(this.OnConnectionDisconnecting);
            this.connection.Disconnected += new System.EventHandler(this.OnConnectionDisconnected);
            // 
            // channelManager.PortSettings
            // 
            this.channelManager.PortSettings.BitRate = 250000;
            this.channelManager.PortSettings.Samples = ((byte)(3));
            this.channelManager.PortSettings.TSEG1 = ((byte)(12));
            this.channelManager.ReceivedError += new CANErrorEventHandler(this.OnConnectionCANError);
            // 
            // pageTSC1Sender
            // 
            this.pageTSC1Sender.Controls.Add(this.tsc1SenderCtrl);
            this.pageTSC1Sender.ImageIndex = 3;
            this.pageTSC1Sender.Location = new System.Drawing.Point(0, 0);
            this.pageTSC1Sender.Name = "pageTSC1Sender";
            this.pageTSC1Sender.Selected = false;
            this.pageTSC1Sender.Size = new System.Drawing.Size(1012, 586);
            this.pageTSC1Sender.TabIndex = 2;
            this.pageTSC1Sender.Title = "TSC1";
            // 
            // tsc1SenderCtrl
            // 
            this.tsc1SenderCtrl.Location = new System.Drawing.Point(3, 3);
            this.tsc1SenderCtrl.Name = "tsc1SenderCtrl";
            this.tsc1SenderCtrl.Size = new System.Drawing.Size(560, 336);
            this.tsc1SenderCtrl.TabIndex = 0;
            this.tsc1SenderCtrl.SendTSC1 += new System.EventHandler<PIDMonitor.Controls.TSC1Sender.SendEventArgs>(this.OnTSC1SenderCtrlSendTSC1);
            // 
            // pageAbout
            // 
            this.pageAbout.BackColor = System.Drawing.Color.White;
            this.pageAbout.Controls.Add(this.pictureBoxMEFI);
            this.pageAbout.Controls.Add(this.pictureBoxS3000);
            this.pageAbout.Controls.Add(this.pictureBoxA36B);
            this.pageAbout.Controls.Add(this.pictureBoxJALDERELLogo);
            this.pageAbout.Controls.Add(this.labelCreatedBy);
            this.pageAbout.Controls.Add(this.labelCopy);
            this.pageAbout.Controls.Add(this.labelVersion);
            this.pageAbout.Controls.Add(this.labelTitle);
            this.pageAbout.Controls.Add(this.labelProduct);
            this.pageAbout.ImageIndex = 1;
            this.pageAbout.Location = new System.Drawing.Point(0, 0);
            this.pageAbout.Name = "pageAbout";
            this.pageAbout.Selected = false;
            this.pageAbout.Size = new System.Drawing.Size(1012, 586);
            this.pageAbout.TabIndex = 4;
            this.pageAbout.Title = "About";
            // 
            // pictureBoxMEFI
            // 
            this.pictureBoxMEFI.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxMEFI.Image")));
            this.pictureBoxMEFI.Location = new System.Drawing.Point(12, 166);
            this.pictureBoxMEFI.Name = "pictureBoxMEFI";
            this.pictureBoxMEFI.Size = new System.Drawing.Size(304, 288);
            this.pictureBoxMEFI.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBoxMEFI.TabIndex = 11;
            this.pictureBoxMEFI.TabStop = false;
            // 
            // pictureBoxS3000
            // 
            this.pictureBoxS3000.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxS3000.Image")));
            this.pictureBoxS3000.Location = new System.Drawing.Point(632, 166);
            this.pictureBoxS3000.Name = "pictureBoxS3000";
            this.pictureBoxS3000.Size = new System.Drawing.Size(329, 288);
            this.pictureBoxS3000.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBoxS3000.TabIndex = 10;
            this.pictureBoxS3000.TabStop = false;
            // 
            // pictureBoxA36B
            // 
            this.pictureBoxA36B.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxA36B.Image")));
            this.pictureBoxA36B.Location = new System.Drawing.Point(322, 166);
            this.pictureBoxA36B.Name = "pictureBoxA36B";
            this.pictureBoxA36B.Size = new System.Drawing.Size(304, 288);
            this.pictureBoxA36B.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBoxA36B.TabIndex = 9;
            this.pictureBoxA36B.TabStop = false;
            // 
            // pictureBoxJALDERELLogo
            // 
            this.pictureBoxJALDERELLogo.BackColor = System.Drawing.Color.Transparent;
            this.pictureBoxJALDERELLogo.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxJALDERELLogo.Image")));
            this.pictureBoxJALDERELLogo.Location = new System.Drawing.Point(15, 3);
            this.pictureBoxJALDERELLogo.Name = "pictureBoxJALDERELLogo";
            this.pictureBoxJALDERELLogo.Size = new System.Drawing.Size(161, 66);
            this.pictureBoxJALDERELLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBoxJALDERELLogo.TabIndex = 7;
            this.pictureBoxJALDERELLogo.TabStop = false;
            // 
            // labelCreatedBy
            // 
            this.labelCreatedBy.AutoSize = true;
            this.labelCreatedBy.Location = new System.Drawing.Point(12, 122);
            this.labelCreatedBy.Name = "labelCreatedBy";
            this.labelCreatedBy.Size = new System.Drawing.Size(164, 13);
            this.labelCreatedBy.TabIndex = 5;
            this.labelCreatedBy.Text = "Created by Alex Sample";
            this.labelCreatedBy.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelCreatedBy.UseMnemonic = false;
            // 
            // labelCopy
            // 
            this.labelCopy.AutoSize = true;
            this.labelCopy.Location = new System.Drawing.Point(12, 109);
            this.labelCopy.Name = "labelCopy";
            this.labelCopy.Size = new System.Drawing.Size(54, 13);
            this.labelCopy.TabIndex = 6;
            this.labelCopy.Text = "Copyright";
            this.labelCopy.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelCopy.UseMnemonic = false;
            // 
            // labelVersion
            // 
            this.labelVersion.AutoSize = true;
            this.labelVersion.Location = new System.Drawing.Point(12, 83);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(42, 13);
            this.labelVersion.TabIndex = 2;
            this.labelVersion.Text = "Version";
            this.labelVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelVersion.UseMnemonic = false;
            // 
            // labelTitle
            // 
            this.labelTitle.AutoSize = true;
            this.labelTitle.Location = new System.Drawing.Point(12, 70);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(27, 13);
            this.labelTitle.TabIndex = 3;
            this.labelTitle.Text = "Title";
            this.labelTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelTitle.UseMnemonic = false;
            // 
            // labelProduct
            // 
            this.labelProduct.AutoSize = true;
            this.labelProduct.Location = new System.Drawing.Point(12, 96);
            this.labelProduct.Name = "labelProduct";
            this.labelProduct.Size = new System.Drawing.Size(44, 13);
            this.labelProduct.TabIndex = 4;
            this.labelProduct.Text = "Product";
            this.labelProduct.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelProduct.UseMnemonic = false;
            // 
            // dataRecorder
            // 
            this.dataRecorder.Connection = this.connection;
            this.dataRecorder.SamplePeriod = 20;
            // 
            // engineData
            // 
            this.engineData.Connection = this.connection;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1012, 682);
            this.Controls.Add(this.pictureBox4);
            this.Controls.Add(this.mainTabControl);
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.toolBar);
            this.Controls.Add(this.menuBar);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuBar;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Spectrum Engine Monitor";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OnFormClosing);
            this.Load += new System.EventHandler(this.OnFormLoad);
            this.menuBar.ResumeLayout(false);
            this.menuBar.PerformLayout();
            this.statusBar.ResumeLayout(false);
            this.statusBar.PerformLayout();
            this.toolBar.ResumeLayout(false);
            this.toolBar.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.groupBox4.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.groupBox6.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.groupBox7.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.groupBox8.ResumeLayout(false);
            this.groupBox8.PerformLayout();
            this.groupBox9.ResumeLayout(false);
            this.groupBox9.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.groupBox10.ResumeLayout(false);
            this.groupBox11.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            this.pageMonitor.ResumeLayout(false);
            this.tableMonitorMain.ResumeLayout(false);
            this.groupAirTemp.ResumeLayout(false);
            this.panelAirTemp.ResumeLayout(false);
            this.groupEngineSpeed.ResumeLayout(false);
            this.panelEngineSpeed.ResumeLayout(false);
            this.groupTorque.ResumeLayout(false);
            this.panelTorque.ResumeLayout(false);
            this.groupCoolantTemp.ResumeLayout(false);
            this.panelCoolantTemp.ResumeLayout(false);
            this.groupManifoldPress.ResumeLayout(false);
            this.panelManifoldPress.ResumeLayout(false);
            this.groupOilPress.ResumeLayout(false);
            this.panelOilPress.ResumeLayout(false);
            this.groupOxySensors.ResumeLayout(false);
            this.tableOxySensors.ResumeLayout(false);
            this.tableOxySensors.PerformLayout();
            this.tableFuelControlAndDiag.ResumeLayout(false);
            this.groupFuelControl2.ResumeLayout(false);
            this.groupFuelControl1.ResumeLayout(false);
            this.groupDiagnostics.ResumeLayout(false);
            this.groupFuelAndSpark.ResumeLayout(false);
            this.tablePedalAndThrottle.ResumeLayout(false);
            this.groupPedalPosition.ResumeLayout(false);
            this.groupPedalPosition.PerformLayout();
            this.groupThrottlePosition.ResumeLayout(false);
            this.groupThrottlePosition.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.pageDiagnostics.ResumeLayout(false);
            this.pageTSC1Sender.ResumeLayout(false);
            this.pageAbout.ResumeLayout(false);
            this.pageAbout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxMEFI)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxS3000)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxA36B)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxJALDERELLogo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }

    #endregion
}
