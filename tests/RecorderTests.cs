using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using static PIDMonitor.Tests.Members;

namespace PIDMonitor.Tests
{
	/// <summary>
	/// Recording as the main window joins it: Settings > Recorder (RecordingConfigForm), Connection >
	/// Record, Pause, Record again or Disconnect, "Save recorded data?" and the save dialog, with a
	/// controller played on the virtual bus answering the program's requests.
	/// </summary>
	[Collection("Program")]
	public class RecorderTests
	{
		static Form Open(string name)
		{
			return Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.GetType().Name == name || x.Text == name);
		}

		static int Click(ProgramHost program, string item)
		{
			return program.OnWindow(item, (f, i) => { Field<ToolStripItem>(f, i).PerformClick(); return 0; });
		}

		/// <summary>The status bar, once the window's update timer (200 ms) has shown the change.</summary>
		static string Status(ProgramHost program)
		{
			Thread.Sleep(500);
			return program.OnWindow(f => Field<ToolStripStatusLabel>(f, "statusLabel").Text);
		}

		/// <summary>After a failure: closing the window while recording would ask to save.</summary>
		static void StopWithoutSaving(ProgramHost program)
		{
			program.OnWindow(f => { Field<Component>(f, "dataRecorder").GetType().GetMethod("Stop").Invoke(Field<Component>(f, "dataRecorder"), null); return 0; });
		}

		/// <summary>A click that opens a modal window, on a thread of its own, which it blocks.</summary>
		static Thread ClickModal(ProgramHost program, string item)
		{
			Thread t = new Thread(() => Click(program, item));
			t.Start();
			return t;
		}

		static void WaitFor(ProgramHost program, string window)
		{
			for (int i = 0; i < 100 && !program.OnWindow(window, (f, w) => Open(w) != null); i++)
				Thread.Sleep(100);
		}

		/// <summary>Answers "Save recorded data?" with Yes and the save dialog with the file.</summary>
		static void SaveRecordingAs(ProgramHost program, Thread stopping, string file)
		{
			WaitFor(program, "MessageBoxForm");
			program.OnWindow(f => { Open("MessageBoxForm").Controls.OfType<Button>().First(b => b.Text == "Yes").PerformClick(); return 0; });
			WaitFor(program, "Save Recorded Data");
			program.OnWindow(file, (f, name) =>
			{
				Form save = Open("Save Recorded Data");
				save.Controls.OfType<ComboBox>().First(c => c.Text == "").Text = name;
				save.Controls.OfType<Button>().First(b => b.Text == "Save").PerformClick();
				return 0;
			});
			Assert.True(stopping.Join(10000));
		}

		/// <summary>The played S3000 (address 0) answers requests for EEC1 and ET1.</summary>
		static void Controller(BusNode node, BusNode.Frame frame)
		{
			if (frame.Pgn != 59904 || frame.Destination != 0)
				return;
			int pgn = frame.Data[0] | frame.Data[1] << 8 | frame.Data[2] << 16;
			// EEC1: torque mode 1 (Accelerator pedal), engine speed 0x1A2B * 0.125 = 837.375 rpm.
			if (pgn == 61444)
				node.SendPGN(61444, 0, new byte[] { 0xF1, 125, 135, 0x2B, 0x1A, 0xFF, 0xFF, 0xFF });
			// ET1: coolant 135 - 40 = 95 °C.
			if (pgn == 65262)
				node.SendPGN(65262, 0, new byte[] { 135, 100, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF });
		}

		static void Connect(ProgramHost program, BusNode controller, int pgn)
		{
			Click(program, "connectionConnectMenuItem");
			Assert.NotNull(controller.Wait(fr => fr.Pgn == 59904 && (fr.Data[0] | fr.Data[1] << 8 | fr.Data[2] << 16) == pgn, 10000));
			Thread.Sleep(300);
		}

		/// <summary>The sample rows from the first with the controller's values on (samples taken
		/// before its first answer hold the default).</summary>
		static string[][] Samples(string[] lines, params string[] values)
		{
			return lines.Skip(10).Where(l => l != "").Select(l => l.Split(','))
				.SkipWhile(r => !r.Skip(1).SequenceEqual(values)).ToArray();
		}

