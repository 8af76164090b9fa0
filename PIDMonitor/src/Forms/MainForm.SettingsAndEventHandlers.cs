using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Security;
using System.Text;
using System.Windows.Forms;
using PIDMonitor.Controls;
using PIDMonitor.Data;
using PIDMonitor.Diagnostics;
using PIDMonitor.Extensibility;
using PIDMonitor.Utils;
using SelleZo.CAN;
using SelleZo.J1939.Data;
using SelleZo.Utils;
using SelleZo.AFS;

namespace PIDMonitor.Forms {
	/// <summary>
	/// The main window.
	/// </summary>
	public partial class MainForm : Form, IServiceProvider, ITSC1SenderService {
		#region Settings Save/Load

		/// <summary>
		/// Loads UI settings from the PIDMonitorSettings object.
		/// </summary>
		private int LoadSettings() {
            PIDMonitor.Utils.IPIDMonitorSettings settings = this.GetService(typeof(IPIDMonitorSettings)) as IPIDMonitorSettings;
            if (settings == null) return 0;

            // Load extensions
            foreach (ExtensionConfigElement el in settings.UserSettings.ExtensionSettings.LoadedExtensions)
            {
                try
                {
                    LoadExtension(el.Path);
                }
                catch (Exception ex)
                {
                    ErrorReporter.ReportError("Error loading extension '" + el.Path + "'", ex);
                }
            }

            //load connection settings
            channelManager.Device = settings.UserSettings.CANSettings.DeviceName;
            channelManager.Channel = settings.UserSettings.CANSettings.ChannelName;
            Global.SamplePeriod = settings.UserSettings.RecorderSettings.SamplePeriod;

            // detect mode
            string modeName = settings.UserSettings.ECUSettings.ECUSelectMethod;
            switch (modeName) {
                case "Auto":
                    Global.ECUSelectMode = (int)Global.ECUselectModes.Auto;
                    AutoDetectStripMenuItem.Checked = true;
                    ManSelectStripMenuItem.Checked = false;
                    detectECMtimer.Enabled = true;
                    detectECMtimer.Start();
                    break;
                case "Manual":
                    Global.ECUSelectMode = (int)Global.ECUselectModes.Manual;
                    AutoDetectStripMenuItem.Checked = false;
                    ManSelectStripMenuItem.Checked = true;
                    break;
                default: // if empty
                    Global.ECUSelectMode = (int)default(Global.ECUselectModes);
                    AutoDetectStripMenuItem.Checked = true;
                    ManSelectStripMenuItem.Checked = false;
                    break;
            }

            if (Global.ECUSelectMode == (int)Global.ECUselectModes.Manual) {
                //ECU type
                string ECUTypeName = settings.UserSettings.ECUSettings.ECUTypeName;
                switch (ECUTypeName) {
                    case "S3000":
                        Global.ECUType = (int)Global.ECUtypes.S3000;
                        S3000StripMenuItem.Checked = true;
                        MEFI5StripMenuItem.Checked = false;
                        MEFI6StripMenuItem.Checked = false;
                        A36StripMenuItem.Checked = false;
                        break;
                    case "MEFI 5":
                        Global.ECUType = (int)Global.ECUtypes.MEFI5;
                        S3000StripMenuItem.Checked = false;
                        MEFI5StripMenuItem.Checked = true;
                        MEFI6StripMenuItem.Checked = false;
                        A36StripMenuItem.Checked = false;
                        break;
                    case "MEFI 6":
                        Global.ECUType = (int)Global.ECUtypes.MEFI6;
                        S3000StripMenuItem.Checked = false;
                        MEFI5StripMenuItem.Checked = false;
                        MEFI6StripMenuItem.Checked = true;
                        A36StripMenuItem.Checked = false;
                        break;
                    case "A36":
                        Global.ECUType = (int)Global.ECUtypes.A36;
                        S3000StripMenuItem.Checked = false;
                        MEFI5StripMenuItem.Checked = false;
                        MEFI6StripMenuItem.Checked = false;
                        A36StripMenuItem.Checked = true;
                        break;
                    default: // if empty
                        Global.ECUType = (int)Global.ECUtypes.Unknown;
                        S3000StripMenuItem.Checked = true;
                        MEFI5StripMenuItem.Checked = false;
                        MEFI6StripMenuItem.Checked = false;
                        A36StripMenuItem.Checked = false;
                        break;
                }
            }
            else
            {
                Global.ECUType = (int)Global.ECUtypes.Unknown;
            }

            //ui settings
            viewToolbarMenuItem.Checked = settings.UserSettings.UISettings.ShowToolbar;
            toolBar.Visible = settings.UserSettings.UISettings.ShowToolbar;

            viewStatusbarMenuItem.Checked = settings.UserSettings.UISettings.ShowStatusbar;
            statusBar.Visible = settings.UserSettings.UISettings.ShowStatusbar;

            //window options
            Point point = settings.UserSettings.UISettings.MainWindowLocation;
            if (!point.Equals(new Point(Int16.MinValue, Int16.MinValue))) {
                StartPosition = FormStartPosition.Manual;
                Location = point;
            }
            else {
                CenterToScreen();
            }

            Size windowSize = settings.UserSettings.UISettings.MainWindowSize;
            if (!windowSize.Equals(new Size(Int16.MinValue, Int16.MinValue))) {
                this.defaultSize = Size;
                Size = windowSize;
            }

            WindowState = settings.UserSettings.UISettings.MainWindowState;

            mainTabControl.SelectedIndex = (int)settings.UserSettings.UISettings.SelectedTab;

            return mainTabControl.SelectedIndex;
        }



