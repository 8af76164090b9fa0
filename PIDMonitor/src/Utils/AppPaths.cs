/*
 * Builds per-user file paths for settings and database files under a folder named by company,
 * calling assembly name and major.minor version. The settings file and database paths are rooted
 * in the local application data folder, and the roaming settings path in the roaming one. Every
 * property recomputes its path on each read.
 */
using System;
using System.IO;
using System.Reflection;
using SelleZo.Utils;

namespace PIDMonitor.Utils
{ public class AppPaths
  {
   private static string GetConfigFileRelativePath()
     {
       System.Reflection.AssemblyName asmName = System.Reflection.Assembly.GetCallingAssembly().GetName();
       string version = asmName.Version.Major.ToString() + "." + asmName.Version.Minor.ToString();
       // Yields a relative path such as company\name\2.5, which callers root under a special
       // folder.
       return Path.Combine(AssemblyInfoUtil.AssemblyCompany, Path.Combine(asmName.Name, version));
     } //  end GetConfigFileRelativePath()

   private static string DiagnosticsDBPath()
     {
      string databaseDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), GetConfigFileRelativePath());
      return databaseDirectory;

     } // end DiagnosticsDBPath()


   public static string LocalUserSettingsPath
     {
       get
        {
          return Path.Combine(DiagnosticsDBPath(), "user.config"); 
        } //  end get
     }//  end LocalUserSettingsPath

   /// <summary>
   /// Uses the same relative folder and file name as LocalUserSettingsPath, rooted in the roaming
   /// folder instead.
   /// </summary>
   public static string RoamingUserSettingsPath
     {
       get
        {
          return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), GetConfigFileRelativePath()), "user.config"); 
        } //  end get
     }// end RoamingUserSettingsPath 

    public static string DiagnosticsDatabasePath
      {
        get
        {
          return Path.Combine(DiagnosticsDBPath(), "diagnostics.config"); 
        } //  end get
      }// end DiagnosticsDatabasePath

    /// <summary>
    /// The four prefixed database files sit beside diagnostics.config in the same local folder,
    /// differing only in file name.
    /// </summary>
    public static string DiagnosticsS3000DatabasePath
      {
        get
        {
          return Path.Combine(DiagnosticsDBPath(), "S3000diagnostics.config"); 
        } //  end get
      }//end DiagnosticsS3000DatabasePath

    public static string DiagnosticsMEFI5DatabasePath
    {
        get
        {
            return Path.Combine(DiagnosticsDBPath(), "MEFI5diagnostics.config");
        } //  end get
    }//end DiagnosticsMEFI5DatabasePath


    public static string DiagnosticsMEFI6DatabasePath
    {
        get
        {
            return Path.Combine(DiagnosticsDBPath(), "MEFI6diagnostics.config");
        } //  end get
    }//end DiagnosticsMEFI6DatabasePath

        public static string DiagnosticsA36DatabasePath
        {
            get
            {
                return Path.Combine(DiagnosticsDBPath(), "A36diagnostics.config");
            } //  end get
        }//end DiagnosticsA36DatabasePath

    } // end class AppPaths
} // end  namespace PIDMonitor.Utils
