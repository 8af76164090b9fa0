/*
 * Starts the program on a new temporary folder in each test, using a user.config that Start
 * writes. It then works the main form on its UI thread through ProgramHost.OnWindow, reaching
 * private fields and plug-in objects by reflection. A menu click that opens a dialog returns only
 * after the dialog closes, which the later reads rely on; so WhenShown arms a timer before the
 * click, and the dialog is worked from its ticks. Engine plays the controller on a Canlib handle
 * of channel 0, and Send writes to the mailslot through the server's own Win32 declarations. Each
 * test deletes its folder in finally.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using canlibCLSNET;
using PIDMonitor.Diagnostics;
using SelleZo.J1939;
using Xunit;
using static PIDMonitor.Tests.Members;

namespace PIDMonitor.Tests
{
	/// <summary>
	/// The plug-ins PIDMonitor.EditDiagnostics, PIDMonitor.MailslotServer and PIDMonitor.PlotTab in the program
	/// started by Program.Main, with a user.config that preloads only the plug-ins a test names
	/// (besides the module tabs), the S3000 chosen by hand and virtual CAN channel 0.
	/// </summary>
	[Collection("Program")]
	public class PluginTests
	{
		static string[] Texts(ToolStripItemCollection items)
		{
			// Removes the & mnemonic markers so that menu texts compare as they are shown.
			return items.Cast<ToolStripItem>().Select(i => i.Text.Replace("&", "")).ToArray();
		}

		static object Extension(Form f, string typeName)
		{
			// First throws if no loaded extension has that type name.
			return Extensions(f).First(e => e.GetType().Name == typeName);
		}

		static ProgramHost Start(string folder, params string[] plugIns)
		{
			// The config goes into the settings path below folder. <clear /> drops any default
			// preload list, so only ModulePIDList and the named plug-ins preload.
			string settings = Path.Combine(folder, "SelleZo", "PIDMonitor", "1.0");
			Directory.CreateDirectory(settings);
			File.WriteAllText(Path.Combine(settings, "user.config"), "<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><userSettings>"
				+ "<canSettings deviceName=\"Kvaser\" channelName=\"0\" /><ecuSettings ecuType=\"S3000\" ecuSelectMode=\"Manual\" />"
				+ "<extensionSettings><preload><clear /><add path=\"PIDMonitor.ModulePIDList\" />"
				+ string.Concat(plugIns.Select(p => "<add path=\"" + p + "\" />")) + "</preload></extensionSettings></userSettings></configuration>");
			return new ProgramHost(folder);
		}

		static string NewFolder()
		{
			// This only builds a path. Start creates the folder through CreateDirectory, and each
			// test's finally removes it.
			return Path.Combine(Path.GetTempPath(), "pidmonitor-" + Guid.NewGuid().ToString("N"));
		}

		/// <summary>Waits for the form of that type name to show, then hands it to act.</summary>
		static void WhenShown(string typeName, Action<Form> act)
		{
			// A Windows Forms timer ticks through the message loop of the thread it was made on.
			// So this is called on the UI thread before the click, and the dialog's own loop then
			// delivers the ticks.
			System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
			t.Interval = 50;
			t.Tick += delegate
			{
				Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(o => o.GetType().Name == typeName && o.Visible);
				if (dialog == null)
					return;
				// Disposing the timer before act stops further ticks, so act runs once even while
				// a loop it starts keeps pumping messages.
				t.Dispose();
				act(dialog);
			};
			t.Start();
		}

		[Fact]
		public void PlugInsLoadIntoTheMenus_AFileWithoutExtenderIsRefused_AndConfigureExtensionsSavesThePreloadList()
		{
			string folder = NewFolder();
			try
			{
				using (ProgramHost program = Start(folder))
				{
					string[] shown = program.OnWindow(f =>
					{
						// The service interface is found by name in the program's assembly, and
						// LoadExtension is then called through reflection.
						object service = ((IServiceProvider)f).GetService(f.GetType().Assembly.GetType("PIDMonitor.Utils.IExtensionService"));
						MethodInfo load = service.GetType().GetMethod("LoadExtension");
						foreach (string name in new[] { "PIDMonitor.EditDiagnostics", "PIDMonitor.MailslotServer", "PIDMonitor.PlotTab" })
							load.Invoke(service, new object[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".dll") });
						// This test assembly holds PairedExtenderA and PairedExtenderB, which the
						// Configure Extensions step needs.
						load.Invoke(service, new object[] { typeof(PairedExtenderA).Assembly.Location });
						string refused = "";
						try
						{
							// A DLL with no extenders makes LoadExtension throw. Reflection wraps
							// that exception in a TargetInvocationException, and its inner message
							// is appended last so that shown.Last() finds it.
							load.Invoke(service, new object[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SelleZo.Utils.dll") });
						}
						catch (TargetInvocationException ex)
						{
							refused = ex.InnerException.Message;
						}
						return Texts(Field<ToolStripMenuItem>(f, "fileMenuItem").DropDownItems)
							.Concat(Texts(Field<ToolStripMenuItem>(f, "toolsMenuItem").DropDownItems))
							.Concat(Field<System.Windows.Forms.TabControl>(f, "mainTabControl").TabPages.Cast<TabPage>().Select(p => "tab " + p.Text))
							.Concat(new[] { refused }).ToArray();
					});
					foreach (string controller in new[] { "S3000", "MEFI5", "MEFI6", "A36" })
						Assert.Contains("Edit " + controller + " Diagnostic Information", shown);
					Assert.Contains(shown, s => s.EndsWith("Mailslot Server"));
					Assert.Contains("Configure Plot...", shown);
					Assert.Contains("tab Plot", shown);
					Assert.Equal(Path.Combine(program.ProgramFolder, "SelleZo.Utils.dll") + " does not contain any PIDMonitor extensions.", shown.Last());

					// Configure Extensions: check the mailslot server and the plot tab to preload them;
					// two plug-ins of one assembly follow each other's check and uncheck.
					string[] paired = program.OnWindow(f =>
					{
						Form dialog = Dialog(f, "ExtensionConfigForm");
						// SubItems[1] holds the attribute name, such as "Paired A". SubItems[2]
						// holds the plug-in path that the preload list uses.
						ListViewItem[] items = Field<ListView>(dialog, "extensionListView").Items.Cast<ListViewItem>().ToArray();
						foreach (ListViewItem item in items)
							if (item.SubItems[2].Text == "PIDMonitor.MailslotServer" || item.SubItems[2].Text == "PIDMonitor.PlotTab")
								item.Checked = true;
						ListViewItem[] pair = items.Where(i => i.SubItems[1].Text.StartsWith("Paired")).ToArray();
						// Checking one of the pair checks the other, and unchecking it clears
						// both, so neither is preloaded.
						pair[0].Checked = true;
						string afterCheck = pair[0].Checked + " " + pair[1].Checked;
						pair[0].Checked = false;
						dialog.Close();
						return new[] { afterCheck, pair[0].Checked + " " + pair[1].Checked };
					});
					Assert.Equal(new[] { "True True", "False False" }, paired);
				}
				using (ProgramHost program = new ProgramHost(folder))
				{
					// The second start on the same folder shows the list was kept: the two checked
					// plug-ins load after ModulePIDList, in that order.
					string[] loaded = program.OnWindow(f => Extensions(f).Select(e => e.GetType().Name).ToArray());
					Assert.Equal(new[] { "ModulePIDListExtender", "TSC1MaislotExtender", "PlotTabExtender" }, loaded);
				}
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}

		/// <summary>
		/// Two extenders in one assembly, each carrying the attribute and a constructor that takes
		/// an IContainer; they do nothing else.
		/// </summary>
		[PIDMonitor.Extensibility.PIDMonitorExtender("Paired A")]
		public class PairedExtenderA { public PairedExtenderA(System.ComponentModel.IContainer container) { } }

		[PIDMonitor.Extensibility.PIDMonitorExtender("Paired B")]
		public class PairedExtenderB { public PairedExtenderB(System.ComponentModel.IContainer container) { } }

		/// <summary>The kernel32 calls MailslotServer declares, which reach the native stand-in.</summary>
		static object Win32(string name, params object[] args)
		{
			// Reaches MailslotServer's non-public nested Win32 class and invokes its static method
			// by name, with the arguments boxed as given.
			return typeof(SelleZo.Utils.MailslotServer).GetNestedType("Win32", BindingFlags.NonPublic).GetMethod(name).Invoke(null, args);
		}

		/// <summary>Writes one message to the TSC1Sender mailslot through a handle of its own.</summary>
		static void Send(byte[] message)
		{
			// Opens the mailslot by its \\.\mailslot path on a handle of its own. CreateFile
			// returns -1 when it fails.
			IntPtr handle = (IntPtr)Win32("CreateFile", @"\\.\mailslot\TSC1Sender", 0x40000000u, 1u, IntPtr.Zero, 3u, 0x80u, IntPtr.Zero);
			Assert.NotEqual(new IntPtr(-1), handle);
			Assert.True((bool)Win32("WriteFile", handle, message, (uint)message.Length, 0u, IntPtr.Zero));
			Win32("CloseHandle", handle);
		}

		static void Send(string command)
		{
			// A command message is the four bytes 1, 0, 0, 0 followed by ASCII "test", a tab, the
			// command and a closing NUL. "start speed" thus goes out as 4 + 17 = 21 bytes.
			Send(new byte[] { 1, 0, 0, 0 }.Concat(Encoding.ASCII.GetBytes("test\t" + command + "\0")).ToArray());
		}

		[Fact]
		public void MailslotMessagesFromAnotherHandleSetTheTSC1SendersModeAndSetpoint_AfterAShortMessage()
		{
			string folder = NewFolder();
			try
			{
				using (ProgramHost program = Start(folder, "PIDMonitor.MailslotServer"))
				{
					// a message too short to hold a command is passed over; the server reads on
					Send(new byte[] { 1, 0 });
					Send("start speed");
					Send("speed 1200");
					string sender = null;
					// Delivery is asynchronous, so the loop checks up to 100 times, 100 ms apart
					// (10 s), until ControlMode and SpeedSetpoint read "Speed 1200".
					for (int i = 0; i < 100 && sender != "Speed 1200"; i++)
					{
						Thread.Sleep(100);
						sender = program.OnWindow(f =>
						{
							Control tsc1 = Field<Control>(f, "tsc1SenderCtrl");
							return tsc1.GetType().GetProperty("ControlMode").GetValue(tsc1, null) + " " + tsc1.GetType().GetProperty("SpeedSetpoint").GetValue(tsc1, null);
						});
					}
					Assert.Equal("Speed 1200", sender);

					// the File menu follows the running server, and its item stops it
					Assert.Equal("Stop Mailslot Server / Start Mailslot Server", program.OnWindow(f =>
					{
						ToolStripItem item = Field<ToolStripMenuItem>(f, "fileMenuItem").DropDownItems.Cast<ToolStripItem>().First(i => i.Text.EndsWith("Mailslot Server"));
						string running = item.Text;
						// The click stops the server, and the item's text changes with it.
						item.PerformClick();
						return running + " / " + item.Text;
					}));
				}
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}

		/// <summary>Plays the S3000 (address 0) on virtual channel 0: EEC1 at 1500 rpm every 50 ms.</summary>
		sealed class Engine : IDisposable
		{
			readonly int h;
			readonly Thread thread;
			volatile bool stop;

			public Engine()
			{
				Canlib.canInitializeLibrary();
				h = Canlib.canOpenChannel(0, 0);
				Canlib.canBusOn(h);
				thread = new Thread(() =>
				{
					// Bytes 3 and 4 hold 1500 × 8 = 12000 = 0x2EE0, low byte first (0xE0, 0x2E).
					// At 1/8 rpm a bit this reads as 1500, the value the plot test expects.
					byte[] frame = { 0xF1, 125, 125, 1500 * 8 & 0xFF, 1500 * 8 >> 8, 0, 0xFF, 125 };
					byte[] d = new byte[8];
					int id, dlc, flag;
					long time;
					while (!stop)
					{
						// 0x0CF00400 is priority 3, PF 0xF0, PS 0x04, source address 0.
						Canlib.canWrite(h, 0x0CF00400, frame, 8, Canlib.canMSG_EXT);
						// Frames read on this handle are drained and dropped, so its receive queue
						// doesn't fill while the program talks on the bus.
						while (Canlib.canRead(h, out id, d, out dlc, out flag, out time) == Canlib.canStatus.canOK) { }
						Thread.Sleep(50);
					}
				});
				thread.Start();
			}

			public void Dispose()
			{
				stop = true;
				// The Join comes before bus off and close, so the thread never writes to a closed
				// handle.
				thread.Join();
				Canlib.canBusOff(h);
				Canlib.canClose(h);
			}
		}

		/// <summary>The trace channels of the plot tab's plot.</summary>
		static object[] Traces(Form f)
		{
			// plot is a private field of the PlotTabExtender instance, read through Field.
			Control plot = Field<Control>(Extension(f, "PlotTabExtender"), "plot");
			return ((IEnumerable)plot.GetType().GetProperty("Channels").GetValue(plot, null)).Cast<object>().ToArray();
		}

		static string[] Channels(Form f)
		{
			return Traces(f).Select(c => (string)c.GetType().GetProperty("Name").GetValue(c, null)).ToArray();
		}

		[Fact]
		public void PlotTabPlotsTheEngineSpeedOfThePlayedController_AndPlotConfigOkRemovesADeselectedChannel()
		{
			string folder = NewFolder();
			try
			{
				using (Engine engine = new Engine())
				using (ProgramHost program = Start(folder, "PIDMonitor.PlotTab"))
				{
					Assert.Equal(new[] { "EngineSpeed", "PedalPosition" }, program.OnWindow(f =>
					{
						Field<ToolStripMenuItem>(f, "connectionConnectMenuItem").PerformClick();
						return Channels(f);
					}));
					// 1.5 s at one frame every 50 ms is about 30 frames. The test asks for more
					// than 5 points and a last value of 1500.
					Thread.Sleep(1500);
					double[] speeds = program.OnWindow(f =>
					{
						object trace = Traces(f).First();
						// Y is the trace's non-public list of plotted values.
						return ((System.Collections.Generic.List<double>)trace.GetType().GetField("Y", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(trace)).ToArray();
					});
					Assert.True(speeds.Length > 5, speeds.Length + " points");
					Assert.Equal(1500.0, speeds.Last());

					string[] after = program.OnWindow(f =>
					{
						Field<ToolStripMenuItem>(f, "connectionDisconnectMenuItem").PerformClick();
						// WhenShown is armed before the click. Its handler unchecks EngineSpeed
						// and presses OK, so Channels after the click reads the changed plot.
						WhenShown("PlotConfigForm", dialog =>
						{
							Field<ListView>(dialog, "channelList").Items.Cast<ListViewItem>().First(i => i.Text == "EngineSpeed").Checked = false;
							dialog.Controls.Cast<Control>().OfType<Button>().First(b => b.Text == "OK").PerformClick();
						});
						Field<ToolStripMenuItem>(f, "toolsMenuItem").DropDownItems.Cast<ToolStripItem>().First(i => i.Text == "Configure Plot...").PerformClick();
						return Channels(f);
					});
					Assert.Equal(new[] { "PedalPosition" }, after);
				}
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}

		[Fact]
		public void AnEditSavedThroughTheEditorChangesTheNameATroubleCodeDisplayShows()
		{
			string folder = NewFolder();
			try
			{
				using (ProgramHost program = Start(folder, "PIDMonitor.EditDiagnostics"))
				{
					string[] names = program.OnWindow(f =>
					{
						// Row 0 of the default diagnostics gives an SPN and FMI that the display
						// can name. before is that name ahead of the edit.
						DataRow row = DiagnosticInfo.Default.Diagnostics.Rows[0];
						TroubleCode code = new TroubleCode((int)row["SPN"], (int)row["FMI"], 1, "");
						string before = new TroubleCodeDisplay(code).Name;
						WhenShown("DiagDBEditForm", dialog =>
						{
							DataGrid grid = Field<DataGrid>(dialog, "dataGrid");
							// The test sets row 0, column 0 as the fault name and closes the
							// dialog. The saved file then shows the new name as FaultName.
							grid[0, 0] = "Renamed in the editor";
							dialog.Close();
						});
						Field<ToolStripMenuItem>(f, "fileMenuItem").DropDownItems.Cast<ToolStripItem>().First(i => i.Text == "Edit S3000 Diagnostic Information").PerformClick();
						// A new TroubleCodeDisplay made after the click shows the edited name with
						// the program still running.
						return new[] { before, new TroubleCodeDisplay(code).Name };
					});
					Assert.NotEqual("Renamed in the editor", names[0]);
					Assert.Equal("Renamed in the editor", names[1]);
					Assert.Contains("<FaultName>Renamed in the editor</FaultName>", File.ReadAllText(Path.Combine(program.SettingsFolder, "S3000diagnostics.config")));
				}
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}
	}
}