		/// <summary>
		/// Saves UI settings to the PIDMonitorSettings object.
		/// </summary>
        private void SaveSettings() {
            PIDMonitor.Utils.IPIDMonitorSettings settings = this.GetService(typeof(IPIDMonitorSettings)) as IPIDMonitorSettings;
            if (settings == null) return;

            settings.UserSettings.CANSettings.DeviceName = channelManager.Device;
            settings.UserSettings.CANSettings.ChannelName = channelManager.Channel;

            //ecu mode
            switch (Global.ECUSelectMode) {
                case (int)Global.ECUselectModes.Auto:
                    settings.UserSettings.ECUSettings.ECUSelectMethod = "Auto";
                    break;
                case (int)Global.ECUselectModes.Manual:
                    settings.UserSettings.ECUSettings.ECUSelectMethod = "Manual";
                    break;
                default:
                    settings.UserSettings.ECUSettings.ECUSelectMethod="Auto";
                    break;
            }

            // ECU type
            switch (Global.ECUType) {
                case (int)Global.ECUtypes.S3000:
                    settings.UserSettings.ECUSettings.ECUTypeName = "S3000";
                    break;
                case (int)Global.ECUtypes.MEFI5:
                    settings.UserSettings.ECUSettings.ECUTypeName = "MEFI 5";
                    break;
                case (int)Global.ECUtypes.MEFI6:
                    settings.UserSettings.ECUSettings.ECUTypeName = "MEFI 6";
                    break;
                case (int)Global.ECUtypes.A36:
                    settings.UserSettings.ECUSettings.ECUTypeName = "A36";
                    break;
                default:
                    settings.UserSettings.ECUSettings.ECUTypeName = "Unknown";
                    break;
            }

            settings.UserSettings.UISettings.ShowToolbar = toolBar.Visible;
            settings.UserSettings.UISettings.ShowStatusbar = statusBar.Visible;

            switch (WindowState) {
                case FormWindowState.Normal:
                    settings.UserSettings.UISettings.MainWindowState = FormWindowState.Normal;
                    settings.UserSettings.UISettings.MainWindowLocation = Location;
                    settings.UserSettings.UISettings.MainWindowSize = Size;
                    break;

                case FormWindowState.Minimized:
                    settings.UserSettings.UISettings.MainWindowState = FormWindowState.Normal;
                    settings.UserSettings.UISettings.MainWindowLocation = RestoreBounds.Location;
                    settings.UserSettings.UISettings.MainWindowSize = RestoreBounds.Size;
                    break;

                case FormWindowState.Maximized:
                    settings.UserSettings.UISettings.MainWindowState = FormWindowState.Maximized;
                    settings.UserSettings.UISettings.MainWindowLocation = RestoreBounds.Location;
                    settings.UserSettings.UISettings.MainWindowSize = RestoreBounds.Size;
                    break;
            }

            settings.UserSettings.UISettings.SelectedTab = (uint)mainTabControl.SelectedIndex;
        }

