/*
 * Static properties read the name, version and descriptive attributes of whichever assembly calls
 * each getter. A missing attribute gives an empty string or an empty array. Each getter asks
 * reflection again, so nothing is cached. The obsolete LocalUserAppDataPath combines several of
 * these getters into a per-version folder under local application data and creates that folder on
 * first use.
 */
using System;
using System.Reflection;
using System.IO;
using System.Security.Cryptography;

namespace SelleZo.Utils
{
	/// <summary>
	/// Reads the descriptive attributes of the calling assembly.
	/// </summary>
	public class AssemblyInfoUtil
	{
		#region Ctor/Dtor

		/// <summary>
		/// Private, so the class is used only through its static members.
		/// </summary>
		private AssemblyInfoUtil()
		{
		}

		#endregion

		#region Accessors...

		public static AssemblyName AssemblyName
		{
			get
			{
				return Assembly.GetCallingAssembly().GetName();
			}
		}

		public static string AssemblyTitle
		{
			get 
			{
				// Only the first title attribute is read, and a title that is present but empty is
				// treated like a missing one.
				object[] attributes = Assembly.GetCallingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
				if( attributes.Length > 0 ) 
				{
					AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
					if( titleAttribute.Title != "" ) 
						return titleAttribute.Title;
				}
				// The fallback takes the executing assembly, which is the one holding this class,
				// and strips the directory and extension from its code base.
				return System.IO.Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
			}
		}

		public static string AssemblyVersion 
		{
			get
			{
				return Assembly.GetCallingAssembly().GetName().Version.ToString();
			}
		}

		public static string[] AssemblyVersionExtra
		{
			get
			{
				// There is one entry per attribute, since the attribute allows several on one
				// assembly.
				object[] attributes = Assembly.GetCallingAssembly().GetCustomAttributes(typeof(AssemblyVersionExtraAttribute), false);
				if (attributes.Length == 0)
					return new string[0];

				string[] exVer = new string[attributes.Length];
				for (int i = 0; i < attributes.Length; i++)
					exVer[i] = ((AssemblyVersionExtraAttribute)attributes[i]).VersionExtra;
				return exVer;
			}
		}

		public static string AssemblyDescription
		{
			get
			{
				object[] attributes = Assembly.GetCallingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
				if( attributes.Length == 0 ) 
					return "";
				return ((AssemblyDescriptionAttribute)attributes[0]).Description;
			}
		}
		
		public static string AssemblyProduct
		{
			get
			{
				object[] attributes = Assembly.GetCallingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
				if( attributes.Length == 0 ) 
					return "";
				return ((AssemblyProductAttribute)attributes[0]).Product;
			}
		}
		
		public static string AssemblyCopyright 
		{
			get
			{
				object[] attributes = Assembly.GetCallingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
				if( attributes.Length == 0 ) 
					return "";
				return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
			}
		}
		
		public static string AssemblyCompany
		{
			get
			{
				object[] attributes = Assembly.GetCallingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
				if( attributes.Length == 0 ) 
					return "";
				return ((AssemblyCompanyAttribute)attributes[0]).Company;
			}
		}
		[Obsolete]
		internal static string LocalUserAppDataPath 
		{
			get 
			{
				string localPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
				// These getters are called from inside this class, so the calling assembly is this
				// library, and the path reads LocalApplicationData, Company, Name, Version of this
				// library.
				string andAppPath = System.IO.Path.Combine(System.IO.Path.Combine(System.IO.Path.Combine(localPath, AssemblyCompany), AssemblyName.Name), AssemblyVersion);
				// The lock stops the check and the creation from interleaving between threads of
				// this process.
				lock (typeof(AssemblyInfoUtil))
				{
					if (!Directory.Exists(andAppPath)) 
					{
						Directory.CreateDirectory(andAppPath);
					}
				}
				return andAppPath;
			}
		}

		#endregion
	}
}
