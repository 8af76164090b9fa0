/*
 * Loads plugin assemblies by path and creates one instance of each type marked with
 * PIDMonitorExtenderAttribute that has a constructor taking an IContainer, passing in the shared
 * container. Instances are kept for the life of the service, and GetLoadedExtensions returns them
 * as a read-only view.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using PIDMonitor.Extensibility;
using System.ComponentModel;
using System.Windows.Forms;

namespace PIDMonitor.Utils
{
	/// <summary>
	/// Summary description for ExtensionService.
	/// </summary>
	public class ExtensionService : IExtensionService
	{
		private IContainer container = null;
		private ArrayList extensions = new ArrayList();

		public ExtensionService(IContainer container)
		{
			this.container = container;
		}

		public System.Collections.ICollection GetLoadedExtensions()
		{
			return System.Collections.ArrayList.ReadOnly(extensions);
		}

		public void LoadExtension(string path)
		{
			bool extensionExists = false;

			Assembly asm = LoadAssembly(path);
			Type[] types = asm.GetTypes();

			foreach(Type t in types)
			{
				if (Attribute.IsDefined(t, typeof(PIDMonitorExtenderAttribute)))
				{
					// Marked types without an IContainer constructor are skipped silently and do
					// not count as extensions.
					ConstructorInfo ci = t.GetConstructor(new Type[] { typeof(IContainer) });
					if (ci != null)
					{
						bool isNew = true;
						foreach (object extension in extensions)
						{
							// Duplicates are found by exact type, so loading the same assembly
							// twice adds nothing but still counts as success.
							if (extension.GetType() == t)
							{
								isNew = false;
								break;
							}
						}

						if (isNew)
						{
							extensions.Add(	ci.Invoke(	new object[]
						{ container } ));
						}
						extensionExists = true;	
					}
				}
			}

			if (!extensionExists)
			{
				throw new Exception(path + " does not contain any PIDMonitor extensions.");
			}
		}

		public Assembly LoadAssembly(string path)
		{
			string dllPath = path;
			// If "plugin" is not a file but "plugin.dll" is, the latter is loaded; if neither
			// exists, the original path goes to LoadFrom, which throws.
			string guessPath = path + ".dll";
			
			if(File.Exists(path)) dllPath = Path.GetFullPath(path);
			else if(File.Exists(guessPath)) dllPath = Path.GetFullPath(guessPath);

			return Assembly.LoadFrom(dllPath);
		}
	}
}