		#endregion

		#region Event Handlers

		#region Command Handlers

		/// <summary>
		/// Responds to the Connect command.
		/// </summary>
		private void OnCommandConnect(object src, EventArgs e) {
			if( InvokeRequired ) {
				this.Invoke( new ProcedureDelegate(delegate {
					OnCommandConnect( src, e );
				} ) );
				return;
			}

			try {
				if( !connection.IsConnected ) {
					connection.Connect();
					if (Global.ECUType == (int)Global.ECUtypes.Unknown) {
						Global.DetectECUPeriod = 15000; //15s
						detectECMtimer.Start();
					}
				}
			}
			catch( Exception ex ) {
				ErrorReporter.ReportError( "Error connecting to J1939 network", ex );
			}
		}

		/// <summary>
		/// Responds to the Disconnect command.
		/// </summary>
		private void OnCommandDisconnect(object src, EventArgs e) {
			if( InvokeRequired ) {
				this.Invoke( new ProcedureDelegate(delegate {
					OnCommandDisconnect( src, e );
				} ) );
				return;
			}

			if( connection.IsConnected ) {
				CancelEventArgs cargs = e as CancelEventArgs;

				try {
					connection.Disconnect();

					if( !connection.IsConnected && cargs != null ) {
						cargs.Cancel = true;
					}
				}
				catch( Exception ex ) {
					ErrorReporter.ReportError( "Error disconnecting from J1939 network", ex );
				}
			}
		}

		/// <summary>
		/// Responds to the Pause command.
		/// </summary>
		private void OnCommandPause(object src, EventArgs e) {
			if( InvokeRequired ) {
				this.Invoke( new ProcedureDelegate(delegate {
					OnCommandPause( src, e );
				} ) );
				return;
			}

			if( this.dataRecorder.IsPaused ) { this.dataRecorder.StartOrResume(); }
			else if( this.dataRecorder.IsRecording ) { this.dataRecorder.Pause(); }

			this.UpdateToolAndStatusBars();
		}

		/// <summary>
		/// Responds to the Record command.
		/// </summary>
		private void OnCommandRecod(object src, EventArgs e) {
			if( InvokeRequired ) {
				this.Invoke( new ProcedureDelegate(delegate {
					OnCommandRecod( src, e );
				} ) );
				return;
			}

			if( connection.IsConnected ) {
				if( dataRecorder.IsRecording ) {
					StopRecording();
				}
				else {
					try {
						dataRecorder.LoadUserSettings();
						dataRecorder.StartOrResume();
					}
					catch( Exception ex ) {
						ErrorReporter.ReportError( "Could not start the data recorder", ex );
					}
				}
			}
		}

		/// <summary>
		/// Responds to the Close command.
		/// </summary>
		private void OnCommandClose(object src, EventArgs e) {
			if( InvokeRequired ) {
				this.Invoke( new ProcedureDelegate(delegate {
					OnCommandClose( src, e );
				} ) );
				return;
			}
			this.Close();
		}
		#endregion

		#region Connection Handlers

		/// <summary>
		/// Responds to the Connecting event.
		/// </summary>
		private void OnConnectionConnecting(object sender, EventArgs e) {
		}

		/// <summary>
		/// Responds to the Connected event.
		/// </summary>
		private void OnConnectionConnected(object sender, EventArgs e) {
			UpdateAll();
		}

