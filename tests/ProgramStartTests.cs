/*
 * Each test starts the real program through ProgramHost and reads the main window's private fields
 * on the window's thread. It checks the tabs, the loaded plug-ins, the menus, the toolbar and the
 * version label, then closes the window and inspects the files written to the data folder. Tests
 * that check what a start keeps open later hosts on the first host's DataFolder, so settings and
 * databases carry over between them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using PIDMonitor.Diagnostics;
using Xunit;
using static PIDMonitor.Tests.Members;

namespace PIDMonitor.Tests
{
	/// <summary>
	/// The program's start as Program.Main joins it: container, settings, error reporter,
	/// diagnostics databases, services, MainForm and its preloaded plug-in.
	/// </summary>
	[Collection("Program")]
	public class ProgramStartTests
	{
		/// <summary>
		/// Flattens a strip into one comparable string: hidden items drop out, separators become
		/// "-" and ampersands are removed, so "&amp;Connect", a separator and a hidden item give
		/// "Connect, -".
		/// </summary>
		static string Items(ToolStripItemCollection items)
		{
			return string.Join(", ", items.Cast<ToolStripItem>().Where(i => i.Available)
				.Select(i => i is ToolStripSeparator ? "-" : i.Text.Replace("&", "")));
		}

		[Fact]
		public void MainWindowOpensWithItsPagesPlugInAndMenusAndClosingSavesTheSettings()
		{
			using (ProgramHost program = new ProgramHost())
			{
				// Each page becomes its text plus "=" and the type name of its first control, such
				// as "Plot=Plot"; a page with no controls gives its bare text.
				string[] pages = program.OnWindow(f => Field<System.Windows.Forms.TabControl>(f, "mainTabControl").TabPages
					.Cast<TabPage>().Select(p => p.Text + (p.Controls.Count > 0 ? "=" + p.Controls[0].GetType().Name : "")).ToArray());
				Assert.Equal(6, pages.Length);
				Assert.StartsWith("Monitor=", pages[0]);
				Assert.EndsWith("=ModulePIDListCtrl", pages[1]);
				Assert.Equal("Diagnostics=DiagnosticsControl", pages[2]);
				Assert.Equal("TSC1=TSC1Sender", pages[3]);
				Assert.Equal("Plot=Plot", pages[4]);
				Assert.StartsWith("About=", pages[5]);

				// Only the type names come back, as strings, because the plug-in objects live in
				// the program's domain.
				string[] extensions = program.OnWindow(f => Extensions(f).Select(e => e.GetType().FullName).ToArray());
				Assert.Equal(new[] { "PIDMonitor.ModulePIDList.ModulePIDListExtender", "PIDMonitor.EditDiagnostics.DiagDBEditor",
					"PIDMonitor.MailslotServer.TSC1MaislotExtender", "PIDMonitor.PlotTab.PlotTabExtender",
					"PIDMonitor.FlashS3000.S3000FlashExtender", "PIDMonitor.ReadAFSCalibration.ReadAFSCalibrationExtender" }, extensions);

				// The cast requires every top-level item of menuBar to be a ToolStripMenuItem; any
				// other item type would throw here.
				string[] menus = program.OnWindow(f => Field<MenuStrip>(f, "menuBar").Items.Cast<ToolStripMenuItem>()
					.Select(m => m.Text.Replace("&", "") + ": " + Items(m.DropDownItems)).ToArray());
				Assert.Equal(new[] {
					"File: Edit S3000 Diagnostic Information, Edit MEFI5 Diagnostic Information, Edit MEFI6 Diagnostic Information, "
						+ "Edit A36 Diagnostic Information, Stop Mailslot Server, -, Exit",
					"Connection: Connect, Disconnect, Record, Pause",
					"View: Toolbar, Status Bar, -, Default Size",
					"Settings: Connection..., Recorder...",
					"ECU Type: Auto Detect, Manual Select, S3000, MEFI 5, MEFI 6, A36",
					"Tools: Configure Plot..., Flash S3000..., Read AFS Calibration..., -, Load Extension..., -, Configure Extensions..." }, menus);
				Assert.Equal("Connect, Disconnect, Record, Pause, Connection Settings, Flash S3000..., Read AFS Calibration..., "
					+ "Edit S3000 Diagnostic Information, Edit MEFI5 Diagnostic Information, Edit MEFI6 Diagnostic Information, "
					+ "Edit A36 Diagnostic Information, Configure Plot...",
					program.OnWindow(f => Items(Field<ToolStrip>(f, "toolBar").Items)));
				// The expected version is read from the PIDMonitor.exe on disk, so the check
				// follows whichever build sits in bin.
				Assert.Equal("Version " + AssemblyName.GetAssemblyName(Path.Combine(program.ProgramFolder, "PIDMonitor.exe")).Version,
					program.OnWindow(f => Field<Label>(f, "labelVersion").Text));

				// What the user changed is what closing saves.
				program.OnWindow(f =>
				{
					// A single click turns the toolbar off, which is why the saved settings must
					// later read showToolbar="false".
					Field<ToolStripMenuItem>(f, "viewToolbarMenuItem").PerformClick();
					Field<System.Windows.Forms.TabControl>(f, "mainTabControl").SelectedIndex = 5;
					// OnWindow needs a result, so the lambda returns a dummy 0.
					return 0;
				});
				// Close waits for Program.Main to return, so user.config is fully written before
				// it is read below.
				program.Close();

				XmlDocument userConfig = new XmlDocument();
				userConfig.Load(Path.Combine(program.SettingsFolder, "user.config"));
				XmlElement ui = (XmlElement)userConfig.SelectSingleNode("/configuration/userSettings/userInterfaceSettings");
				// ignoreCase accepts the boolean written as either "False" or "false".
				Assert.Equal("false", ui.GetAttribute("showToolbar"), ignoreCase: true);
				Assert.Equal("5", ui.GetAttribute("selectedTab"));
			}
		}

		/// <summary>The Pids checked in Settings > Recorder... and the plug-ins loaded.</summary>
		static string Choices(Form f)
		{
			// Opens the recorder dialog with the window's services, as the menu does, and collects
			// the PID names from the second column of the checked rows; for example
			// "EngineSpeed,EngineCoolantTemp 6".
			Form recorder = Dialog(f, "RecordingConfigForm");
			string pids = string.Join(",", Field<ListView>(recorder, "listRecordedPIDs").CheckedItems.Cast<ListViewItem>().Select(i => i.SubItems[1].Text));
			recorder.Close();
			return pids + " " + Extensions(f).Length;
		}

		[Fact]
		public void TheChosenRecordedPidsAndAPlugInLeftOutLastOverLaterStartsThatDontTouchThem()
		{
			// OnBus selects the S3000 manually, so the recorder dialog lists that controller's
			// PIDs.
			using (ProgramHost first = new ProgramHost(null, ProgramHost.OnBus()))
			{
				first.OnWindow(f =>
				{
					Form recorder = Dialog(f, "RecordingConfigForm");
					// Checks exactly these two PIDs and unchecks every other row.
					foreach (ListViewItem item in Field<ListView>(recorder, "listRecordedPIDs").Items)
						item.Checked = item.SubItems[1].Text == "EngineSpeed" || item.SubItems[1].Text == "EngineCoolantTemp";
					((Button)recorder.AcceptButton).PerformClick();
					recorder.Close();
					Form extensions = Dialog(f, "ExtensionConfigForm");
					// Every plug-in stays checked except the one whose third column reads
					// PIDMonitor.MailslotServer.
					foreach (ListViewItem item in Field<ListView>(extensions, "extensionListView").Items)
						item.Checked = item.SubItems[2].Text != "PIDMonitor.MailslotServer";
					// No accept button is clicked here; the third start's count of 5 shows the
					// unchecking still took effect.
					extensions.Close();
					return 0;
				});
				// Six plug-ins are still loaded in this run, because leaving one out only takes
				// effect at a later start.
				Assert.Equal("EngineSpeed,EngineCoolantTemp 6", first.OnWindow(Choices));
				first.Close();
				// A start that changes nothing and closes at once must not overwrite the stored
				// choices.
				using (ProgramHost second = new ProgramHost(first.DataFolder))
					second.Close();
				using (ProgramHost third = new ProgramHost(first.DataFolder))
					Assert.Equal("EngineSpeed,EngineCoolantTemp 5", third.OnWindow(Choices));
			}
		}

		[Fact]
		public void FirstStartWritesTheUsersDiagnosticsDatabasesAndTheNextStartReadsTheEditedGenericOne()
		{
			using (ProgramHost first = new ProgramHost())
			{
				// The databases are checked only after the first start closes, once its files are
				// on disk.
				first.Close();
				foreach (string name in new[] { "diagnostics", "S3000diagnostics", "MEFI5diagnostics", "MEFI6diagnostics", "A36diagnostics" })
					Assert.True(File.Exists(Path.Combine(first.SettingsFolder, name + ".config")), name);

				string generic = Path.Combine(first.SettingsFolder, "diagnostics.config");
				XmlDocument db = new XmlDocument();
				db.Load(generic);
				// Edits the first FaultName element found under any Diagnostics node in the
				// generic database.
				db.SelectSingleNode("//Diagnostics/FaultName").InnerText = "Edited by the user";
				db.Save(generic);

				using (ProgramHost second = new ProgramHost(first.DataFolder))
				{
					// The lambda runs in the program's domain, so DiagnosticInfo.Default is the
					// instance loaded by the second start.
					Assert.True(second.OnWindow(f => DiagnosticInfo.Default.Diagnostics.Rows.Cast<DataRow>()
						.Any(r => (string)r["FaultName"] == "Edited by the user")));
				}
			}
		}
	}
}
