/*
 * Starts the program through ProgramHost, plays a controller with Play, and drives the main window
 * by clicking menu items and reading its private fields by reflection. Click queues each click
 * with BeginInvoke, and Answer closes any message box the click raises. Until and Answer poll, so
 * each assertion waits on the asynchronous bus and UI work. The tests cover engine data and
 * gauges, automatic type detection with and without an answer, the channel chooser, and manual A36
 * selection saved to user.config.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using PIDMonitor.Diagnostics;
using SelleZo.CAN;
using Xunit;
using static PIDMonitor.Tests.Members;

namespace PIDMonitor.Tests
{
	/// <summary>
	/// The main window's monitoring jobs as Program joins them, against a controller played at
	/// address 0 on virtual channel 0: connect and show its engine data, detect its type, select
	/// a type by hand.
	/// </summary>
	[Collection("Program")]
	public class MonitorTests
	{
		/// <summary>Engine data value, gauge pointer 0 and status text, read on the window's thread.</summary>
		static string Read(Form f, string value, string gauge)
		{
			object pointers = Get(Field<object>(f, gauge), "Pointers");
			// Pointers is read through its "Item" indexer with index 0, the first pointer.
			object pointer = pointers.GetType().GetProperty("Item").GetValue(pointers, new object[] { 0 });
			// The result is "value pointer status", for example "1650 1650 Connected to ECU".
			return Get(Field<object>(f, "engineData"), value) + " " + Get(Get(pointer, "Value"), "AsDouble") + " "
				+ Field<ToolStripStatusLabel>(f, "statusLabel").Text;
		}

		static string[] Pages(Form f)
		{
			return Field<Control>(f, "mainTabControl").Controls.Cast<Control>().Select(c => c.Text).ToArray();
		}

		static bool Connected(Form f)
		{
			return (bool)Get(Field<object>(f, "connection"), "IsConnected");
		}

		/// <summary>Clicks a menu item after the current call returns, so a question it asks does not block.</summary>
		static int Click(Form f, string item)
		{
			f.BeginInvoke(new Action(Field<ToolStripMenuItem>(f, item).PerformClick));
			return 0;
		}

		/// <summary>Answers the message box the program shows (MessageBox.Show) and returns its text.</summary>
		static string Answer(ProgramHost program, DialogResult result, int timeout = 5000)
		{
			// Retries every 100 ms until the timeout, then returns null.
			for (DateTime until = DateTime.Now.AddMilliseconds(timeout); DateTime.Now < until; Thread.Sleep(100))
			{
				string text = program.OnWindow(result, (f, r) =>
				{
					// Any open form other than the main window is taken as the box.
					Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x != f);
					if (box == null)
						return null;
					// The text comes from the non-public msgbox_text field when the box's type has
					// one; otherwise the form's title is used.
					FieldInfo message = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
					// Setting DialogResult on the modal box closes it.
					box.DialogResult = r;
					return message != null ? (string)message.GetValue(box) : box.Text;
				});
				if (text != null)
					return text;
			}
			return null;
		}

		static void Until(Func<bool> done, int timeout = 5000)
		{
			// Returns on timeout without failing; the assertion that follows reports the failure.
			for (DateTime until = DateTime.Now.AddMilliseconds(timeout); !done() && DateTime.Now < until; )
				Thread.Sleep(50);
		}

		/// <summary>
		/// The played controller answers requests for EEC1 (1650 rpm) and ET1 (88 °C), and the
		/// identity request when an ECUID is given.
		/// </summary>
		static void Play(BusNode node, string ecuId)
		{
			node.Answer = (n, frame) =>
			{
				if (frame.Pgn != 0xEA00 || frame.Destination != 0)
					return;
				int pgn = frame.Data[0] | frame.Data[1] << 8 | frame.Data[2] << 16;
				// EEC1 engine speed sits in bytes 3–4 at 0.125 rpm per bit: 0x3390 is 13200, which
				// gives 1650 rpm.
				if (pgn == 61444)
					n.SendPGN(pgn, 0, new byte[] { 0xF1, 125 + 38, 125 + 42, 0x90, 0x33, 0xFF, 0xFF, 0xFF }, 255, 3);
				else if (pgn == 65262)
					n.SendPGN(pgn, 0, new byte[] { 40 + 88, 40 + 31, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF });
				else if (pgn == 64965 && ecuId != null)
					n.SendPGN(pgn, 0, Encoding.ASCII.GetBytes(ecuId));
			};
		}

		[Fact]
		public void ConnectShowsEngineSpeedAndCoolantTemperatureAndDisconnectStopsIt()
		{
			using (BusNode node = new BusNode())
			using (ProgramHost program = new ProgramHost(null, ProgramHost.OnBus("S3000", "Manual")))
			{
				Play(node, null);
				program.OnWindow(f => Click(f, "connectionConnectMenuItem"));
				// A PGN 0xEE00 (address claimed) frame from 0xF9 shows that the program has joined
				// the bus.
				Assert.NotNull(node.Wait(frame => frame.Pgn == 0xEE00 && frame.Source == 0xF9));

				// Waits for the coolant reading first, because values arrive asynchronously.
				Until(() => program.OnWindow(f => Read(f, "CoolantTemp", "gaugeCoolantTemp")) == "88 88 Connected to ECU");
				Assert.Equal("1650 1650 Connected to ECU", program.OnWindow(f => Read(f, "EngineSpeed", "gaugeEngineSpeed")));
				Assert.Equal("88 88 Connected to ECU", program.OnWindow(f => Read(f, "CoolantTemp", "gaugeCoolantTemp")));
				Assert.Equal("S3000", program.OnWindow(f => Field<ToolStripStatusLabel>(f, "statusLabelECUType").Text));
				Assert.False(program.OnWindow(f => Field<ToolStripButton>(f, "toolbarConnectButton").Enabled));
				Assert.True(program.OnWindow(f => Field<ToolStripMenuItem>(f, "connectionDisconnectMenuItem").Enabled));

				program.OnWindow(f => Click(f, "connectionDisconnectMenuItem"));
				Until(() => !program.OnWindow(f => Connected(f)));
				// After the disconnect settles, recorded frames are cleared. The next 700 ms must
				// carry no frame from 0xF9, which shows that polling has stopped.
				Thread.Sleep(300);
				node.Clear();
				Thread.Sleep(700);
				Assert.Empty(node.Received(frame => frame.Source == 0xF9));
				// Both the engine data and the gauge drop to 0, and the status returns to ready.
				Assert.Equal("0 0 Not Connected. Ready", program.OnWindow(f => Read(f, "EngineSpeed", "gaugeEngineSpeed")));
				Assert.True(program.OnWindow(f => Field<ToolStripButton>(f, "toolbarConnectButton").Enabled));
			}
		}

		[Fact]
		public void AutoDetectTakesTheTypeTheControllerAnswersAndShowsItsModuleTab()
		{
			using (BusNode node = new BusNode())
			using (ProgramHost program = new ProgramHost(null, ProgramHost.OnBus("Unknown", "Auto")))
			{
				// The fourth identification field names MEFI6, which the test expects to become
				// type 2.
				Play(node, "PN12345*SN0001*Engine*Controls MEFI6*Maker*");
				program.OnWindow(f => Click(f, "connectionConnectMenuItem"));

				Assert.Equal("ECU type MEFI6 detected.", Answer(program, DialogResult.OK));
				Until(() => program.OnWindow(f => Connected(f)));
				Assert.Equal(2, program.OnWindow(f => Global.ECUType));
				// After detection the selection mode is Manual.
				Assert.Equal((int)Global.ECUselectModes.Manual, program.OnWindow(f => Global.ECUSelectMode));
				Assert.Contains("MEFI 6", program.OnWindow(f => Pages(f)));
				Assert.True(program.OnWindow(f => Connected(f)));
				// The trouble code names are the detected type's: MEFI 6 calls SPN 102 FMI 4 what A36 calls "TMAP Voltage Low".
				Assert.Equal("MAP Voltage Low", program.OnWindow(f => DiagnosticInfo.Default.Diagnostics.FindBySPNFMI(102, 4)["FaultName"]));
			}
		}

		[Fact]
		public void AutoDetectWithoutAnAnswerDisconnectsAndLeavesTheTypeUnknown()
		{
			using (BusNode node = new BusNode())
			using (ProgramHost program = new ProgramHost(null, ProgramHost.OnBus("Unknown", "Auto")))
			{
				Play(node, null);
				program.OnWindow(f => Click(f, "connectionConnectMenuItem"));

				// Waits up to 30 s, because the program's own timeout is 15 s.
				Assert.StartsWith("Timeout 15 sec expired", Answer(program, DialogResult.OK, 30000));
				Assert.False(program.OnWindow(f => Connected(f)));
				// -1 is the unknown type.
				Assert.Equal(-1, program.OnWindow(f => Global.ECUType));
				Assert.DoesNotContain("MEFI 6", program.OnWindow(f => Pages(f)));
			}
		}

		[Fact]
		public void SettingsConnectionOpensOnTheSavedChannelAndOKKeepsIt()
		{
			using (ProgramHost program = new ProgramHost(null, ProgramHost.OnBus("S3000", "Manual")))
			{
				program.OnWindow(f => Click(f, "settingsConnectionMenuItem"));
				string shown = null;
				Until(() => (shown = program.OnWindow(f =>
				{
					Form chooser = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == "CANChooserInternal");
					if (chooser == null)
						return null;
					ListBox channels = Field<ListBox>(Field<Control>(chooser, "channelChooser"), "lbChannels");
					Button ok = Field<Button>(chooser, "btnOK");
					string text = channels.SelectedIndex + " " + ok.Enabled;
					// OK is pressed only if it is enabled; otherwise the chooser is closed so the
					// test cannot hang.
					if (ok.Enabled)
						ok.PerformClick();
					else
						chooser.Close();
					return text;
				})) != null);
				Assert.Equal("0 True", shown);
				// Waits until only the main window is open.
				Until(() => program.OnWindow(f => Application.OpenForms.Count) == 1);
				Assert.Equal("Kvaser 0", program.OnWindow(f => Get(Field<object>(f, "channelManager"), "Device") + " " + Get(Field<object>(f, "channelManager"), "Channel")));
			}
		}

		[Fact]
		public void SelectingA36ChangesTheTypeItsModuleTabAndTheSavedSetting()
		{
			using (ProgramHost program = new ProgramHost(null, ProgramHost.OnBus("S3000", "Manual")))
			{
				program.OnWindow(f => Click(f, "A36StripMenuItem"));
				Assert.StartsWith("You have just selected Manually Select ECU type mode, and A36", Answer(program, DialogResult.OK));
				// 3 is the A36 type.
				Until(() => program.OnWindow(f => Global.ECUType) == 3);
				Assert.Equal(3, program.OnWindow(f => Global.ECUType));
				Assert.Equal("A36", program.OnWindow(f => Pages(f)).Last());
				// The program is closed first, and user.config is read only afterwards.
				program.Close();

				XmlDocument userConfig = new XmlDocument();
				userConfig.Load(Path.Combine(program.SettingsFolder, "user.config"));
				XmlElement ecu = (XmlElement)userConfig.SelectSingleNode("/configuration/userSettings/ecuSettings");
				Assert.Equal("A36", ecu.GetAttribute("ecuType"));
				Assert.Equal("Manual", ecu.GetAttribute("ecuSelectMode"));
			}
		}
	}
}