		/// <summary>
		/// Responds to the Disconnecting event.
		/// </summary>
		private void OnConnectionDisconnecting(object sender, EventArgs e) {
			if( !StopRecording() ) {
				CancelEventArgs cancelEventArgs = e as CancelEventArgs;

				if( cancelEventArgs != null )
					cancelEventArgs.Cancel = true;
			}
		}
		/// <summary>
		/// Responds to the Disconnected event.
		/// </summary>
		private void OnConnectionDisconnected(object sender, EventArgs e) {
			ledMIL.Value.AsBoolean = false;
			listCodes.Items.Clear();
			engineData.ResetData();
			UpdateAll();
		}

		private void OnConnectionCANError(object src, CANErrorEventArgs e) {
			ProcedureDelegate del = delegate() {
            PIDMonitor.Utils.IPIDMonitorSettings settings = this.GetService(typeof(IPIDMonitorSettings)) as IPIDMonitorSettings;
            if (settings == null) return;

            string start="CAN Dongle Error (Tool) -\n";

            string CANToolErrors = start + "Internal Code 1 = CAN Dongle Driver Missing/Incorrect\nInternal Code 2 = CAN Dongle Not Plugged In\nInternal Code 3 = Timeout Error - Reset Tool\nInternal Code 4 = Default Error - Reset Tool\nCall Technical Support for other error codes";
            string ReadSpeedErrorMsg = start + "Check engine connection and key is ON";

            switch ((int)e.ErrorCode)
            {
                case 7: //no adapter on selected channel
                    lastCANError = CANToolErrors;
                    break;
                case 29:
                    lastCANError = "No Data Rx on CAN BUS";
                    break;
                case 33:
                // In this channel, the handle is unknown
                // The current CAN handle is not valid or has expired
                case 80:
                    lastCANError = CANToolErrors;
                    break;
                default:
                    lastCANError = "CAN Dongle Error:  " + (int)e.ErrorCode + "\nFor additional help call Example Support Desk at 555-0100;";
                    break;
            }
            if (e.spot == 0x1E)
                lastCANError = ReadSpeedErrorMsg;
            {

#if !DEBUG_DETAILED_ERRORMSG
                if (e.ErrorCode != 10 || e.MessagesRXed > 0)
#endif
                lastCANErrorTime = DateTime.Now;
            }
	    };

	    if( InvokeRequired ) {
		this.Invoke( del );
	    }
	    else {
		del();
	    }
	}

	/// <summary>
	/// Stops recording.
	/// </summary>
	/// <returns>True if recording was successfully stopped.</returns>
	private bool StopRecording() {
			if( dataRecorder.IsRecording || dataRecorder.IsPaused ) {
				switch( MessageBox.Show( this, "Save recorded data?", Application.ProductName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1 ) ) {
					case DialogResult.Cancel:
						return false;
					case DialogResult.No:
						dataRecorder.Stop();
						break;
					case DialogResult.Yes:
						dataRecorder.Stop();
						if( saveRecordingDialog.ShowDialog( this ) == DialogResult.OK ) {
							try {
								dataRecorder.SaveTo( saveRecordingDialog.FileName, Encoding.Default );
							}
							catch( Exception ex ) {
								ErrorReporter.ReportError( "Failed to save recording file", ex );
								return false;
							}
						}
						else {
							return false;
						}
						break;
				}
			}

			dataRecorder.Stop();
			dataRecorder.DiscardData();

			return true;
		}

		#endregion

		#region UI Event Handlers

		#region OnClick
		/// <summary>
		/// Responds to the Click event on the Exit menu item.
		/// </summary>
		private void OnClickExit(object sender, EventArgs e) {
			menuService.GlobalInvoke( PIDMonitorStandardCommands.Close );
		}

		/// <summary>
		/// Responds to the Click event on the Connect menu item.
		/// </summary>
		private void OnClickConnect(object sender, EventArgs e) {
            PIDMonitor.Utils.IPIDMonitorSettings settings = this.GetService(typeof(IPIDMonitorSettings)) as IPIDMonitorSettings;

			menuService.GlobalInvoke( PIDMonitorStandardCommands.Connect );
		}

