/*
 * Copies the latest readings held in engineData onto the form's gauges and numeric displays. It
 * hands the rounded engine speed and actual torque percent to the TSC1 sender control. It then
 * restyles a set of readouts and relabels two of them according to Global.ECUType. The form's
 * ITSC1SenderService setters run their changes to the TSC1 sender control on the form's UI thread,
 * and frames that the control raises go out through the J1939 connection. The extension menu
 * handlers reach the extension service through the form's own GetService, and menu command events
 * are mirrored onto menu items.
 */
#region

using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using PIDMonitor.Controls;
using PIDMonitor.Extensibility;
using PIDMonitor.Forms;
using PIDMonitor.Utils;
using SelleZo.AFS.FlashLoader;
using SelleZo.CAN;
using SelleZo.J1939;
using SelleZo.Utils;
using Connection = SelleZo.J1939.Connection;

#endregion

namespace PIDMonitor.Forms
{
    /// <summary>
    /// PIDMonitor's main display form.
    /// </summary>
    public partial class MainForm : Form, IServiceProvider, ITSC1SenderService
    {
        /// <summary>
        /// Reads only the shared engineData field and writes only controls, so it must run on the
        /// UI thread. Every call writes all values first and then re-applies the ECU-specific
        /// styling. Values are therefore still pushed into readouts that the styling below has
        /// disabled or greyed.
        /// </summary>
        private void UpdateEngineData()
        {
            // Math.Round uses banker's rounding by default. For example, 1234.4 becomes 1234,
            // 1234.5 becomes 1234, and 1235.5 becomes 1236.
            double speed = Math.Round(engineData.EngineSpeed);

            // The rounded speed is assigned only when it differs from the pointer's current value,
            // so a reading that rounds to the same rpm causes no assignment.
            if (gaugeEngineSpeed.Pointers[0].Value.AsDouble != speed)
                gaugeEngineSpeed.Pointers[0].Value.AsDouble = speed;

            // The second pointer on the speed gauge carries the desired speed unrounded, so one
            // gauge shows both actual and target speed.
            gaugeEngineSpeed.Pointers[1].Value.AsDouble =
                engineData.DesiredEngineSpeed;
            // The torque gauge pairs actual torque percent on its first pointer with requested
            // torque percent on its second pointer.
            gaugeEngineTorque.Pointers[0].Value.AsDouble =
                engineData.ActualEngineTorquePercent;
            gaugeEngineTorque.Pointers[1].Value.AsDouble =
                engineData.RequestedEngineTorquePercent;
            gaugeManifoldPress.Pointers[0].Value.AsDouble =
                engineData.ManifoldPressure;
            gaugeCoolantTemp.Pointers[0].Value.AsDouble =
                engineData.CoolantTemp;
            gaugeAirTemp.Pointers[0].Value.AsDouble = engineData.AirTemp;
            gaugeOilPressure.Pointers[0].Value.AsDouble =
                engineData.OilPressure;
            gaugeO2Voltage1.Pointers[0].Value.AsDouble =
                engineData.OxySensorBank1;
            gaugeO2Voltage2.Pointers[0].Value.AsDouble =
                engineData.OxySensorBank2;
            gaugePedalPosition.Pointers[0].Value.AsDouble =
                engineData.PedalPosition;
            gaugeThrottlePosition.Pointers[0].Value.AsDouble =
                engineData.ThrottlePosition;

            // The numeric speed display gets the raw, unrounded speed, while the gauge pointer
            // above gets the rounded value.
            displayEngineSpeed.Value.AsDouble = engineData.EngineSpeed;
            displayManifoldPres.Value.AsDouble = engineData.ManifoldPressure;
            displayCoolantTemp.Value.AsDouble = engineData.CoolantTemp;
            displayAirTemp.Value.AsDouble = engineData.AirTemp;
            displayOilPressure.Value.AsDouble = engineData.OilPressure;
            displayO2Voltage1.Value.AsDouble = engineData.OxySensorBank1;
            displayO2Voltage2.Value.AsDouble = engineData.OxySensorBank2;
            // The third O2 display is fed from RearO2Voltage, not from a third bank value.
            displayO2Voltage3.Value.AsDouble = engineData.RearO2Voltage;
            displayRO2ControlCorrection.Value.AsDouble = engineData.RearO2ControlCorrection;
            displayLambdaFeedback1.Value.AsDouble =
                engineData.LambdaFeedbackBank1;
            displayLambdaFeedback2.Value.AsDouble =
                engineData.LambdaFeedbackBank2;
            displayBLM1.Value.AsDouble = engineData.BLMBank1;
            displayBLM2.Value.AsDouble = engineData.BLMBank2;
            displayInjTime1.Value.AsDouble = engineData.InjTimeBank1;
            displayInjTime2.Value.AsDouble = engineData.InjTimeBank2;
            displayTorquePercent.Value.AsDouble =
                engineData.ActualEngineTorquePercent;
            displayBatteryVoltage.Value.AsDouble = engineData.BatteryVoltage;
            displayOptimalTiming.Value.AsDouble =
                engineData.DesiredIgnitionAdvance;
            displayIgnitionTiming.Value.AsDouble =
                engineData.ActualIngnitionAdvance;
            displayEngineLoad.Value.AsDouble = engineData.EngineLoad;
            displayFuelPressure.Value.AsDouble = engineData.FuelPressure;
            displayFuelTemp.Value.AsDouble = engineData.EngFuelTemp;
            displayAirFlow.Value.AsDouble = engineData.AirFlow;
            displayFuelFlow.Value.AsDouble = engineData.FuelFlow;
            displayEngineTorque.Value.AsDouble =
                engineData.ActualEngineTorque;
            displayPedalPosition.Value.AsDouble = engineData.PedalPosition;
            displayPedalSensor1.Value.AsDouble =
                engineData.PedalSensor1Voltage;
            displayPedalSensor2.Value.AsDouble =
                engineData.PedalSensor2Voltage;
            displayThrottlePosition.Value.AsDouble =
                engineData.ThrottlePosition;
            displayThrottleSensor1.Value.AsDouble =
                engineData.ThrottleSensor1Voltage;
            displayThrottleSensor2.Value.AsDouble =
                engineData.ThrottleSensor2Voltage;
            // These four readouts take text, not numbers, so they are set through AsString.
            displayFuelControlMode1.Value.AsString =
                engineData.LambdaControlModeBank1;
            displayFuelControlMode2.Value.AsString =
                engineData.LambdaControlModeBank2;
            displayEngineTorqueMode.Value.AsString =
                engineData.TorqueControlMode;
            displayCurrentFuel.Value.AsString =
                engineData.FuelTypes;

            // The speed cast is exact here because it has already been rounded to a whole number.
            // The torque cast below truncates toward zero instead: 45.9 gives 45, and -3.7 gives
            // -3.
            tsc1SenderCtrl.EngineSpeed = (int)speed;
            tsc1SenderCtrl.EngineTorque =
                (int)engineData.ActualEngineTorquePercent;
            // Selects a readout layout by ECU type on every update. A negative type, or a value
            // matching none of the four listed types, leaves every control exactly as the last
            // matching branch set it. Each branch sets the same list of controls, so switching
            // between listed types fully replaces the previous layout.
            if (Global.ECUType < 0)
            {
            }
            else if (Global.ECUType == (int)Global.ECUtypes.S3000)
            {
                // This branch enables every readout in the list. Both BLM displays get a DimGray
                // background even though they are enabled.
                gaugeO2Voltage2.BackColor = Color.Transparent;
                gaugeO2Voltage2.Enabled = true;
                displayO2Voltage2.BackColor = Color.WhiteSmoke;
                displayO2Voltage2.ForeColor = Color.Black;
                displayO2Voltage2.Enabled = true;

                displayO2Voltage3.BackColor = Color.WhiteSmoke;
                displayO2Voltage3.ForeColor = Color.Black;
                displayO2Voltage3.Enabled = true;

                displayRO2ControlCorrection.BackColor = Color.WhiteSmoke;
                displayRO2ControlCorrection.ForeColor = Color.Black;
                displayRO2ControlCorrection.Enabled = true;

                // The label and units are switched as a pair. The value shown is still
                // engineData.InjTimeBank1, so its meaning follows whichever label the current ECU
                // branch has set.
                labelInjectionTime1.Text = "Injection Time";
                displayInjTime1.TextFormatting.UnitsText = " ms";

                // Fuel flow is shown in kg/h here. The branches that show "Fuel Usage" switch the
                // same display to gal/hr.
                labelFuelFlow.Text = "Fuel Flow";
                displayFuelFlow.TextFormatting.UnitsText = " kg/h";
                displayFuelFlow.BackColor = Color.WhiteSmoke;
                displayFuelFlow.ForeColor = Color.Black;
                displayFuelFlow.Enabled = true;

                displayAirFlow.BackColor = Color.WhiteSmoke;
                displayAirFlow.ForeColor = Color.Black;
                displayAirFlow.Enabled = true;

                displayEngineLoad.BackColor = Color.WhiteSmoke;
                displayEngineLoad.ForeColor = Color.Black;
                displayEngineLoad.Enabled = true;

                displayOptimalTiming.BackColor = Color.WhiteSmoke;
                displayOptimalTiming.ForeColor = Color.Black;
                displayOptimalTiming.Enabled = true;

                displayEngineTorqueMode.BackColor = Color.WhiteSmoke;
                displayEngineTorqueMode.ForeColor = Color.Black;
                displayEngineTorqueMode.Enabled = true;

                displayCurrentFuel.BackColor = Color.WhiteSmoke;
                displayCurrentFuel.ForeColor = Color.Black;
                displayCurrentFuel.Enabled = true;

                displayEngineTorque.BackColor = Color.WhiteSmoke;
                displayEngineTorque.ForeColor = Color.Black;
                displayEngineTorque.Enabled = true;

                // Second-bank fuel control group is enabled with a white background, matching the
                // A36 branch.
                groupFuelControl2.BackColor = Color.White;
                groupFuelControl2.Enabled = true;

                displayLambdaFeedback2.BackColor = Color.WhiteSmoke;
                displayLambdaFeedback2.ForeColor = Color.Black;
                displayLambdaFeedback2.Enabled = true;

                displayBLM1.BackColor = Color.DimGray;
                displayBLM1.ForeColor = Color.Black;
                displayBLM1.Enabled = true;

                displayBLM2.BackColor = Color.DimGray;
                displayBLM2.ForeColor = Color.Black;
                displayBLM2.Enabled = true;

                displayFuelControlMode2.BackColor = Color.WhiteSmoke;
                displayFuelControlMode2.ForeColor = Color.Black;
                displayFuelControlMode2.Enabled = true;

                displayInjTime2.BackColor = Color.WhiteSmoke;
                displayInjTime2.ForeColor = Color.Black;
                displayInjTime2.Enabled = true;
            }
            else if (Global.ECUType == (int)Global.ECUtypes.MEFI5)
            {
                // The MEFI5 layout disables the second O2 gauge and display, the rear O2
                // correction, fuel flow, air flow, load, optimal timing, torque mode, current
                // fuel, engine torque and most second-bank controls. These are greyed with a Gray
                // background and LightGray text. The rear O2 voltage and BLM1 readouts stay
                // enabled.
                gaugeO2Voltage2.BackColor = Color.Gray;
                gaugeO2Voltage2.Enabled = false;
                displayO2Voltage2.BackColor = Color.Gray;
                displayO2Voltage2.ForeColor = Color.LightGray;
                displayO2Voltage2.Enabled = false;

                displayO2Voltage3.BackColor = Color.WhiteSmoke;
                displayO2Voltage3.ForeColor = Color.Black;
                displayO2Voltage3.Enabled = true;

                displayRO2ControlCorrection.BackColor = Color.Gray;
                displayRO2ControlCorrection.ForeColor = Color.LightGray;
                displayRO2ControlCorrection.Enabled = false;

                // The first injection readout is relabelled as a duty cycle in percent. The value
                // written above is still the bank 1 injection time field.
                labelInjectionTime1.Text = "FCV Duty Cycle";
                displayInjTime1.TextFormatting.UnitsText = " %";

                // Fuel flow becomes "Fuel Usage" in gal/hr but is disabled in this layout, so only
                // the label and units change.
                labelFuelFlow.Text = "Fuel Usage";
                displayFuelFlow.TextFormatting.UnitsText = " gal/hr";
                displayFuelFlow.BackColor = Color.Gray;
                displayFuelFlow.ForeColor = Color.LightGray;
                displayFuelFlow.Enabled = false;

                displayAirFlow.BackColor = Color.Gray;
                displayAirFlow.ForeColor = Color.LightGray;
                displayAirFlow.Enabled = false;

                displayEngineLoad.BackColor = Color.Gray;
                displayEngineLoad.ForeColor = Color.LightGray;
                displayEngineLoad.Enabled = false;

                displayOptimalTiming.BackColor = Color.Gray;
                displayOptimalTiming.ForeColor = Color.LightGray;
                displayOptimalTiming.Enabled = false;

                displayEngineTorqueMode.BackColor = Color.Gray;
                displayEngineTorqueMode.ForeColor = Color.LightGray;
                displayEngineTorqueMode.Enabled = false;

                displayCurrentFuel.BackColor = Color.Gray;
                displayCurrentFuel.ForeColor = Color.LightGray;
                displayCurrentFuel.Enabled = false;

                displayEngineTorque.BackColor = Color.Gray;
                displayEngineTorque.ForeColor = Color.LightGray;
                displayEngineTorque.Enabled = false;

                groupFuelControl2.BackColor = Color.Gray;
                groupFuelControl2.Enabled = false;

                displayLambdaFeedback2.BackColor = Color.Gray;
                displayLambdaFeedback2.ForeColor = Color.LightGray;
                displayLambdaFeedback2.Enabled = false;

                displayBLM1.BackColor = Color.WhiteSmoke;
                displayBLM1.ForeColor = Color.Black;
                displayBLM1.Enabled = true;

                displayBLM2.BackColor = Color.Gray;
                displayBLM2.ForeColor = Color.LightGray;
                displayBLM2.Enabled = false;

                displayFuelControlMode2.BackColor = Color.Gray;
                displayFuelControlMode2.ForeColor = Color.LightGray;
                displayFuelControlMode2.Enabled = false;

                displayInjTime2.BackColor = Color.Gray;
                displayInjTime2.ForeColor = Color.LightGray;
                displayInjTime2.Enabled = false;
            }
            else if (Global.ECUType == (int)Global.ECUtypes.MEFI6)
            {
                // Torlalor disables the same readouts as Foreland but marks them with Silver and
                // black text instead of Gray and LightGray.
                gaugeO2Voltage2.BackColor = Color.Silver;
                gaugeO2Voltage2.Enabled = false;
                displayO2Voltage2.BackColor = Color.Silver;
                displayO2Voltage2.ForeColor = Color.Black;
                displayO2Voltage2.Enabled = false;

                displayO2Voltage3.BackColor = Color.WhiteSmoke;
                displayO2Voltage3.ForeColor = Color.Black;
                displayO2Voltage3.Enabled = true;

                displayRO2ControlCorrection.BackColor = Color.Silver;
                displayRO2ControlCorrection.ForeColor = Color.Black;
                displayRO2ControlCorrection.Enabled = false;

                // Same relabelling as the MEFI5 branch, so both layouts present the first
                // injection readout as a percentage duty cycle.
                labelInjectionTime1.Text = "FCV Duty Cycle";
                displayInjTime1.TextFormatting.UnitsText = " %";

                labelFuelFlow.Text = "Fuel Usage";
                displayFuelFlow.TextFormatting.UnitsText = " gal/hr";
                displayFuelFlow.BackColor = Color.Silver;
                displayFuelFlow.ForeColor = Color.Black;
                displayFuelFlow.Enabled = false;

                displayAirFlow.BackColor = Color.Silver;
                displayAirFlow.ForeColor = Color.Black;
                displayAirFlow.Enabled = false;

                displayEngineLoad.BackColor = Color.Silver;
                displayEngineLoad.ForeColor = Color.Black;
                displayEngineLoad.Enabled = false;

                displayOptimalTiming.BackColor = Color.Silver;
                displayOptimalTiming.ForeColor = Color.Black;
                displayOptimalTiming.Enabled = false;

                displayEngineTorqueMode.BackColor = Color.Silver;
                displayEngineTorqueMode.ForeColor = Color.Black;
                displayEngineTorqueMode.Enabled = false;

                displayCurrentFuel.BackColor = Color.Silver;
                displayCurrentFuel.ForeColor = Color.Black;
                displayCurrentFuel.Enabled = false;

                displayEngineTorque.BackColor = Color.Silver;
                displayEngineTorque.ForeColor = Color.Black;
                displayEngineTorque.Enabled = false;

                groupFuelControl2.BackColor = Color.Silver;
                groupFuelControl2.Enabled = false;

                displayLambdaFeedback2.BackColor = Color.Silver;
                displayLambdaFeedback2.ForeColor = Color.Black;
                displayLambdaFeedback2.Enabled = false;

                displayBLM1.BackColor = Color.WhiteSmoke;
                displayBLM1.ForeColor = Color.Black;
                displayBLM1.Enabled = true;

                displayBLM2.BackColor = Color.Silver;
                displayBLM2.ForeColor = Color.Black;
                displayBLM2.Enabled = false;

                displayFuelControlMode2.BackColor = Color.Silver;
                displayFuelControlMode2.ForeColor = Color.Black;
                displayFuelControlMode2.Enabled = false;

                displayInjTime2.BackColor = Color.Silver;
                displayInjTime2.ForeColor = Color.Black;
                displayInjTime2.Enabled = false;
            }
            else if (Global.ECUType == (int)Global.ECUtypes.A36)
            {
                // Dalnemex enables most readouts but disables the rear O2 voltage, rear O2
                // correction and both BLM readouts while keeping their enabled colours, so they
                // look live but are disabled.
                gaugeO2Voltage2.BackColor = Color.Transparent;
                gaugeO2Voltage2.Enabled = true;
                displayO2Voltage2.BackColor = Color.WhiteSmoke;
                displayO2Voltage2.ForeColor = Color.Black;
                displayO2Voltage2.Enabled = true;

                displayO2Voltage3.BackColor = Color.WhiteSmoke;
                displayO2Voltage3.ForeColor = Color.Black;
                displayO2Voltage3.Enabled = false;

                displayRO2ControlCorrection.BackColor = Color.WhiteSmoke;
                displayRO2ControlCorrection.ForeColor = Color.Black;
                displayRO2ControlCorrection.Enabled = false;

                // Restores the injection time label and ms units. Without this, switching from a
                // MEFI layout would leave the duty cycle label in place.
                labelInjectionTime1.Text = "Injection Time";
                displayInjTime1.TextFormatting.UnitsText = " ms";

                labelFuelFlow.Text = "Fuel Flow";
                displayFuelFlow.TextFormatting.UnitsText = " kg/h";
                displayFuelFlow.BackColor = Color.WhiteSmoke;
                displayFuelFlow.ForeColor = Color.Black;
                displayFuelFlow.Enabled = true;

                displayAirFlow.BackColor = Color.WhiteSmoke;
                displayAirFlow.ForeColor = Color.Black;
                displayAirFlow.Enabled = true;

                displayEngineLoad.BackColor = Color.WhiteSmoke;
                displayEngineLoad.ForeColor = Color.Black;
                displayEngineLoad.Enabled = true;

                displayOptimalTiming.BackColor = Color.WhiteSmoke;
                displayOptimalTiming.ForeColor = Color.Black;
                displayOptimalTiming.Enabled = true;

                displayEngineTorqueMode.BackColor = Color.WhiteSmoke;
                displayEngineTorqueMode.ForeColor = Color.Black;
                displayEngineTorqueMode.Enabled = true;

                displayCurrentFuel.BackColor = Color.WhiteSmoke;
                displayCurrentFuel.ForeColor = Color.Black;
                displayCurrentFuel.Enabled = true;

                displayEngineTorque.BackColor = Color.WhiteSmoke;
                displayEngineTorque.ForeColor = Color.Black;
                displayEngineTorque.Enabled = true;

                // The second-bank group is enabled here, even though both BLM displays are
                // disabled below.
                groupFuelControl2.BackColor = Color.White;
                groupFuelControl2.Enabled = true;

                displayLambdaFeedback2.BackColor = Color.WhiteSmoke;
                displayLambdaFeedback2.ForeColor = Color.Black;
                displayLambdaFeedback2.Enabled = true;

                displayBLM1.BackColor = Color.WhiteSmoke;
                displayBLM1.ForeColor = Color.Black;
                displayBLM1.Enabled = false;

                displayBLM2.BackColor = Color.WhiteSmoke;
                displayBLM2.ForeColor = Color.Black;
                displayBLM2.Enabled = false;

                displayFuelControlMode2.BackColor = Color.WhiteSmoke;
                displayFuelControlMode2.ForeColor = Color.Black;
                displayFuelControlMode2.Enabled = true;

                displayInjTime2.BackColor = Color.WhiteSmoke;
                displayInjTime2.ForeColor = Color.Black;
                displayInjTime2.Enabled = true;
            }
        }

