/*
 * Receives text commands through a Windows mailslot and turns them into TSC1 control mode,
 * setpoint and connection actions in the host application. The constructor gets the user
 * interface, TSC1 sender and menu command services, registers a File menu command that starts and
 * stops the mailslot server, and invokes that command once. Each received message has a 4-byte
 * header followed by ASCII text. OnReceiveMessage removes the header and an optional trailing zero
 * byte, then passes the text to ProcessCommand, which acts only on the field after a single tab.
 * Problems found while handling commands are shown through the user interface service instead of
 * being thrown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;

using PIDMonitor.Extensibility;

using System.ComponentModel.Design;
using SelleZo.CAN;

namespace PIDMonitor.MailslotServer
{
	[PIDMonitorExtender("TSC1 Maislot Server")]
	[ToolboxBitmap(typeof(TSC1MaislotExtender))]
	public class TSC1MaislotExtender : Component
	{
		private SelleZo.Utils.MailslotServer mailslotServer;

		private ITSC1SenderService _tsc1;
		private IUserInterfaceService _ui;
		private IMenuCommandService _menuCommandSvc;
		private PIDMonitorMenuCommand _menuCommand;

		#region Designer Code

		public TSC1MaislotExtender(IContainer container)
		{
			// Component.GetService returns null until the component is sited, and adding it to the
			// container sites it, so this must come before the service lookups.
			container.Add(this);

			// This must run before the Invoke below, because OnStartCommand uses mailslotServer.
			InitializeComponent();

			_ui = GetService(typeof(IUserInterfaceService)) as IUserInterfaceService;
			_tsc1 = GetService(typeof(ITSC1SenderService)) as ITSC1SenderService;
			_menuCommandSvc = GetService(typeof(IMenuCommandService)) as IMenuCommandService;

			if (_ui == null)
			{
				throw new NullReferenceException("Failed to acquire the IUserInterface service");
			}

			if (_tsc1 == null)
			{
				throw new NullReferenceException("Failed to acquire the ITSC1Sender service");
			}

			if (_menuCommandSvc == null)
			{
				throw new NullReferenceException("Failed to acquire the IMenuCommandService service");
			}

			Guid SetupMonitorGuid = new Guid("{c344fe7e-a1f9-484f-80f3-fde5dec7424b}");
			CommandID SetupMonitorCommandID = new CommandID(SetupMonitorGuid, 0x1);
			_menuCommand = new PIDMonitorMenuCommand(OnStartCommand,
				SetupMonitorCommandID, PIDMonitorMenu.File, "Start Mailslot Server");
			_menuCommandSvc.AddCommand(_menuCommand);

			// Invoking the command runs OnStartCommand immediately, so the server toggles once
			// without waiting for the user.
			_menuCommand.Invoke();

		}

		/// <summary>
		/// The menu text follows the server state, so the next click does the opposite. If Start or
		/// Stop throws, the text assignment is skipped and the error is shown instead.
		/// </summary>
		private void OnStartCommand(object src, EventArgs e)
		{
			try
			{
				if (mailslotServer.IsStarted)
				{
					mailslotServer.Stop();
					_menuCommand.Text = "Start Mailslot Server";
				}
				else
				{
					mailslotServer.Start();
					_menuCommand.Text = "Stop Mailslot Server";
				}
			}
			catch (Exception ex)
			{
				_ui.ShowError(ex);
			}
		}

		private void ProcessCommand(String theCommand)
		{
			try
			{
				Char[] theTab = new Char[] { '\t' };
				// For example, "x\tspeed 1500" splits into two fields, and the second becomes
				// ["speed", "1500"]. Text with no tab or with several tabs is ignored without any
				// message. A double space creates an empty entry, which makes the length checks
				// below fail.
				string[] command = theCommand.Split(theTab);
				if (command.Length != 2) return;
				Char[] theSpace = new Char[] { ' ' };
				string[] cmdString = command[1].Split(theSpace);
				// Split always returns at least one element, so index 0 exists. Lowercasing makes
				// the keywords case-insensitive.
				string cmd = cmdString[0].ToLower();
				switch (cmd)
				{
					case "start":
					case "activate":
						if (cmdString.Length == 2)
						{
							// An unrecognised mode word leaves mode at Disable. After the error is
							// shown, no connect is issued and the sender is still set to Disable.
							TSC1ControlMode mode = TSC1ControlMode.Disable;
							switch (cmdString[1].ToLower())
							{
								case "speed":
									mode = TSC1ControlMode.Speed;
									break;

								case "torque":
									mode = TSC1ControlMode.Torque;
									break;

								case "limit":
									mode = TSC1ControlMode.SpeedTorqueLimit;
									break;

								default:
									_ui.ShowError("Invalid control mode in Start command");
									break;
							}
							if (mode != TSC1ControlMode.Disable)
							{
								// A connection is requested before any real control mode is
								// applied.
								_menuCommandSvc.GlobalInvoke(PIDMonitorStandardCommands.Connect);
							}
							_tsc1.SetTSC1Mode(mode);
						}
						else
						{
							_ui.ShowError("Start command takes one parameter");
						}
						break;

					case "stop":
						if (cmdString.Length == 1)
						{
							_tsc1.SetTSC1Mode(TSC1ControlMode.Disable);
						}
						else
						{
							_ui.ShowError("Stop command invoked with parameters");
						}
						break;

					case "die":
						if (cmdString.Length == 1)
						{
							_menuCommandSvc.GlobalInvoke(PIDMonitorStandardCommands.Close);
						}
						else
						{
							_ui.ShowError("Die command invoked with parameters");
						}
						break;

					case "torque":
						if (cmdString.Length == 2)
						{
							try
							{
								// The value is rounded to the nearest integer, so "12.6" gives 13
								// and is accepted. A value such as "130" falls outside -125 to 125
								// and is rejected.
								int tq = (int)Math.Round(Double.Parse(cmdString[1]));
								if ((tq >= -125) && (tq <= 125))
								{
									_tsc1.SetTSC1TorqueSetpoint(tq);
								}
								else
								{
									_ui.ShowError("Torque command has invalid torque parameter (out of range)");
								}
							}
							catch (FormatException fe)
							{
								_ui.ShowError(fe, "Torque command has invalid torque parameter format");
							}
							catch (OverflowException oe)
							{
								_ui.ShowError(oe, "Torque command has invalid torque parameter");
							}
						}
						else
						{
							_ui.ShowError("Torque command takes only one parameter");
						}
						break;

					case "speed":
						if (cmdString.Length == 2)
						{
							try
							{
								int spd = (int)Math.Round(Double.Parse(cmdString[1]));
								// The accepted speed range depends on Global.ECUType: 0 allows 0
								// to 3000 and 3 allows 0 to 3600. For example, "3200" passes only
								// when ECUType is 3. Any other ECUType rejects every speed.
								if ((spd >= 0) && (spd <= 3000) && (Global.ECUType == 0))
								{
									_tsc1.SetTSC1SpeedSetpoint(spd);
								}
								else if ((spd >= 0) && (spd <= 3600) && (Global.ECUType == 3))
								{
									_tsc1.SetTSC1SpeedSetpoint(spd);
								}
								else
								{
									_ui.ShowError("Speed command has invalid speed parameter (out of range)");
								}
							}
							catch (FormatException fe)
							{
								_ui.ShowError(fe, "Speed command has invalid speed parameter format");
							}
							catch (OverflowException oe)
							{
								_ui.ShowError(oe, "Speed command has invalid speed parameter");
							}
						}
						else
						{
							_ui.ShowError("Speed command takes only one parameter");
						}
						break;

					case "connect":
						try
						{
							_menuCommandSvc.GlobalInvoke(PIDMonitorStandardCommands.Connect);
						}
						catch (Exception ex)
						{
							_ui.ShowError(ex, "Failed to activate connection");
						}
						break;

					case "disconnect":
						try
						{
							_menuCommandSvc.GlobalInvoke(PIDMonitorStandardCommands.Disconnect);
						}
						catch (Exception ex)
						{
							_ui.ShowError(ex, "Failed to close connection");
						}
						break;

					default:
						_ui.ShowError("Received invalid command");
						break;
				}
			}
			catch (Exception ex)
			{
				// Any other exception, such as one from the start, stop or die service calls, is
				// shown here and does not reach OnReceiveMessage.
				_ui.ShowError(ex, "Error while processing command");
			}
		}

		private void OnReceiveMessage(object sender, SelleZo.Utils.MailslotEventArgs e)
		{
			Decoder decoder = Encoding.ASCII.GetDecoder();

			// A message with no text after the 4-byte header carries no command.
			if (e.Data.Length <= 4) return;

			// Both header fields are little-endian, so the bytes 0x34 followed by 0x12 give
			// 0x1234.
			ushort _MessageId = (ushort)((e.Data[0] << 0) | (e.Data[1] << 8));
			ushort _Timeout = (ushort)((e.Data[2] << 0) | (e.Data[3] << 8));

			int _Count = e.Data.Length - 4;
			// A terminating zero byte is not decoded. For example, a 10-byte message ending in 0
			// yields 5 text bytes.
			if (e.Data[e.Data.Length - 1] == 0) _Count--;
			int charCount = decoder.GetCharCount(e.Data, 4, _Count);
			char[] theChars = new char[charCount];
			decoder.GetChars(e.Data, 4, _Count, theChars, 0);
			ProcessCommand(new string(theChars));
		}

		protected override void Dispose(bool disposing)
		{
			// The mailslot server is constructed with this container, so it is disposed together
			// with the container.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// This sets the local mailslot name and subscribes OnReceiveMessage. No message reaches
		/// ProcessCommand until this has run.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mailslotServer = new SelleZo.Utils.MailslotServer( this.components);
			//
			// mailslotServer
			//
			this.mailslotServer.MailslotName = "\\\\.\\mailslot\\TSC1Sender";
			this.mailslotServer.ReceiveMessage += new EventHandler<SelleZo.Utils.MailslotEventArgs>(this.OnReceiveMessage);
		}

		private System.ComponentModel.IContainer components = null;
		#endregion
	}
}
