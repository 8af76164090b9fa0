/*
 * Runs the program connected to a scripted S3000 on the virtual bus and checks its Diagnostics and
 * Monitor views against what the node sends. PlayedS3000 answers requests with encoded trouble
 * codes, and its cleared counter changes those answers once a DM11 is acknowledged. Connected
 * starts the program and clicks Connect. Rows, Row, Click and CloseDialog reach controls by field
 * name through OnWindow and poll with sleeps, so each assertion waits for the asynchronous bus
 * traffic. The tests cover showing and clearing codes, saving XML and HTML reports, resetting an
 * A36 EEPROM and saving with nothing to report.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using PIDMonitor.Diagnostics;
using Xunit;
using static PIDMonitor.Tests.Members;

namespace PIDMonitor.Tests
{
	/// <summary>
	/// Trouble codes as the program reads, shows, clears and reports them, with an S3000 played on
	/// the virtual bus (address 0): three active codes (DM1 by BAM, MIL on), one historic (DM2).
	/// </summary>
	[Collection("Program")]
	public class DiagnosticsTests
	{
		/// <summary>
		/// Packs one code into the four J1939 DTC bytes: the SPN's low and middle bytes, then SPN
		/// bits 16–18 in the top three bits with the FMI in the low five, then the occurrence
		/// count. For example, Dtc(190, 8, 1) gives 0xBE, 0x00, 0x08, 0x01. An FMI above 31 would
		/// overlap the SPN bits.
		/// </summary>
		static byte[] Dtc(int spn, int fmi, int count)
		{
			return new byte[] { (byte)spn, (byte)(spn >> 8), (byte)(((spn >> 16) << 5) | fmi), (byte)count };
		}

		/// <summary>
		/// Two lamp bytes, where 0x40 sets the MIL bits to on, then three codes. At 14 bytes this
		/// is too long for one 8-byte CAN frame.
		/// </summary>
		static readonly byte[] ThreeActive = new byte[] { 0x40, 0 }.Concat(Dtc(190, 8, 1)).Concat(Dtc(110, 3, 2)).Concat(Dtc(100, 1, 3)).ToArray();
		/// <summary>
		/// Lamps off and one all-zero code slot padded with 0xFF, which fits in a single frame.
		/// </summary>
		static readonly byte[] NoneActive = { 0, 0, 0, 0, 0, 0, 0xFF, 0xFF };

		/// <summary>Answers DM1, DM2 and the software ID; acknowledges DM11 and then reports one empty DM1.</summary>
		static BusNode PlayedS3000()
		{
			BusNode node = new BusNode();
			int cleared = 0;   // 1: acknowledged DM11, answers the next DM1 empty; 2: answers DM1 and DM2 no more
			node.Answer = (n, f) =>
			{
				// Only request frames (PGN 0xEA00) are answered.
				if (f.Pgn != 0xEA00)
					return;
				// The requested PGN is three little-endian bytes; for example, 0xCA, 0xFE, 0x00 is
				// 65226, which is DM1.
				int pgn = f.Data[0] | f.Data[1] << 8 | f.Data[2] << 16;
				if (pgn == 65226 && cleared < 2)
				{
					n.SendPGN(pgn, 0, cleared == 0 ? ThreeActive : NoneActive);
					// While cleared is 0 the product stays 0, so every DM1 request gets the three
					// codes. Once the acknowledgement sets it to 1, one empty DM1 goes out and the
					// product 2 stops all further DM1 and DM2 answers.
					cleared *= 2;
				}
				else if (pgn == 65227 && cleared == 0)
					n.SendPGN(pgn, 0, new byte[] { 0, 0 }.Concat(Dtc(105, 3, 4)).Concat(new byte[] { 0xFF, 0xFF }).ToArray());
				else if (pgn == 65242)
					n.SendPGN(pgn, 0, new byte[] { 1, (byte)'S', (byte)'W', (byte)'7', (byte)'*', 0xFF, 0xFF, 0xFF });
				else if (pgn == 65235)
				{
					// On a DM11 request, switches to state 1 and sends a positive acknowledgement
					// (control byte 0) on PGN 0xE800, naming PGN 65235 as 0xD3, 0xFE, 0x00 in its
					// last three bytes.
					cleared = 1;
					n.SendPGN(0xE800, 0, new byte[] { 0, 0xFF, 0xFF, 0xFF, 0xFF, 0xD3, 0xFE, 0 });
				}
			};
			return node;
		}

		static ProgramHost Connected()
		{
			// Starts the program with the S3000 type and Manual selection, then clicks Connect on
			// its window.
			ProgramHost program = new ProgramHost(null, ProgramHost.OnBus("S3000", "Manual"));
			program.OnWindow(f => { Field<ToolStripMenuItem>(f, "connectionConnectMenuItem").PerformClick(); return 0; });
			return program;
		}

		/// <summary>The rows of a list view of the Diagnostics tab, waiting up to 10 s for that many.</summary>
		static string[] Rows(ProgramHost program, string list, int count)
		{
			string[] rows = null;
			// Reads up to 100 times, 100 ms apart (about 10 s), and stops once the count matches.
			// If it never matches, the last read is returned so the assertion shows what was
			// there.
			for (int i = 0; i < 100 && (rows == null || rows.Length != count); i++)
			{
				Thread.Sleep(100);
				// Each row becomes its sub-item texts joined by "|", the same form that Row
				// builds.
				rows = program.OnWindow(list, (f, l) => Field<ListView>(Field<Control>(f, "diagnosticsControl"), l).Items.Cast<ListViewItem>()
					.Select(r => string.Join("|", r.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToArray());
			}
			return rows;
		}

		/// <summary>A code's row as the lists should show it, with the program's database entry.</summary>
		static string Row(ProgramHost program, int spn, int fmi, int count)
		{
			return program.OnWindow(new[] { spn, fmi, count }, (f, c) =>
			{
				DiagnosticInfo.DiagnosticsRow r = DiagnosticInfo.Default.Diagnostics.FindBySPNFMI(c[0], c[1]);
				// The fields are, in order: module, Pcode, fault name, description, SPN, FMI and
				// count. The report test picks them out by these indices.
				return string.Join("|", "S3000", r.Pcode, r.FaultName, r.Description, c[0], c[1], c[2]);
			});
		}

		/// <summary>Clicks a button of the Diagnostics tab, the window's thread doing it once this returns.</summary>
		static void Click(ProgramHost program, string button)
		{
			// BeginInvoke queues the click, so OnWindow returns before any modal dialog the button
			// opens can block it.
			program.OnWindow(button, (f, b) => { f.BeginInvoke(new Action(() => Field<Button>(Field<Control>(f, "diagnosticsControl"), b).PerformClick())); return 0; });
		}

		/// <summary>Waits for a dialog over the main window, closes it through its accept button, and gives its title.</summary>
		static string CloseDialog(ProgramHost program)
		{
			// Polls 50 times at 100 ms (about 5 s) and returns null if no dialog shows.
			for (int i = 0; i < 50; i++)
			{
				Thread.Sleep(100);
				string title = program.OnWindow(f =>
				{
					// Any visible form other than the main window counts as the dialog.
					Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(d => d != f && d.Visible);
					if (box == null)
						return null;
					((IButtonControl)box.AcceptButton ?? box.Controls.OfType<Button>().First()).PerformClick();
					return box.Text;
				});
				if (title != null)
					return title;
			}
			return null;
		}

		[Fact]
		public void CodesShowWithTheirNamesAndTheMil_AndClearActiveEmptiesTheListOnTheNextDM1AfterTheAck()
		{
			using (BusNode node = PlayedS3000())
			using (ProgramHost program = Connected())
			{
				// The expected rows take their names from the program's database, not from fixed
				// text.
				string[] active = { Row(program, 190, 8, 1), Row(program, 110, 3, 2), Row(program, 100, 1, 3) };
				// Both sides are sorted, so the order in which the list shows the codes is not
				// checked.
				Assert.Equal(active.OrderBy(r => r), Rows(program, "listCodes1", 3).OrderBy(r => r));
				Assert.Equal(new[] { Row(program, 105, 3, 4) }, Rows(program, "listCodes2", 1));
				Thread.Sleep(400);
				// The Monitor tab's box and lamp, and Details... going to the Diagnostics tab.
				Assert.Equal("True True " + string.Join(", ", active.Select(r => r.Split('|')[2]).OrderBy(n => n)) + " Diagnostics", program.OnWindow(f =>
				{
					Control diagnostics = Field<Control>(f, "diagnosticsControl");
					// Details... is clicked before reading, so the selected tab's text shows where
					// it led. The expected string is MILState, the lamp, the Monitor list's fault
					// names sorted, then "Diagnostics".
					Field<Button>(f, "btnCodeDetails").PerformClick();
					return Get(diagnostics, "MILState") + " " + Get(Get(Field<object>(f, "ledMIL"), "Value"), "AsBoolean") + " "
						+ string.Join(", ", Field<ListBox>(f, "listCodes").Items.Cast<object>().Select(c => c.ToString()).OrderBy(c => c)) + " "
						+ Field<System.Windows.Forms.TabControl>(f, "mainTabControl").SelectedTab.Text;
				}));

				// Frames recorded so far are dropped, so the following wait matches only the clear
				// request.
				node.Clear();
				Click(program, "btnClearActive");
				// The clear goes out as a global request (destination 255) for PGN 0xFED3, which
				// is DM11; 0xD3 and 0xFE are its low bytes.
				Assert.NotNull(node.Wait(f => f.Pgn == 0xEA00 && f.Destination == 255 && f.Data[0] == 0xD3 && f.Data[1] == 0xFE));
				// The node's acknowledgement brings up this notification, which is closed here so
				// the test can go on.
				Assert.Equal("Engine Controller Notification", CloseDialog(program));
				// The node's next DM1 is empty, so the active list drops to zero rows.
				Assert.Empty(Rows(program, "listCodes1", 0));
				Thread.Sleep(400);
				// After the empty DM1, the MIL lamp is off and the Monitor tab's code list is
				// empty.
				Assert.Equal("False 0", program.OnWindow(f => Get(Get(Field<object>(f, "ledMIL"), "Value"), "AsBoolean") + " " + Field<ListBox>(f, "listCodes").Items.Count));
			}
		}

		[Fact]
		public void SavedReportHoldsEachCodeWithItsModule_AsXmlOrAsAnHtmlPage()
		{
			// A fresh folder for each run, removed in finally even if an assertion fails.
			string folder = Path.Combine(Path.GetTempPath(), "diagreport-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			string[] rows;
			try
			{
				using (BusNode node = PlayedS3000())
				using (ProgramHost program = Connected())
				{
					// Active rows come first, so rows holds all four codes in list order.
					rows = Rows(program, "listCodes1", 3).Concat(Rows(program, "listCodes2", 1)).ToArray();
					program.OnWindow(f => { Field<Button>(f, "btnCodeDetails").PerformClick(); return 0; });
					foreach (string name in new[] { "report.xml", "report.html" })
					{
						program.OnWindow(Path.Combine(folder, name), (f, file) =>
						{
							// The tab's own SaveFileDialog gets the target name beforehand, with
							// OverwritePrompt off, so accepting Save As writes straight to that
							// file.
							SaveFileDialog dialog = Field<SaveFileDialog>(Field<Control>(f, "diagnosticsControl"), "saveDialog");
							dialog.FileName = file;
							dialog.OverwritePrompt = false;
							return 0;
						});
						Click(program, "btnSaveDiagnostics");
						Assert.Equal("Save As", CloseDialog(program));
						// the save reads the dialog's name after it closes: the next name waits for this file
						for (int i = 0; i < 100 && !File.Exists(Path.Combine(folder, name)); i++)
							Thread.Sleep(100);
					}
					Thread.Sleep(500);
				}

				XmlDocument xml = new XmlDocument();
				xml.Load(Path.Combine(folder, "report.xml"));
				// XPath yields document order, so the active codes must keep the DM1 order,
				// followed by the historic code, each under its module.
				Assert.Equal(new[] { "S3000 ActiveCodes 190", "S3000 ActiveCodes 110", "S3000 ActiveCodes 100", "S3000 HistoricCodes 105" },
					xml.SelectNodes("/DiagnosticsReport/Module/*/TroubleCode").Cast<XmlElement>()
					.Select(c => ((XmlElement)c.ParentNode.ParentNode).GetAttribute("name") + " " + c.ParentNode.Name + " " + c["Spn"].InnerText));
				// The played software ID is "SW7" followed by a "*" delimiter; only the prefix is
				// checked.
				Assert.StartsWith("SW7", xml.SelectSingleNode("/DiagnosticsReport/Module/ModuleInfo/Info[@name='SoftwareID']").InnerText);

				string html = File.ReadAllText(Path.Combine(folder, "report.html"));
				Assert.StartsWith("<!DOCTYPE html>", html);
				// Each HTML row holds the Pcode, SPN, FMI, count and fault name, with the name
				// HTML-encoded as it would appear in the page.
				foreach (string[] code in rows.Select(r => r.Split('|')))
					Assert.Contains("<tr><td>" + code[1] + "</td><td>" + code[4] + "</td><td>" + code[5] + "</td><td>" + code[6] + "</td><td>" + WebUtility.HtmlEncode(code[2]) + "</td>", html);
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}

		[Fact]
		public void ResetEEPROMErasesTheA36AndClosesTheAccess_WhileTheA36KeepsAnsweringDM1()
		{
			using (BusNode node = new BusNode())
			using (ProgramHost program = new ProgramHost(null, ProgramHost.OnBus("A36", "Manual")))
			{
				// DM1 by BAM at each request; the erase answered proceed, busy, completed, 0.5 s apart
				node.Answer = (n, f) =>
				{
					// Every DM1 request gets the three active codes.
					if (f.Pgn == 0xEA00 && (f.Data[0] | f.Data[1] << 8 | f.Data[2] << 16) == 65226)
						n.SendPGN(65226, 0, ThreeActive);
					else if (f.Pgn == 0xD900 && (f.Data[1] & 0x1E) == 0)
						System.Threading.Tasks.Task.Run(() =>
						{
							// The statuses are sent from a task, so the bus callback returns at
							// once. Each DM15 carries its status in bits 1–3 of byte 1 with bit 0
							// set, so completed (4) gives 0x09, and it is addressed back to the
							// requester.
							foreach (byte status in new byte[] { 0, 1, 4 })
							{
								Thread.Sleep(500);
								n.SendPGN(0xD800, 0, new byte[] { 0, (byte)(status << 1 | 1), 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }, f.Source);
							}
						});
				};
				// Connects and opens the Diagnostics tab in one window call.
				program.OnWindow(f => { Field<ToolStripMenuItem>(f, "connectionConnectMenuItem").PerformClick(); Field<Button>(f, "btnCodeDetails").PerformClick(); return 0; });
				Assert.Equal(3, Rows(program, "listCodes1", 3).Length);
				Click(program, "btnResetEEPROM");
				// Waits up to 10 s for a DM14 with command 4 in bits 1–4 of byte 1, which closes
				// the access. The result is asserted only after the dialog check.
				BusNode.Frame? closing = node.Wait(f => f.Pgn == 0xD900 && (f.Data[1] & 0x1E) == 4 << 1, 10000);
				// No dialog is expected within CloseDialog's 5 s.
				Assert.Null(CloseDialog(program));
				Assert.NotNull(node.Wait(f => f.Pgn == 0xD900 && (f.Data[1] & 0x1E) == 0));
				Assert.NotNull(closing);
			}
		}

		[Fact]
		public void SavingWithNoCodesSaysSoAndWritesNoFile()
		{
			// A unique name, so no leftover file can affect the final check.
			string file = Path.Combine(Path.GetTempPath(), "diagreport-" + Guid.NewGuid().ToString("N") + ".xml");
			using (ProgramHost program = Connected())
			{
				program.OnWindow(file, (f, name) =>
				{
					Field<Button>(f, "btnCodeDetails").PerformClick();
					Field<SaveFileDialog>(Field<Control>(f, "diagnosticsControl"), "saveDialog").FileName = name;
					return 0;
				});
				Click(program, "btnSaveDiagnostics");
				// With no bus node no codes arrive, so the save stops at this message.
				Assert.Equal("Nothing to do.", CloseDialog(program));
			}
			// Checked after the program has been disposed.
			Assert.False(File.Exists(file));
		}
	}
}
