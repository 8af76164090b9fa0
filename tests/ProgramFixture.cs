using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace PIDMonitor.Tests
{
	/// <summary>Private fields and properties of the program's objects, read by reflection.</summary>
	public static class Members
	{
		public static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(owner);
		}

		public static object Get(object owner, string property)
		{
			return owner.GetType().GetProperty(property).GetValue(owner, null);
		}

		/// <summary>The plug-ins loaded by the program's extension service.</summary>
		public static object[] Extensions(Form f)
		{
			object service = ((IServiceProvider)f).GetService(f.GetType().Assembly.GetType("PIDMonitor.Utils.IExtensionService"));
			return ((System.Collections.ICollection)service.GetType().GetMethod("GetLoadedExtensions").Invoke(service, null)).Cast<object>().ToArray();
		}

		/// <summary>Shows a dialog of the program's as its menu does, with the window's services.</summary>
		public static Form Dialog(Form f, string type)
		{
			Form dialog = (Form)Activator.CreateInstance(f.GetType().Assembly.GetType("PIDMonitor.Forms." + type));
			dialog.Site = f.Site;
			dialog.Show(f);
			return dialog;
		}
	}

	/// <summary>
	/// Starts PIDMonitor.exe (its Program.Main) in an application domain of the
	/// program's folder (bin/, with PIDMonitor.exe.config, the plug-ins and libwinmm.so), with the
	/// user's data folder (XDG_DATA_HOME) pointed at a fresh folder, and runs the main window on its
	/// own thread (under Xvfb). Non-capturing lambdas are handed to that domain and run on the
	/// window's thread. The data folder is set for the whole process: test classes that start the
	/// program belong to the collection "Program", so that they run one after the other.
	/// </summary>
	public sealed class ProgramHost : IDisposable
	{
		public readonly string DataFolder;
		public readonly string ProgramFolder = FindProgramFolder();
		private readonly string oldDataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
		private readonly string oldConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
		private readonly bool ownsDataFolder;
		private AppDomain domain;
		private ProgramRunner runner;

		/// <param name="dataFolder">The data folder of an earlier start; null for a fresh one,
		/// deleted again on Dispose.</param>
		/// <param name="userSettings">Sections of userSettings written to the user's user.config
		/// before the start, e.g. OnBus.</param>
		public ProgramHost(string dataFolder = null, string userSettings = null)
		{
			ownsDataFolder = dataFolder == null;
			DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "pidmonitor-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(DataFolder);
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataFolder);
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(DataFolder, "roaming"));
			if (userSettings != null)
			{
				Directory.CreateDirectory(SettingsFolder);
				File.WriteAllText(Path.Combine(SettingsFolder, "user.config"),
					"<?xml version=\"1.0\" encoding=\"utf-8\"?><configuration><userSettings>" + userSettings + "</userSettings></configuration>");
			}

			AppDomainSetup setup = new AppDomainSetup();
			setup.ApplicationBase = ProgramFolder + Path.DirectorySeparatorChar;
			setup.ConfigurationFile = Path.Combine(ProgramFolder, "PIDMonitor.exe.config");
			domain = AppDomain.CreateDomain("PIDMonitor", null, setup);
			runner = (ProgramRunner)domain.CreateInstanceFromAndUnwrap(
				typeof(ProgramRunner).Assembly.Location, typeof(ProgramRunner).FullName);
			try
			{
				runner.Start();
			}
			catch
			{
				Environment.SetEnvironmentVariable("XDG_DATA_HOME", oldDataHome);
				Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfigHome);
				if (ownsDataFolder)
					Directory.Delete(DataFolder, true);
				throw;
			}
		}

		/// <summary>Settings > Connection on virtual channel 0 (Kvaser "0"), and the controller type.</summary>
		public static string OnBus(string ecuType = "S3000", string ecuSelectMode = "Manual")
		{
			return "<canSettings deviceName=\"Kvaser\" channelName=\"0\" /><ecuSettings ecuType=\"" + ecuType
				+ "\" ecuSelectMode=\"" + ecuSelectMode + "\" />";
		}

		/// <summary>The user's settings folder of the program, as AppPaths names it.</summary>
		public string SettingsFolder
		{
			get { return Path.Combine(DataFolder, "SelleZo", "PIDMonitor", "1.0"); }
		}

		public T OnWindow<T>(Func<Form, T> read)
		{
			return runner.OnWindow(read);
		}

		/// <summary>As OnWindow, with a serializable argument handed to the program's domain.</summary>
		public T OnWindow<A, T>(A arg, Func<Form, A, T> run)
		{
			return runner.OnWindow(arg, run);
		}

		/// <summary>Closes the main window the user's way and waits for Program.Main to return.</summary>
		public void Close()
		{
			runner.Close();
		}

		public void Dispose()
		{
			try
			{
				if (runner != null)
					runner.Close();
			}
			finally
			{
				runner = null;
				try
				{
					AppDomain.Unload(domain);
				}
				catch (CannotUnloadAppDomainException)
				{
				}
				Environment.SetEnvironmentVariable("XDG_DATA_HOME", oldDataHome);
				Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", oldConfigHome);
				if (ownsDataFolder)
					Directory.Delete(DataFolder, true);
			}
		}

		private static string FindProgramFolder()
		{
			for (DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
			{
				string bin = Path.Combine(d.FullName, "bin");
				if (File.Exists(Path.Combine(bin, "PIDMonitor.exe")))
					return bin;
			}
			throw new FileNotFoundException("bin/PIDMonitor.exe not found above " + AppDomain.CurrentDomain.BaseDirectory);
		}

		/// <summary>Runs in the program's domain.</summary>
		public sealed class ProgramRunner : MarshalByRefObject
		{
			private Thread thread;
			private Exception failure;

			public void Start()
			{
				string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PIDMonitor.exe");
				thread = new Thread(() =>
				{
					try { AppDomain.CurrentDomain.ExecuteAssembly(exe); }
					catch (Exception ex) { failure = ex; }
				});
				thread.SetApartmentState(ApartmentState.STA);
				thread.IsBackground = true;
				thread.Start();

				DateTime until = DateTime.Now.AddSeconds(60);
				while (DateTime.Now < until && thread.IsAlive)
				{
					Form form = MainForm;
					try
					{
						// Runs on the window's thread once its message loop turns, that is after the
						// window's Load (before its handle exists, Invoke would run it right here).
						if (form != null && form.IsHandleCreated
							&& (bool)form.Invoke(new Func<bool>(() => Thread.CurrentThread == thread && form.Visible)))
							return;
					}
					catch (InvalidOperationException) { }
					Thread.Sleep(100);
				}
				throw new Exception("The main window did not open. " + (failure != null ? failure.ToString() : "Open windows: "
					+ string.Join(" | ", Application.OpenForms.Cast<Form>().Select(f => f.Text + ": " + string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text))))));
			}

			private static Form MainForm
			{
				get { return Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().FullName == "PIDMonitor.Forms.MainForm"); }
			}

			public T OnWindow<T>(Func<Form, T> read)
			{
				Form form = MainForm;
				return Run(form, new Func<T>(() => read(form)));
			}

			public T OnWindow<A, T>(A arg, Func<Form, A, T> run)
			{
				Form form = MainForm;
				return Run(form, new Func<T>(() => run(form, arg)));
			}

			/// <summary>Runs on the window's thread; a window that doesn't answer (a dialog left
			/// open) fails the test instead of holding the run.</summary>
			private static T Run<T>(Form form, Func<T> call)
			{
				IAsyncResult result = form.BeginInvoke(call);
				if (!result.AsyncWaitHandle.WaitOne(60000))
					throw new TimeoutException("The main window did not answer within 60 s. Open windows: "
						+ string.Join(" | ", Application.OpenForms.Cast<Form>().Select(f => f.Text)));
				return (T)form.EndInvoke(result);
			}

			public void Close()
			{
				Form form = MainForm;
				System.Collections.IEnumerable extensions = null;
				if (form != null)
				{
					extensions = Run(form, new Func<object[]>(() => Members.Extensions(form)));
					form.BeginInvoke(new Action(form.Close));
				}
				if (!thread.Join(30000))
					throw new Exception("Program.Main did not return after the main window closed.");
				// The program's process would end here, releasing what its plug-ins hold (the
				// mailslot); this domain lives on, so the plug-ins are disposed instead.
				if (extensions != null)
					foreach (IDisposable extension in extensions.OfType<IDisposable>())
						extension.Dispose();
			}

			public override object InitializeLifetimeService()
			{
				return null;
			}
		}
	}
}