		/// <summary>
		/// Responds to the Click event on the Disconnect menu item.
		/// </summary>
		private void OnClickDisconnect(object sender, EventArgs e) {
			if( !dataRecorder.IsRecording ) {
				menuService.GlobalInvoke( PIDMonitorStandardCommands.Disconnect );
			}
			else {
				CancelEventArgs cargs = new CancelEventArgs( false );
				this.OnConnectionDisconnecting( this, cargs );
				if( cargs.Cancel ) {
					// Cancel
					return;
				}
				menuService.GlobalInvoke( PIDMonitorStandardCommands.Disconnect );
			}
		}

		/// <summary>
		/// Responds to the Click event on the ConnectionSettings menu item.
		/// </summary>
		private void OnClickConnectionSettings(object sender, EventArgs e) {
			if( !connection.IsConnected ) {
				channelManager.ConfigCANChooser( this );
			}
		}

		/// <summary>
		/// Responds to the Record Settings menu item.
		/// </summary>
		private void OnClickConfigureRecorder(object sender, EventArgs e) {
			if( ShowDialogWithUIService( new RecordingConfigForm() ) == DialogResult.OK ) {
				dataRecorder.LoadUserSettings();
			}
		}

		/// <summary>
		/// Responds to the Click event on the Record menu item.
		/// </summary>
		private void OnClickRecord(object sender, EventArgs e) {
			if( dataRecorder.IsRecording && !connection.IsConnected ) StopRecording();
			menuService.GlobalInvoke( PIDMonitorStandardCommands.Record );
		}

		/// <summary>
		/// Responds to the Click event on the Pause menu item.
		/// </summary>
		private void OnClickPause(object sender, EventArgs e) {
			menuService.GlobalInvoke( PIDMonitorStandardCommands.Pause );
		}

		/// <summary>
		/// Responds to the Click event on the ClearCodes menu item.
		/// </summary>
		private void OnClickClearCodes(object sender, EventArgs e) {
			connection.RequestPGNFrom(65235, 0xFF);
			connection.RequestPGNFrom(65226, 0xFF);
			connection.RequestPGNFrom(65227, 0xFF);
			listCodes.Items.Clear();
			//repeated for fail resilience
			if (Global.ECUType > (int)Global.ECUtypes.S3000) {
				connection.RequestPGNFrom(65235, 0xFF);
				connection.RequestPGNFrom(65226, 0xFF);
				connection.RequestPGNFrom(65227, 0xFF);
				listCodes.Items.Clear();
				connection.RequestPGNFrom(65235, 0xFF);
				connection.RequestPGNFrom(65226, 0xFF);
				connection.RequestPGNFrom(65227, 0xFF);
				listCodes.Items.Clear();
			}
		}

		/// <summary>
		/// Responds to the Click event on the CodeDetails menu item.
		/// </summary>
		private void OnClickCodeDetails(object sender, EventArgs e) {
			mainTabControl.SelectedTab = pageDiagnostics;
		}

		/// <summary>
		/// Responds to the Click event on the ViewToolbar menu item.
		/// </summary>
		private void OnClickViewToolbar(object sender, EventArgs e) {
			toolBar.Visible = viewToolbarMenuItem.Checked;
		}

		/// <summary>
		/// Responds to the Click event on the ViewStatusbar menu item.
		/// </summary>
		private void OnClickViewStatusbar(object sender, EventArgs e) {
			statusBar.Visible = viewStatusbarMenuItem.Checked;
		}

		/// <summary>
		/// Responds to the Click event on the RestoreWindowSize menu item.
		/// </summary>
		private void OnClickRestoreWindowSize(object sender, EventArgs e) {
			WindowState = FormWindowState.Normal;
			Size = this.defaultSize.Value;
			CenterToParent();
		}

		#endregion

		#region Timer Events

		/// <summary>
		/// Responds to updating UI timer periodically.
		/// </summary>
		private void OnUpdateUITimerTick(object sender, EventArgs e) {
			UpdateAll();
		}

		#endregion
		#endregion
		#endregion

		#region UI State Updates

