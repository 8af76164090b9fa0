using System;
using System.Windows.Forms;
using System.ComponentModel;
using PIDMonitor.Extensibility;
using System.Drawing;
using System.Reflection;
using System.Xml;
using System.IO;
using SelleZo.Utils;
using SelleZo.CAN;
using PIDMonitor.Diagnostics;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace PIDMonitor.EditDiagnostics
{
	/// <summary>
	/// This extender provides an editor GUI for the DTC diagnostic database
	/// </summary>
	[PIDMonitorExtender("Diagnostic Database Editor", WarnOnRemove = true)]
    [ToolboxBitmap(typeof(DiagDBEditor))]
	public class DiagDBEditor : Component
	{
		private IUserInterfaceService _ui;
        private IMenuCommandService _menuCommandSvc;
        private PIDMonitorMenuCommand _menuCommandS3000;
        private PIDMonitorMenuCommand _menuCommandMEFI5;
        private PIDMonitorMenuCommand _menuCommandMEFI6;
        private PIDMonitorMenuCommand _menuCommandA36;
		private DiagnosticInfo _database;
		private string DiagDBLocalPath;  // local diagnostics database path

        /// <summary>
        /// Must be called with a container: Add runs first so that GetService can resolve services
        /// through the site it assigns. Until then, every lookup returns null.
        /// </summary>
        public DiagDBEditor(IContainer container)
		{
			container.Add(this);

			_ui  = GetService(typeof(IUserInterfaceService)) as IUserInterfaceService;
			_database = GetService(typeof(DiagnosticInfo)) as DiagnosticInfo;
            _menuCommandSvc = GetService(typeof(IMenuCommandService)) as IMenuCommandService;
			
			// Each missing service stops construction at once, so no menu command is registered
			// with only part of the setup done.
			if (_ui == null)
			{
				throw new NullReferenceException("Failed to acquire the IUserInterface service");
			}
			if (_database == null)
			{
				throw new NullReferenceException("Failed to acquire the DiagnosticInfo service");
			}
            if (_menuCommandSvc == null)
            {
            throw new NullReferenceException("Failed to acquire the IMenuCommandService service");
            }

            // get the path to the diagnostics database
            DiagDBLocalPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);             

            // The four command GUIDs differ only in the last hex digit. Each command needs its
            // own, so a new controller type needs an unused GUID.
            Guid guidEditS3000 = new Guid("d5558936-7ba4-42a3-b2b1-c585d2e456f9");
            CommandID commandEditS3000 = new CommandID(guidEditS3000, 1);
            _menuCommandS3000 = new PIDMonitorMenuCommand(new EventHandler(OnEditS3000Database),
                                       commandEditS3000, PIDMonitorMenu.File, "Edit S3000 Diagnostic Information",
                                       new Bitmap(this.GetType(), "DiagDBEditor.bmp"), Color.Black, Keys.None);
            _menuCommandS3000.AddToToolbar = true;
            _menuCommandS3000.ToolbarPriority = 200;
            _menuCommandSvc.AddCommand(_menuCommandS3000);

            Guid guidEditMEFI5 = new Guid("d5558936-7ba4-42a3-b2b1-c585d2e456fa");
            CommandID commandEditMEFI5 = new CommandID(guidEditMEFI5, 1);
            _menuCommandMEFI5 = new PIDMonitorMenuCommand(new EventHandler(OnEditMEFI5Database),
                                       commandEditMEFI5, PIDMonitorMenu.File, "Edit MEFI5 Diagnostic Information",
                                       new Bitmap(this.GetType(), "DiagDBEditor.bmp"), Color.Black, Keys.None);
            _menuCommandMEFI5.AddToToolbar = true;
            _menuCommandMEFI5.ToolbarPriority = 200;
            _menuCommandSvc.AddCommand(_menuCommandMEFI5);

            Guid guidEditMEFI6 = new Guid("d5558936-7ba4-42a3-b2b1-c585d2e456fb");
            CommandID commandEditMEFI6 = new CommandID(guidEditMEFI6, 1);
            _menuCommandMEFI6 = new PIDMonitorMenuCommand(new EventHandler(OnEditMEFI6Database),
                                       commandEditMEFI6, PIDMonitorMenu.File, "Edit MEFI6 Diagnostic Information",
                                       new Bitmap(this.GetType(), "DiagDBEditor.bmp"), Color.Black, Keys.None);
            _menuCommandMEFI6.AddToToolbar = true;
            _menuCommandMEFI6.ToolbarPriority = 200;
            _menuCommandSvc.AddCommand(_menuCommandMEFI6);

            Guid guidEditA36 = new Guid("d5558936-7ba4-42a3-b2b1-c585d2e456fc");
            CommandID commandEditA36 = new CommandID(guidEditA36, 1);
            _menuCommandA36 = new PIDMonitorMenuCommand(new EventHandler(OnEditA36Database),
                                       commandEditA36, PIDMonitorMenu.File, "Edit A36 Diagnostic Information",
                                       new Bitmap(this.GetType(), "DiagDBEditor.bmp"), Color.Black, Keys.None);
            _menuCommandA36.AddToToolbar = true;
            _menuCommandA36.ToolbarPriority = 200;
            _menuCommandSvc.AddCommand(_menuCommandA36);
        }

		private void OnEditDatabase(object src, EventArgs e)
		{
			_ui.ShowDialog(new DiagDBEditForm(_database));
		}

		/// <summary>
		/// Edit the database of Diagnostic Trouble Codes for the S3000
		/// </summary>	
		private void OnEditS3000Database(object src, EventArgs e)
		{
            // The second argument is compared with SelleZo.CAN.Global.ECUType, so it must match
            // that global's numbering for this controller type.
            OnEditAnyDatabase("S3000", 0);
		}

        /// <summary>
        /// Edit the database of Diagnostic Trouble Codes for the MEFI5
        /// </summary>	
        private void OnEditMEFI5Database(object src, EventArgs e)
        {
            OnEditAnyDatabase("MEFI5", 1);
        }

		/// <summary>
		/// Edit the database of Diagnostic Trouble Codes for the MEFI6
		/// </summary>	
		private void OnEditMEFI6Database(object src, EventArgs e)
		{
            OnEditAnyDatabase("MEFI6", 2);
		}

        /// <summary>
        /// Edit the database of Diagnostic Trouble Codes for the A36
        /// </summary>	
        private void OnEditA36Database(object src, EventArgs e)
        {
            OnEditAnyDatabase("A36", 3);
        }
		
		/// <summary>
        /// generic database editing routine
		/// </summary>	
		private void OnEditAnyDatabase(string ECUtypeName, int ECUtype)
		{
            // build up the local dir name
            Assembly EntryAssembly = Assembly.GetEntryAssembly();
            AssemblyName EntryAssemblyName = EntryAssembly.GetName();
            string Version = EntryAssemblyName.Version.Major.ToString() + "." + EntryAssemblyName.Version.Minor.ToString();
            string DiagSubPath = Path.Combine(AssemblyInfoUtil.AssemblyCompany,
                                                     Path.Combine(EntryAssemblyName.Name, Version));
            // Resolves to LocalApplicationData\<company>\<entry assembly name>\<major.minor>. The
            // directory is never created here, so a missing folder makes the save below throw.
            string LocalDBPath = DiagDBLocalPath + "\\" + DiagSubPath;

            // this is the ECU specific file, we load from here
            string ECUTypeFilePath = LocalDBPath + "\\" + ECUtypeName + "diagnostics.config";

            // this is the default file, we save all changes here
            string DefaultFilePath = LocalDBPath + "\\diagnostics.config";

            // validate the specific diag DB file exits
            FileInfo fi = new FileInfo(ECUTypeFilePath);
			// When the type file is absent, nothing is loaded, and the editor opens on whatever
			// DiagnosticInfo.Default already holds. Saving then writes that content under this
			// type's name.
			if (fi.Exists)
			{
				try
				{
                    using (TextReader textReader = new StreamReader(ECUTypeFilePath))
                    {
                        using (XmlTextReader reader = new XmlTextReader(textReader))
                        {
                            // Setting the resolver to null stops the reader from fetching external
                            // DTDs or entities while the file is parsed.
                            reader.XmlResolver = null;
                            DiagnosticInfo.Default.LoadFrom(reader as XmlReader);
                        }
                    }
				}
				catch (Exception ex)
				{
					// A load failure ends the command before the dialog opens, so the type file is
					// left as it was.
					throw new Exception(@"Failed to load diagnostic information", ex);
				}
			}

			// allow the user to edit this lose set
			_ui.ShowDialog(new DiagDBEditForm(_database));

            // save changes into the specific file
			try
			{
                // The write happens after the dialog returns, however it was closed. StreamWriter
                // truncates or creates the file, so the type file is always rewritten.
                using (TextWriter textWriter = new StreamWriter(ECUTypeFilePath))
                {
                    using (XmlTextWriter writer = new XmlTextWriter(textWriter))
                    {
                        // This writes DiagnosticInfo.Default, not _database, the object the form
                        // is given. The edits are kept only if the two refer to the same data.
                        DiagnosticInfo.Default.SaveTo(writer as XmlWriter);
                    }
                }
			}
			catch (Exception ex)
			{
				throw new Exception(@"Failed to save changes into specific diagnostic information", ex);
			}

            // if this is the ECU type currently in use, also save into the default file
            if (SelleZo.CAN.Global.ECUType == ECUtype)
            {
                try
                {
                    // This write happens after the type file is saved, so a failure here leaves
                    // the type file updated and the default file unchanged.
                    using (TextWriter textWriter = new StreamWriter(DefaultFilePath))
                    {
                        using (XmlTextWriter writer = new XmlTextWriter(textWriter))
                        {
                            DiagnosticInfo.Default.SaveTo(writer as XmlWriter);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception(@"Failed to save changes into default diagnostic information", ex);
                }
            }
		}
	}
}