        /// <summary>
        /// Forwards each PGN raised by the TSC1 sender control straight to the J1939 connection. No
        /// thread marshalling is done, so the send happens on whatever thread raised the event.
        /// </summary>
        private void OnTSC1SenderCtrlSendTSC1(object sender, TSC1Sender.SendEventArgs e)
        {
            connection.SendPGN(e.PGN);
        }

        #region ITSC1SenderService Members

        /// <summary>
        /// Can be called from any thread. Off the UI thread the assignment is wrapped in a delegate
        /// and run with Invoke, which blocks the caller until the UI thread has applied it.
        /// </summary>
        void ITSC1SenderService.SetTSC1SpeedSetpoint(int speed)
        {
            // InvokeRequired is true when the caller is not on the thread that created the form's
            // handle.
            if (InvokeRequired)
            {
                ProcedureDelegate d =
                    delegate
                    {
                        tsc1SenderCtrl.SpeedSetpoint = speed;
                    };
                Invoke(d);
            }
            else
            {
                tsc1SenderCtrl.SpeedSetpoint = speed;
            }
        }

        /// <summary>
        /// Same marshalling pattern as the speed setpoint setter, applied to the torque setpoint.
        /// </summary>
        void ITSC1SenderService.SetTSC1TorqueSetpoint(int torque)
        {
            if (InvokeRequired)
            {
                ProcedureDelegate d =
                    delegate
                    {
                        tsc1SenderCtrl.TorqueSetpoint = torque;
                    };
                Invoke(d);
            }
            else
            {
                tsc1SenderCtrl.TorqueSetpoint = torque;
            }
        }

