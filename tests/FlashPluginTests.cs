using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SelleZo.AFS.FlashLoader;
using SelleZo.CAN;
using SelleZo.J1939;
using SelleZo.S3000;
using SelleZo.Utils;
using Xunit;
using static PIDMonitor.Tests.Members;

namespace PIDMonitor.Tests
{
	/// <summary>
	/// The flash plug-ins' wizards driven to the end on virtual CAN channel 0, the tool at 0xFA and
	/// the controller (address 0) played through canlibCLSNET: Flash S3000 from the program's Tools
	/// menu, the AFS read-calibration wizard as its command hands it the connection.
	/// </summary>
	[Collection("Program")]
	public class FlashPluginTests
	{
		/// <summary>
		/// Drives the wizard that find gives once it is shown, by its pages: fills the file box,
		/// presses Next up to the read or flash page, and closes the form on the finish or error
		/// page, whose name it returns. show opens the wizard and returns when it is closed. Only
		/// Windows Forms types and reflection: it also runs in the program's domain.
		/// </summary>
		static string Drive(Func<Form> find, string fileBox, string file, Action show)
		{
			string end = null;
			Stopwatch sw = Stopwatch.StartNew();
			using (System.Windows.Forms.Timer t = new System.Windows.Forms.Timer())
			{
				t.Interval = 50;
				t.Tick += delegate
				{
					Form w = find();
					if (w == null || !w.Visible)
						return;
					Control wizard = w.Controls.Find("wizard", true)[0], box = w.Controls.Find(fileBox, true)[0];
					string page = ((Control)wizard.GetType().GetProperty("SelectedPage").GetValue(wizard, null)).Name;
					if (page == "pageFinish" || page == "pageError" || sw.ElapsedMilliseconds > 60000)
					{
						end = page;
						t.Stop();
						w.Close();
						return;
					}
					if (box.Visible)
						box.Text = file;
					else if (page != "pageWelcome" && page != "pageReady")
						return;
					wizard.GetType().GetMethod("Next").Invoke(wizard, null);
				};
				t.Start();
				show();
			}
			return end;
		}

		[Fact]
		public void FlashS3000Command_FlashesTheImageThroughTheWizard_AndTheMonitorReconnects()
		{
			using (S3000FlashTests.S3000 ecu = new S3000FlashTests.S3000())
			using (ProgramHost program = new ProgramHost(null, ProgramHost.OnBus()))
			{
				S3KImage image = S3000FlashTests.Image(5.7);
				string file = Path.Combine(program.DataFolder, "flash.s3k");
				image.WriteFile(file, "");

				string[] run = program.OnWindow(file, (f, path) =>
				{
					Field<ToolStripMenuItem>(f, "connectionConnectMenuItem").PerformClick();
					object monitor = Field<object>(f, "connection");
					PropertyInfo isConnected = monitor.GetType().GetProperty("IsConnected");
					object before = isConnected.GetValue(monitor, null);

					ToolStripItem command = Field<ToolStripMenuItem>(f, "toolsMenuItem").DropDownItems
						.Cast<ToolStripItem>().First(i => i.Text == "Flash S3000...");
					string end = Drive(() => Application.OpenForms.Cast<Form>().FirstOrDefault(w => w.Name == "S3000FlashWizard"), "txtS3KFile", path, command.PerformClick);
					return new[] { before.ToString(), end, isConnected.GetValue(monitor, null).ToString() };
				});

				Assert.Equal(new[] { "True", "pageFinish", "True" }, run);
				foreach (S3KSection section in image.Sections)
					Assert.Equal(section.GetData(), ecu.Read(section));
			}
		}

		// the calibration zone in the A36 line of the shipped ECUList.csv (A36, code start, code end,
		// calibration start, calibration end)
		static readonly int[] Zone = File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ECUList.csv"))
			.First(l => l.StartsWith("A36,")).Split(',').Skip(3).Select(s => Convert.ToInt32(s.Trim(), 16)).ToArray();