		private void UpdateAll() {
			UpdateToolAndStatusBars();
			UpdateEngineData();
			UpdateDiagnosticCodes();
		}


		/// <summary>
		/// Updates the states of the Tool and Status bars.
		/// </summary>
		private void UpdateToolAndStatusBars() {
			if (Global.ConnStatPrev == 1) {
				menuService.GlobalInvoke(PIDMonitorStandardCommands.Disconnect);
				Global.ConnStatPrev = 3;
			}
			if( !connection.IsConnected ) {
				//enable/disable commands
				connectionConnectMenuItem.Enabled = true;
				connectionDisconnectMenuItem.Enabled = false;
				settingsConnectionMenuItem.Enabled = true;

				toolbarConnectButton.Enabled = true;
				toolbarDisconnectButton.Enabled = false;
				toolbarConnectionSettingsButton.Enabled = true;

				connectionRecordMenuItem.Enabled = true;
				toolbarRecordButton.Enabled = true;

				this.connectionPauseMenuItem.Enabled = this.dataRecorder.IsRecording || this.dataRecorder.IsPaused;
				this.toolbarPauseButton.Enabled = this.dataRecorder.IsRecording || this.dataRecorder.IsPaused;

				toolbarRecordButton.Checked = dataRecorder.IsRecording;
				connectionRecordMenuItem.Checked = dataRecorder.IsRecording;

				this.toolbarPauseButton.Checked = this.dataRecorder.IsPaused;
				this.connectionPauseMenuItem.Checked = this.dataRecorder.IsPaused;

				btnClearCodes.Enabled = false;
				btnCodeDetails.Enabled = false;

				if( dataRecorder.IsPaused ) {
					statusLabel.Text = "Not Connected. Ready. Recording (Paused)";
				}
				else if( dataRecorder.IsRecording ) {
					statusLabel.Text = "Not Connected. Ready. Recording";
				}
				else {
					statusLabel.Text = "Not Connected. Ready";
				}
				statusLabel.DisplayStyle = ToolStripItemDisplayStyle.Text;

				statusLabelError.Text = string.Empty;
				statusLabelECUType.Text = string.Empty;
				statusLabelCalVersion.Text = string.Empty;
				statusLabelComponentID.Text = string.Empty;
				statusLabelEngineSize.Text = string.Empty;
				statusLabelFuelType.Text = string.Empty;
				statusLabelSoftwareID.Text = string.Empty;

			}
			else { //connected states
				connectionConnectMenuItem.Enabled = false;
				connectionDisconnectMenuItem.Enabled = true;
				settingsConnectionMenuItem.Enabled = false;

				toolbarConnectButton.Enabled = false;
				toolbarDisconnectButton.Enabled = true;
				toolbarConnectionSettingsButton.Enabled = false;

				connectionRecordMenuItem.Enabled = true;
				toolbarRecordButton.Enabled = true;

				this.connectionPauseMenuItem.Enabled = this.dataRecorder.IsRecording || this.dataRecorder.IsPaused;
				this.toolbarPauseButton.Enabled = this.dataRecorder.IsRecording || this.dataRecorder.IsPaused;

				toolbarRecordButton.Checked = dataRecorder.IsRecording;
				connectionRecordMenuItem.Checked = dataRecorder.IsRecording;

				this.toolbarPauseButton.Checked = this.dataRecorder.IsPaused;
				this.connectionPauseMenuItem.Checked = this.dataRecorder.IsPaused;
				
				btnClearCodes.Enabled = true;
				btnCodeDetails.Enabled = true;

				statusLabel.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
				if( dataRecorder.IsPaused ) {
					statusLabel.Text = "Recording (Paused)";
					statusLabel.Image = Properties.Resources.PauseRecorderImage;
					statusLabel.ImageTransparentColor = System.Drawing.Color.Black;
				}
				else if( dataRecorder.IsRecording ) {
					statusLabel.Text = "Recording";
					statusLabel.Image = Properties.Resources.RecordImage;
					statusLabel.ImageTransparentColor = System.Drawing.Color.Black;
				}
				else if( Global.ConnStatus != 0 ) {
					statusLabel.Text = "Connected to ECU";
					statusLabel.Image = Properties.Resources.PlayImage;
					statusLabel.ImageTransparentColor = System.Drawing.Color.Black;
				}
				else if( Global.ConnStatPrev == 3 || Global.ConnStatPrev == 2 ) {
					statusLabel.Text = "CAN Dongle Connected. Flashing";
					statusLabel.Image = Properties.Resources.PlayImage;
					statusLabel.ImageTransparentColor = System.Drawing.Color.Black;
				}
				else {
					statusLabel.Text = "CAN Dongle Connected. No msg activity. Check engine connection & Key is ON";
					statusLabel.Image = Properties.Resources.PlayImage;
					statusLabel.ImageTransparentColor = System.Drawing.Color.Black;
				}
                
				if( (DateTime.Now - lastCANErrorTime) > TimeSpan.FromSeconds( 10 ) ) {
					statusLabelError.Text = string.Empty;
				}
				else {
					statusLabelError.Text = lastCANError;
				}

				statusLabelCalVersion.Text = engineData.CalibrationVersion;
				if (Global.ECUType == (int)Global.ECUtypes.S3000) {
					statusLabelCalVersion.Text = engineData.CalibrationVersion;
					statusLabelECUType.Text = "S3000";
					statusLabelComponentID.Text = string.Join(" ", engineData.ComponentID ?? new string[] {});
				}
				else if (Global.ECUType > (int)Global.ECUtypes.Unknown) {
					if (Global.ECUType == (int)Global.ECUtypes.A36) {
						string A36calva = engineData.CalibrationID.ToString();
						if (A36calva.Length > 9)
							statusLabelCalVersion.Text = A36calva.Substring(0, 9);
						statusLabelECUType.Text = "A36B";
					}
					else if( engineData.CalibrationVersion.Length > 0 ) {
						for( int i = 0; i < 16 && i < engineData.CalibrationVersion.Length; i++ ) {
							if( engineData.CalibrationVersion[i] == (char)0 ) {
								statusLabelCalVersion.Text = engineData.CalibrationVersion.Substring( 0, i );
								break;
							}
						}
					}
					
					if (Global.ECUType == (int)Global.ECUtypes.MEFI5) statusLabelECUType.Text = "MEFI 5";
					else if (Global.ECUType == (int)Global.ECUtypes.MEFI6) statusLabelECUType.Text = "MEFI 6";
					statusLabelComponentID.Text = string.Join(" ", engineData.EcuId ?? new string[] {});
					
				}
				if( engineData.EngineSize == 0 )
					statusLabelEngineSize.Text = string.Empty;
				else
					statusLabelEngineSize.Text = engineData.EngineSize.ToString( "0.0" );

				statusLabelFuelType.Text = engineData.FuelType;
				statusLabelSoftwareID.Text = engineData.SoftwareID;
			}
		}


		/// <summary>
		/// Updates the list of faults being displayed in the listview.  Adds new faults and removes inactive faults
		/// </summary>
		private void UpdateDiagnosticCodes() {

			if( !connection.IsConnected ) {
				ledMIL.Value.AsBoolean = false;
				listCodes.Items.Clear();
			}
			else {
				ledMIL.Value.AsBoolean = diagnosticsControl.MILState;

				List<TroubleCodeDisplay> diagnostics = diagnosticsControl.AllActiveCodes;
				List<TroubleCodeDisplay> toRemove = new List<TroubleCodeDisplay>();

				foreach( TroubleCodeDisplay code in listCodes.Items ) {
					if( !diagnostics.Contains( code ) ) toRemove.Add( code );
				}

				foreach( TroubleCodeDisplay code in toRemove ) {
					listCodes.Items.Remove( code );
				}

				foreach( TroubleCodeDisplay code in diagnostics ) {
					if( !listCodes.Items.Contains( code ) ) {
						listCodes.Items.Add( code );
					}
				}
			}
		}
        #endregion

	}
}