		[Fact]
		public void TheChosenPidsAreRecordedFromTheRecordCommandAndSavedScaledToTheCsvFile()
		{
			using (BusNode controller = new BusNode())
			using (ProgramHost program = new ProgramHost(null, ProgramHost.OnBus("S3000", "Manual")))
			{
				controller.Answer = Controller;
				string file = Path.Combine(program.DataFolder, "recording.csv");

				// Settings > Recorder: the S3000 RecorderList; choose two, 50 ms, units above names.
				Thread configuring = ClickModal(program, "settingsRecorderMenuItem");
				WaitFor(program, "RecordingConfigForm");
				string[] listed = program.OnWindow(f =>
				{
					Form config = Open("RecordingConfigForm");
					ListView list = Field<ListView>(config, "listRecordedPIDs");
					foreach (ListViewItem item in list.Items)
						item.Checked = item.SubItems[1].Text == "EngineCoolantTemp" || item.SubItems[1].Text == "EngineSpeed";
					Field<TextBox>(config, "txtSamplePeriod").Text = "50";
					Field<CheckBox>(config, "checkUnitsBefore").Checked = true;
					((Button)config.AcceptButton).PerformClick();
					return list.Items.Cast<ListViewItem>().Select(i => i.Tag.ToString()).ToArray();
				});
				Assert.True(configuring.Join(10000));
				Assert.Equal(15, listed.Length);
				Assert.All(listed, key => Assert.StartsWith("S3000:", key));
				Assert.Contains("S3000:ET1\\EngineCoolantTemp", listed);

				Connect(program, controller, 65262);
				Click(program, "connectionRecordMenuItem");
				try
				{
					Assert.Equal("Recording", Status(program));
					Assert.True(program.OnWindow(f => Field<ToolStripStatusLabel>(f, "statusLabel").Image != null));
					Thread.Sleep(500);
				}
				catch
				{
					StopWithoutSaving(program);
					throw;
				}
				// The user's culture writes a decimal comma; the file keeps one column a value. (Each
				// call on the window runs in its caller's culture, so the program's default is set.)
				program.OnWindow(f => { CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("de-DE"); return 0; });
				SaveRecordingAs(program, ClickModal(program, "connectionRecordMenuItem"), file);
				Assert.Equal("Connected to ECU", Status(program));

				string[] lines = File.ReadAllLines(file);
				Assert.Equal(new[] { "RECORDING", "Version 2", "Format:,CSV-UBN-TXT" }, lines.Take(3));
				Assert.StartsWith("Source:,\"PIDMonitor, Version=", lines[3]);
				Assert.StartsWith("Date:,\"", lines[4]);
				Assert.Equal(new[] { "", "", ",S3000,S3000", "s,rpm,°C", "Time,EngineSpeed,EngineCoolantTemp" }, lines.Skip(5).Take(5));
				string[][] samples = Samples(lines, "837.375", "95");
				Assert.True(samples.Length >= 5, lines.Length + " lines");
				Assert.All(samples, r => Assert.Equal(new[] { "837.375", "95" }, r.Skip(1)));
				double[] times = samples.Select(r => double.Parse(r[0], CultureInfo.InvariantCulture)).ToArray();
				Assert.True(times.Zip(times.Skip(1), (a, b) => b > a).All(x => x));

				// OK stored the choice in the user's recorderSettings.
				program.Close();
				string config = File.ReadAllText(Path.Combine(program.SettingsFolder, "user.config"));
				Assert.Contains("samplePeriod=\"50\"", config);
				Assert.Contains("S3000:EEC1\\EngineSpeed", config);
			}
		}

		[Fact]
		public void PauseAddsNoRowsUntilResumedAndLookupsWriteTheDisplayText()
		{
			string recorder = "<recorderSettings samplePeriod=\"50\" performTextLookups=\"true\"><recordedPIDs>"
				+ "<add pid=\"S3000:EEC1\\EngineTorqueMode\" /></recordedPIDs></recorderSettings>";
			using (BusNode controller = new BusNode())
			using (ProgramHost program = new ProgramHost(null, ProgramHost.OnBus("S3000", "Manual") + recorder))
			{
				controller.Answer = Controller;
				string file = Path.Combine(program.DataFolder, "paused.csv");

				Connect(program, controller, 61444);
				Click(program, "connectionRecordMenuItem");
				try
				{
					Assert.Equal("Recording", Status(program));
					Click(program, "connectionPauseMenuItem");
					Assert.Equal("Recording (Paused)", Status(program));
					Thread.Sleep(700);
					Click(program, "connectionPauseMenuItem");
					Assert.Equal("Recording", Status(program));
				}
				catch
				{
					StopWithoutSaving(program);
					throw;
				}
				// Disconnect stops the recording as Record does.
				SaveRecordingAs(program, ClickModal(program, "connectionDisconnectMenuItem"), file);
				Assert.Equal("Not Connected. Ready", Status(program));

				string[] lines = File.ReadAllLines(file);
				Assert.Equal("Format:,CSV-TXT", lines[2]);
				Assert.Equal(new[] { "", "", ",S3000", "Time,EngineTorqueMode", "s," }, lines.Skip(5).Take(5));
				string[][] samples = Samples(lines, "Accelerator pedal");
				Assert.All(samples, r => Assert.Equal("Accelerator pedal", r[1]));
				double[] times = samples.Select(r => double.Parse(r[0], CultureInfo.InvariantCulture)).ToArray();
				double[] gaps = times.Zip(times.Skip(1), (a, b) => b - a).ToArray();
				// One gap of the pause, with rows before and after it.
				Assert.Single(gaps, g => g >= 1.0);
				int pause = Array.FindIndex(gaps, g => g >= 1.0);
				Assert.True(pause >= 3 && gaps.Length - pause >= 4, string.Join(" ", times));
			}
		}
	}
}
