/*
 * Starts the application. It raises the Windows timer resolution to 1 ms for as long as the
 * process runs, then builds a service container holding the settings, error reporter, ambient UI
 * properties, diagnostic information and extension service. It runs MainForm on that container,
 * and once the form closes it saves the settings, and also the diagnostic database if it changed.
 * Before the form opens, the diagnostic data is loaded into the shared DiagnosticInfo.Default. The
 * generic database comes from the user's file, or from an embedded default when that file is
 * missing or unreadable. Each ECU database is read from its embedded resource only when its local
 * file is absent.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Xml;

using SelleZo.Utils;
using PIDMonitor.Utils;
using PIDMonitor.Main;
using PIDMonitor.Forms;
using PIDMonitor.Extensibility;
using PIDMonitor.Diagnostics;
using System.Runtime.InteropServices;

namespace PIDMonitor.Main
{
	/// <summary>
	/// Summary description for Program.
	/// </summary>
	public sealed class Program
	{
        /// <summary>
        /// The requested period is in milliseconds, and each timeBeginPeriod call must be matched
        /// by timeEndPeriod with the same value, which the finally block below does.
        /// </summary>
        [DllImport("winmm.dll", EntryPoint="timeBeginPeriod")]
        private static extern uint timeBeginPeriod(uint uPeriod);
        [DllImport("winmm.dll", EntryPoint="timeEndPeriod")]
        private static extern uint timeEndPeriod(uint uPeriod);

        [STAThread]
		static void Main(string[] args)
        {
            timeBeginPeriod(1);
            // The outer try/finally restores the timer resolution even when the inner code throws.
            try
            {
                // These are declared null outside the inner try so that its catch can tell whether
                // the error reporter was created before the failure.
                AppContainer container = null;
                PIDMonitorSettings settings = null;
                AmbientProperties ambientProps = null;
                MessageBoxErrorReporter errorReporter = null;

                MainForm mainForm;
                try
                {
                    // These two calls must come before any window is created;
                    // SetCompatibleTextRenderingDefault throws if a window already exists.
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    ToolStripManager.Renderer = new CustomRenderer();
                    container = new AppContainer();
                    settings = new PIDMonitorSettings();
                    ambientProps = new AmbientProperties();
                    // The reporter reads its options from settings, so settings must be
                    // constructed first.
                    errorReporter = new MessageBoxErrorReporter(container);
                    errorReporter.ShowExceptionsInOrder = settings.AppSettings.ExceptionReportSettings.ShowExceptionsInOrder;
                    errorReporter.ShowExceptionSource = settings.AppSettings.ExceptionReportSettings.ShowExceptionSource;
                    errorReporter.ShowFullExceptionList = settings.AppSettings.ExceptionReportSettings.ShowFullExceptionList;
                    // Stack traces stay hidden whatever the settings say.
                    errorReporter.ShowExceptionStackTraces = false;
                    // The database loads before the services are registered and before MainForm is
                    // built, so the form sees loaded data; any load errors are reported while the
                    // reporter has no UIWindow yet.
                    LoadDiagnosticsDB(errorReporter);

                    ambientProps.Font = new System.Drawing.Font("Tahoma", 8.0f);
                    ambientProps.ForeColor = System.Drawing.SystemColors.ControlText;
                    ambientProps.BackColor = System.Drawing.SystemColors.Control;

                    // All services are registered before MainForm is constructed because the form
                    // receives the container; the one settings object is registered under both
                    // IConfigService and IPIDMonitorSettings.
                    container.Services.AddService(typeof(IErrorReporter), errorReporter);
                    container.Services.AddService(typeof(AmbientProperties), ambientProps);
                    container.Services.AddService(typeof(IConfigService), settings);
                    container.Services.AddService(typeof(IPIDMonitorSettings), settings);
                    container.Services.AddService(typeof(DiagnosticInfo), DiagnosticInfo.Default);
                    container.Services.AddService(typeof(IExtensionService), new ExtensionService(container));

                    mainForm = new MainForm(container);
                    // The form serves as the reporter's window only while Application.Run is
                    // active, and it is cleared afterwards so that later reports do not refer to a
                    // closed form.
                    errorReporter.UIWindow = mainForm;
                    Application.Run(mainForm);
                    errorReporter.UIWindow = null;

                    // Each save has its own try, so a failure to save settings still lets the
                    // diagnostic database be saved.
                    try
                    {
                        settings.Save();
                    }
                    catch (Exception ex)
                    {
                        errorReporter.ReportError("Failed to save application settings", ex);
                    }

                    try
                    {
                        // The file is rewritten only when the shared diagnostic info reports
                        // changes, which leaves an untouched file as it is.
                        if (DiagnosticInfo.Default.HasChanges())
                        {
                            using (StreamWriter writer = new StreamWriter(AppPaths.DiagnosticsDatabasePath))
                            {
                                using (XmlTextWriter dbFile = new XmlTextWriter(writer))
                                {
                                    DiagnosticInfo.Default.SaveTo(dbFile);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        errorReporter.ReportError("Failed to save your custom diagnostic inforation and it is lost now", ex);
                    }
                }
                catch (Exception ex)
                {
                    // If construction failed before the reporter existed, a plain MessageBox shows
                    // the full exception text instead.
                    if (errorReporter == null)
                    {
                        MessageBox.Show("A critical application error has occured:" + ex.ToString());
                    }
                    else
                    {
                        errorReporter.ReportError("A critical application error has occured", ex);
                    }
                }
            }
            finally
            {
                timeEndPeriod(1);
            }
        }

        /// <summary>
        /// This menthod simply loads a default, generic diagnostic trouble code database
        /// </summary>
        /// <param name="errorReporter"></param>
        private static void LoadDiagnosticsDB(IErrorReporter errorReporter)
        {
            // This flag stays false when the user file is missing or fails to parse, and in both
            // cases the embedded default is loaded below.
            bool loaded = false;

            string ECUdiagDB;
            if (File.Exists(AppPaths.DiagnosticsDatabasePath))
            {
                try
                {
                    using (TextReader reader = new StreamReader(AppPaths.DiagnosticsDatabasePath))
                    {
                        using (XmlTextReader dbFile = new XmlTextReader(reader))
                        {
                            // With no resolver set, the reader does not fetch external resources
                            // that the file refers to.
                            dbFile.XmlResolver = null;
                            DiagnosticInfo.Default.LoadFrom(dbFile);
                            loaded = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A parse or read failure is reported but not rethrown, so control reaches the
                    // default load with loaded still false.
                    errorReporter.ReportError("Failed to load your custom diagnostic information. I will now try the default configuration", ex);
                }
            }
            else
            {
                // Creating local app settings folder. If this folder can not be created
                // we cannot save user settings anyway, so report exceptions. Need to create way
                // before we need it because error reporter uses these folders when saving reports.

                AssemblyName assemblyName = Assembly.GetEntryAssembly().GetName();
                string version = assemblyName.Version.Major.ToString() + "." + assemblyName.Version.Minor.ToString();
                // This gives LocalApplicationData\<company>\<assembly name>\<major.minor>.
                string path = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                    + @"\" + Path.Combine(AssemblyInfoUtil.AssemblyCompany, Path.Combine(assemblyName.Name, version));
                DirectoryInfo info = new DirectoryInfo(path);
                // Create does nothing if the folder exists; if it throws, the exception is not
                // caught here and reaches Main's outer catch, which reports a critical error and
                // the form never opens.
                info.Create();
            }

            // This covers both a missing user file and one that could not be read.
            if (!loaded)
            {
                try
                {
                    // Load default, generic diagnostics DB
                    using (TextReader reader = new StringReader(Properties.Resources.DefaultDiagnosticsDB))
                    {
                        using (XmlTextReader dbFile = new XmlTextReader(reader))
                        {
                            DiagnosticInfo.Default.LoadFrom(dbFile);
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorReporter.ReportError("Failed to load diagnostic information. Descriptive trouble code names will not be available", ex);
                }
                
                // Because the write is skipped when the file exists, an unreadable user file is
                // kept and the default is written only when there was no file.
                try
                {
                    // Save default DB as custum database for the user, keeping any file of theirs
                    if (!File.Exists(AppPaths.DiagnosticsDatabasePath))
                    using (StreamWriter writer = new StreamWriter(AppPaths.DiagnosticsDatabasePath))
                    {
                        using (XmlTextWriter dbFile = new XmlTextWriter(writer))
                        {
                            DiagnosticInfo.Default.SaveTo(dbFile);
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorReporter.ReportError("Failed to save default diagnostic information", ex);
                }
            }

            // The four ECU databases are handled one after another, each loading into the same
            // shared DiagnosticInfo.Default.
            ECUdiagDB = AppPaths.DiagnosticsS3000DatabasePath;
            LoadDiagDatabases("S3000", ECUdiagDB, Properties.Resources.S3000diagnosticsDB, errorReporter);

            ECUdiagDB = AppPaths.DiagnosticsMEFI5DatabasePath;
            LoadDiagDatabases("MEFI5", ECUdiagDB, Properties.Resources.MEFI5diagnosticsDB, errorReporter);

            ECUdiagDB = AppPaths.DiagnosticsMEFI6DatabasePath;
            LoadDiagDatabases("MEFI6", ECUdiagDB, Properties.Resources.MEFI6diagnosticsDB, errorReporter);

            ECUdiagDB = AppPaths.DiagnosticsA36DatabasePath;
            LoadDiagDatabases("A36", ECUdiagDB, Properties.Resources.A36diagnosticsDB, errorReporter);
        }

        /// <summary>
        /// This menthod will load an ECU model specific diag code DB.
        /// </summary>
        /// <param name="ECUtypeName"></param>
        /// <param name="ECUdiagLocalDB"></param>
        /// <param name="ECUdiagDefaultDB"></param>
        /// <param name="errorReporter"></param>
        private static void LoadDiagDatabases(string ECUtypeName, string ECUdiagLocalDB, string ECUdiagDefaultDB, IErrorReporter errorReporter)
        {            
            // When the local file already exists this method does nothing, and that file is not
            // read here.
            if (!File.Exists(ECUdiagLocalDB))
            {
                try
                {
                    // Load default, generic diagnostics DB
                    using (TextReader reader = new StringReader(ECUdiagDefaultDB))
                    {
                        using (XmlTextReader dbFile = new XmlTextReader(reader))
                        {
                            DiagnosticInfo.Default.LoadFrom(dbFile);
                        }
                    }

                    // The nested try keeps a save failure separate from a load failure; if the
                    // load throws, the save is skipped and only the load error is reported.
                    try
                    {
                        // Save default DB as custum database for the user
                        using (StreamWriter writer = new StreamWriter(ECUdiagLocalDB))
                        {
                            using (XmlTextWriter dbFile = new XmlTextWriter(writer))
                            {
                                // This writes the shared DiagnosticInfo.Default object, not just
                                // the embedded text that was read above.
                                DiagnosticInfo.Default.SaveTo(dbFile);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        errorReporter.ReportError("Failed to save default " + ECUtypeName + " diagnostic information", ex);
                    }
                }
                catch (Exception ex)
                {
                    errorReporter.ReportError("Failed to load  " + ECUtypeName + " default diagnostic information.", ex);
                }            
            }
        }
	}
}
