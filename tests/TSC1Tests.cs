using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PIDMonitor.Extensibility;
using Xunit;

namespace PIDMonitor.Tests
{
	/// <summary>
	/// The TSC1 tab as the program joins it: the control's frames go out on the virtual bus
	/// (PGN 0, from the program's claimed address to the engine) every 10 ms while it is active.
	/// </summary>
	[Collection("Program")]
	public class TSC1Tests
	{
		static object Field(object owner, string name)
		{
			return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		}

		/// <summary>Starts the program on the bus, connects it and waits for its address claim.</summary>
		static ProgramHost Connected(BusNode node)
		{
			ProgramHost program = new ProgramHost(null, ProgramHost.OnBus());
			program.OnWindow(f => { ((ToolStripMenuItem)Field(f, "connectionConnectMenuItem")).PerformClick(); return 0; });
			Assert.True(node.Wait(fr => fr.Pgn == 0xEE00).HasValue);
			Thread.Sleep(500);
			return program;
		}

		/// <summary>The TSC1 frames heard within half a second from now.</summary>
		static BusNode.Frame[] Frames(BusNode node)
		{
			node.Clear();
			Thread.Sleep(500);
			return node.Received(fr => fr.Pgn == 0);
		}

		[Fact]
		public void TheTabSendsSpeedAndTorqueRequestsEvery10msUntilSwitchedOff()
		{
			using (BusNode node = new BusNode())
			using (ProgramHost program = Connected(node))
			{
				// The user sets 1500 rpm and 50 % on the track bars, keeps "Speed Control" and
				// clicks the switch on.
				program.OnWindow(f =>
				{
					object tsc1 = Field(f, "tsc1SenderCtrl");
					((TrackBar)Field(tsc1, "trackBarSpeedSetpoint")).Value = 1500;
					((TrackBar)Field(tsc1, "trackBarTorqueSetpoint")).Value = 50;
					Control sw = (Control)Field(tsc1, "switchActive");
					sw.GetType().GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(sw, new object[] { EventArgs.Empty });
					return 0;
				});
				BusNode.Frame[] frames = Frames(node);
				Assert.InRange(frames.Length, 10, 60);
				BusNode.Frame tsc1Frame = frames.Last();
				Assert.Equal(BusNode.Id(3, 0, 0, tsc1Frame.Source), tsc1Frame.Id);
				Assert.NotEqual(0xFE, tsc1Frame.Source);
				// Mode 1 (speed), request pin, priority 3; 1500 rpm = 12000 = 0x2EE0 at 0.125 rpm/bit;
				// 50 % + 125 = 175.
				Assert.Equal(new byte[] { 0xF5, 0xE0, 0x2E, 175, 0xFF, 0xFF, 0xFF, 0xFF }, tsc1Frame.Data);

				program.OnWindow(f => { ((ComboBox)Field(Field(f, "tsc1SenderCtrl"), "comboBoxMode")).SelectedIndex = 1; return 0; });
				Assert.Equal(0xF6, Frames(node).Last().Data[0]);

				// Switching off sends the disabled mode once and then nothing.
				program.OnWindow(f =>
				{
					Control sw = (Control)Field(Field(f, "tsc1SenderCtrl"), "switchActive");
					sw.GetType().GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(sw, new object[] { EventArgs.Empty });
					return 0;
				});
				Assert.True(node.Wait(fr => fr.Pgn == 0 && fr.Data[0] == 0xF4, 1000).HasValue);
				Assert.Empty(Frames(node));
			}
		}

		[Fact]
		public void APlugInDrivesTheSameFramesThroughITSC1SenderService()
		{
			using (BusNode node = new BusNode())
			using (ProgramHost program = Connected(node))
			{
				program.OnWindow(f =>
				{
					ITSC1SenderService tsc1 = (ITSC1SenderService)((IServiceProvider)f).GetService(typeof(ITSC1SenderService));
					tsc1.SetTSC1SpeedSetpoint(1500);
					tsc1.SetTSC1Mode(TSC1ControlMode.Speed);
					return 0;
				});
				Assert.Equal(new byte[] { 0xF5, 0xE0, 0x2E, 125, 0xFF, 0xFF, 0xFF, 0xFF }, Frames(node).Last().Data);

				// The user types 2000 rpm (16000 = 0x3E80) into the edit box; the plug-in's 1500
				// then replaces it, though the track bar stood at 1500 before the edit.
				program.OnWindow(f =>
				{
					TextBox edit = (TextBox)Field(Field(f, "tsc1SenderCtrl"), "editSpeedSetpoint");
					edit.Text = "2000";
					edit.GetType().GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(edit, new object[] { new KeyPressEventArgs('\r') });
					return 0;
				});
				Assert.Equal(new byte[] { 0xF5, 0x80, 0x3E }, Frames(node).Last().Data.Take(3).ToArray());
				program.OnWindow(f =>
				{
					((ITSC1SenderService)((IServiceProvider)f).GetService(typeof(ITSC1SenderService))).SetTSC1SpeedSetpoint(1500);
					return 0;
				});
				Assert.Equal(new byte[] { 0xF5, 0xE0, 0x2E }, Frames(node).Last().Data.Take(3).ToArray());

				// Out of the control's range: the setter refuses it and the frames keep 1500 rpm.
				string refused = program.OnWindow(f =>
				{
					ITSC1SenderService tsc1 = (ITSC1SenderService)((IServiceProvider)f).GetService(typeof(ITSC1SenderService));
					try { tsc1.SetTSC1SpeedSetpoint(9000); }
					catch (ArgumentException ex) { return ex.ParamName; }
					return null;
				});
				Assert.Equal("value", refused);
				Assert.Equal(new byte[] { 0xF5, 0xE0, 0x2E, 125 }, Frames(node).Last().Data.Take(4).ToArray());

				program.OnWindow(f =>
				{
					((ITSC1SenderService)((IServiceProvider)f).GetService(typeof(ITSC1SenderService))).SetTSC1Mode(TSC1ControlMode.Disable);
					return 0;
				});
				Assert.True(node.Wait(fr => fr.Pgn == 0 && fr.Data[0] == 0xF4, 1000).HasValue);
				Assert.Empty(Frames(node));
			}
		}
	}
}