        /// <summary>
        /// Same marshalling pattern again, so the control mode can be changed safely from a non-UI
        /// thread.
        /// </summary>
        void ITSC1SenderService.SetTSC1Mode(TSC1ControlMode mode)
        {
            if (InvokeRequired)
            {
                ProcedureDelegate d =
                    delegate
                    {
                        tsc1SenderCtrl.ControlMode = mode;
                    };
                Invoke(d);
            }
            else
            {
                tsc1SenderCtrl.ControlMode = mode;
            }
        }
        #endregion

        #region Extension Code

        /// <summary>
        /// Menu handler for loading an extension. If no IExtensionService is registered, nothing
        /// happens and no file dialog is shown.
        /// </summary>
        private void OnLoadExtensionClick(object sender, EventArgs e)
        {
            try
            {
                IExtensionService extSvc = GetService(typeof (IExtensionService)) as IExtensionService;
                if (extSvc != null)
                {
                    // The extension is loaded only when the user confirms the dialog. A cancelled
                    // dialog loads nothing.
                    if (DialogResult.OK == loadExtensionDlg.ShowDialog())
                    {
                        extSvc.LoadExtension(loadExtensionDlg.FileName);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the service lookup, the dialog or the load is caught here and
                // reported instead of reaching the UI event loop.
                ErrorReporter.ReportError("There was an error loading the extension", ex);
            }
        }

        /// <summary>
        /// Loads an extension from a given path without a dialog. Unlike the menu handler it has no
        /// try/catch, so load failures propagate to the caller. A missing service makes it a silent
        /// no-op.
        /// </summary>
        private void LoadExtension(string path)
        {
            IExtensionService extSvc = GetService(typeof (IExtensionService)) as IExtensionService;
            if (extSvc != null)
            {
                extSvc.LoadExtension(path);
            }
        }

        /// <summary>
        /// Creates a new configuration form on each click and shows it through
        /// ShowDialogWithUIService.
        /// </summary>
        private void OnConfigureExtensionsClick(object sender, EventArgs e)
        {
            ShowDialogWithUIService(new ExtensionConfigForm());
        }

        /// <summary>
        /// Mirrors menu command changes onto the form's menus. Only PIDMonitorMenuCommand instances
        /// are handled; other command types are ignored in all three cases.
        /// </summary>
        private void OnMenuCommandsChanged(object sender, MenuCommandsChangedEventArgs e)
        {
            switch (e.ChangeType)
            {
                // On add, the item is created first and then the command's own CommandChanged
                // event is subscribed. Later changes can therefore reach ChangeMenuCommandItem
                // both through this handler and through the CommandChanged case below.
                case MenuCommandsChangedType.CommandAdded:
                    if (e.Command is PIDMonitorMenuCommand)
                    {
                        AddMenuCommandItem((PIDMonitorMenuCommand)e.Command);
                        // Mono's MenuCommandService does not hand a command's CommandChanged on
                        // as MenuCommandsChanged, so the form follows the command itself.
                        e.Command.CommandChanged += delegate(object command, EventArgs args) { ChangeMenuCommandItem((PIDMonitorMenuCommand)command); };
                    }
                    break;

                // Updates the existing menu item for a command whose state has changed.
                case MenuCommandsChangedType.CommandChanged:
                    if (e.Command is PIDMonitorMenuCommand)
                    {
                        ChangeMenuCommandItem((PIDMonitorMenuCommand)e.Command);
                    }
                    break;

                // Removes the menu item for a command that has been taken out of the service.
                case MenuCommandsChangedType.CommandRemoved:
                    if (e.Command is PIDMonitorMenuCommand)
                    {
                        RemoveMenuCommandItem((PIDMonitorMenuCommand)e.Command);
                    }
                    break;
            }
        }
        #endregion
    }
}