		static byte Cal(int address)
		{
			return (byte)(address * 7 + (address >> 9));
		}

		/// <summary>
		/// Plays the A36 for memory reads: DM15 proceed and the data in a DM16 by RTS/CTS, then DM15
		/// completed after the tool's end of message; or DM15 failed when it refuses.
		/// </summary>
		static Action<BusNode, BusNode.Frame> A36(bool refuse)
		{
			byte[] dm16 = null;
			return (node, f) =>
			{
				byte[] d = f.Data;
				if (f.Source != 0xFA || f.Destination != 0)
					return;
				if (f.Pgn == 0xD900 && ((d[1] >> 1) & 7) == 1)
				{
					int length = d[0] | ((d[1] & 0xE0) << 3), address = BitConverter.ToInt32(d, 2);
					if (refuse)
					{
						node.Send(BusNode.Id(6, 0xD800, 0xFA, 0), 0, 5 << 1 | 1, 0x02, 0x00, 0x00, 0xFF, 0xFF, 0xFF);
						return;
					}
					node.Send(BusNode.Id(6, 0xD800, 0xFA, 0), (byte)length, (byte)(((length >> 3) & 0xE0) | 1), 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF);
					dm16 = new[] { (byte)length }.Concat(Enumerable.Range(address, length).Select(Cal)).ToArray();
					node.Send(BusNode.Id(7, 0xEC00, 0xFA, 0), 16, (byte)dm16.Length, (byte)(dm16.Length >> 8), (byte)((dm16.Length + 6) / 7), 0xFF, 0x00, 0xD7, 0x00);
				}
				else if (f.Pgn == 0xEC00 && d[0] == 17)
					for (int p = d[2]; p < d[2] + d[1]; p++)
						node.Send(BusNode.Id(7, 0xEB00, 0xFA, 0), new[] { (byte)p }.Concat(dm16.Concat(Enumerable.Repeat((byte)0xFF, 7)).Skip((p - 1) * 7).Take(7)).ToArray());
				else if (f.Pgn == 0xEC00 && d[0] == 19)
					node.Send(BusNode.Id(6, 0xD800, 0xFA, 0), 0, 4 << 1 | 1, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF);
			};
		}

		static string ReadCalibration(bool refuse, string file)
		{
			IChannel channel = new CANChannelManager();
			((CANChannelManager)channel).Device = "Kvaser";
			((CANChannelManager)channel).Channel = "0";
			using (BusNode a36 = new BusNode())
			using (ReadCalibrationAFSWizard w = new ReadCalibrationAFSWizard())
			{
				a36.Answer = A36(refuse);
				// as ReadAFSCalibrationExtender hands it over
				w.Connection = new Connection();
				w.Connection.Address = 250;
				w.Connection.Channel = channel;
				string end = Drive(() => w, "txtHexFile", file, () => w.ShowDialog());
				Assert.False(channel.IsConnected);
				return end;
			}
		}

		[Fact]
		public void ReadCalibrationWizard_SavesTheA36CalibrationZoneAsIntelHex()
		{
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".hex");
			Assert.Equal("pageFinish", ReadCalibration(false, file));

			HexFile hex = new HexFile();
			hex.ReadFile(file);
			File.Delete(file);
			Assert.Single(hex.Sections);
			Assert.Equal(Zone[0], hex.Sections[0].BaseAddress);
			Assert.Equal(Enumerable.Range(Zone[0], Zone[1] - Zone[0]).Select(Cal), hex.Sections[0].Data);
		}

		[Fact]
		public void ReadCalibrationWizard_EndsOnTheErrorPage_AndWritesNoFile_WhenTheA36RefusesTheRead()
		{
			string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".hex");
			Assert.Equal("pageError", ReadCalibration(true, file));
			Assert.False(File.Exists(file));
		}
	}
}
