/*
 * Opens the application's exe config merged with a roaming and a local per-user file, and exposes
 * it as two section groups: "applicationSettings", holding the exception report options, and
 * "userSettings", holding the UI, recorder, CAN, extension and ECU sections. Both group getters go
 * through the one Configuration built in the constructor, and each adds an empty group in memory
 * when the merged files declare none. Save strips the application sections before writing, so only
 * user sections reach the user file. Extension paths and recorder PIDs are kept in keyed element
 * collections; extension paths are stored relative to the executable's directory without ".dll"
 * and expanded again on every read.
 */
#define DEBUG

using System;
using System.IO;
using System.Configuration;
using System.Reflection;

namespace PIDMonitor.Utils
{
   /// <summary>
   /// This class wraps "PIDMonitor.exe.config" files.
   /// </summary>
   public class PIDMonitorSettings : IPIDMonitorSettings, PIDMonitor.Extensibility.IConfigService
   {
      /// <summary>
      /// Set once by the constructor; GetConfiguration, both group getters and Save all share this
      /// same object, so a change made through one getter is what Save later writes.
      /// </summary>
      Configuration config = null;

      public PIDMonitorSettings()
      {
          //build a config file map for explictly loading config files
          ExeConfigurationFileMap configMap = new ExeConfigurationFileMap();

          //Set paths for the config files
          configMap.ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
          // Under PerUserRoamingAndLocal a value in the local user file overrides the roaming
          // file, which overrides the exe config, and Save on the resulting Configuration writes
          // to the local user file.
          configMap.RoamingUserConfigFilename = AppPaths.RoamingUserSettingsPath;
          configMap.LocalUserConfigFilename = AppPaths.LocalUserSettingsPath;

          //read config files and merge them into a custom configuration collection
          //in the precedence described at (http://msdn.microsoft.com/en-us/library/ms173233.aspx)
          this.config = ConfigurationManager.OpenMappedExeConfiguration(configMap, ConfigurationUserLevel.PerUserRoamingAndLocal);
      }

      /// <summary>
      /// The keys are copied into an ArrayList before the loop because removing entries while
      /// enumerating the collection's own Keys would break the enumeration. The removal acts on
      /// this object's in-memory configuration, so after Save the application sections are gone
      /// from AppSettings until the settings are opened again.
      /// </summary>
      public void Save()
      {
         // Writes the user's sections whole, so that unchanged collection items and removals
         // last (a save of only what changed drops them under Mono). The application's sections
         // belong in the exe config, not in user.config: they are left out.
         foreach (string name in new System.Collections.ArrayList(AppSettings.Sections.Keys))
            AppSettings.Sections.Remove(name);
         // ConfigurationSaveMode.Full writes every property of each remaining section, including
         // values equal to their defaults.
         GetConfiguration().Save(ConfigurationSaveMode.Full);
      }


      /// <summary>
      /// Returns the object opened in the constructor; no other code shown replaces it.
      /// </summary>
      public Configuration GetConfiguration()
      {
         return config;
      }

      public AppSettingsGroup AppSettings
      {
         get
         {
            // The cast throws InvalidCastException if a group named "applicationSettings" exists
            // but is declared with a different type.
            AppSettingsGroup grp = (AppSettingsGroup)GetConfiguration().SectionGroups["applicationSettings"];

            if (grp == null)
            {
               // The group is added only in memory and is written out only by a later Save;
               // re-reading it by name returns the instance now held by the configuration.
               GetConfiguration().SectionGroups.Add("applicationSettings", new AppSettingsGroup());
               grp = (AppSettingsGroup)GetConfiguration().SectionGroups["applicationSettings"];
            }


            return grp;
         }
      }

      public UserSettingsGroup UserSettings
      {
         get
         {
            // Same pattern as AppSettings: the cast throws if a "userSettings" group of another
            // type is declared, and a missing group is added in memory.
            UserSettingsGroup grp = (UserSettingsGroup)GetConfiguration().SectionGroups["userSettings"];

            if (grp == null)
            {
               GetConfiguration().SectionGroups.Add("userSettings", new UserSettingsGroup());
               grp = (UserSettingsGroup)GetConfiguration().SectionGroups["userSettings"];
            }


            return grp;
         }
      }
   }

   #region config file setup

   /// <summary>
   /// Each property looks up its section by name and casts it, so a section the configuration does
   /// not declare comes back as null and a section of another type throws on the cast.
   /// </summary>
   public class UserSettingsGroup : ConfigurationSectionGroup
   {
      public UISettings UISettings
      {
         get { return (UISettings)Sections["userInterfaceSettings"]; }
      }

      public RecorderSettings RecorderSettings
      {
         get { return (RecorderSettings)Sections["recorderSettings"]; }
      }

      public SelleZo.CAN.CANSettings CANSettings
      {
         get { return (SelleZo.CAN.CANSettings)Sections["canSettings"]; }
      }

      public ExtensionSettings ExtensionSettings
      {
         get { return (ExtensionSettings)Sections["extensionSettings"]; }
      }

      public ECUSettings ECUSettings
      {
          get { return (ECUSettings)Sections["ecuSettings"]; }
      }
   }

   /// <summary>
   /// Groups the sections that Save removes before writing, so they are read from the exe config
   /// rather than the user file.
   /// </summary>
   public class AppSettingsGroup : ConfigurationSectionGroup
   {
      public ExceptionReportSettings ExceptionReportSettings
      {
         get { return (ExceptionReportSettings)Sections["exceptionReportSettings"]; }
      }
   }

   #endregion

   /// <summary>
   /// Each property reads and writes the section's property bag by the attribute name in its
   /// ConfigurationProperty; an absent attribute yields the declared default.
   /// </summary>
   public class UISettings : ConfigurationSection
   {
      [ConfigurationProperty("showStatusbar", DefaultValue=true)]
      public bool ShowStatusbar
      {
         get { return (bool)this["showStatusbar"]; }
         set { this["showStatusbar"] = value; }
      }

      [ConfigurationProperty("showToolbar", DefaultValue=true)]
      public bool ShowToolbar
      {
         get { return (bool)this["showToolbar"]; }
         set { this["showToolbar"] = value; }
      }

      /// <summary>
      /// The default is given as a string and converted to Point by the configuration system when
      /// no value is stored.
      /// </summary>
      [ConfigurationProperty("wndLocation", DefaultValue="-32768,-32768")]
      public System.Drawing.Point MainWindowLocation
      {
         get { return (System.Drawing.Point)this["wndLocation"]; }
         set { this["wndLocation"] = value; }
      }

      [ConfigurationProperty("wndSize", DefaultValue="-32768,-32768")]
      public System.Drawing.Size MainWindowSize
      {
         get { return (System.Drawing.Size)this["wndSize"]; }
         set { this["wndSize"] = value; }
      }

      [ConfigurationProperty("wndState", DefaultValue=System.Windows.Forms.FormWindowState.Normal)]
      public System.Windows.Forms.FormWindowState MainWindowState
      {
         get { return (System.Windows.Forms.FormWindowState)this["wndState"]; }
         set { this["wndState"] = value; }
      }

      /// <summary>
      /// The default is written as 0U so that the stored default is a boxed uint; the getter's
      /// unboxing cast needs exactly that type.
      /// </summary>
      [ConfigurationProperty("selectedTab", DefaultValue = 0U, IsRequired = false)]
      public uint SelectedTab
      {
         get { return (uint)this["selectedTab"]; }
         set { this["selectedTab"] = value; }
      }
   }
   
   /// <summary>
   /// The "preload" collection lists extensions; its elements are keyed by their expanded Path.
   /// </summary>
   public class ExtensionSettings : ConfigurationSection
   {
      [ConfigurationProperty("preload")]
      [ConfigurationCollection(typeof(ExtensionConfigElement))] 
      public ExtensionConfigurationCollection LoadedExtensions
      {
         get { return (ExtensionConfigurationCollection)this["preload"]; }
      }
   }

   /// <summary>
   /// Both values are plain strings with defaults used when the attributes are absent; nothing here
   /// checks them against a set of allowed names.
   /// </summary>
   public class ECUSettings : ConfigurationSection
   {
       [ConfigurationProperty("ecuType", DefaultValue = "S3000", IsRequired = false)]
       public string ECUTypeName
       {
           get { return (string)this["ecuType"]; }
           set { this["ecuType"] = value; }
       }

       [ConfigurationProperty("ecuSelectMode", DefaultValue = "Unknown", IsRequired = false)]
       public string ECUSelectMethod
       {
           get { return (string)this["ecuSelectMode"]; }
           set { this["ecuSelectMode"] = value; }
       }
   }

   #region Extension configuration

   /// <summary>
   /// configuration collection element for holding the collection of all the extensions loaded at startup
   /// </summary>
   public class ExtensionConfigurationCollection : ConfigurationElementCollection
   {
      public ExtensionConfigurationCollection() 
      {
      }

      protected override ConfigurationElement CreateNewElement()
      {
         return new ExtensionConfigElement();
      }

      /// <summary>
      /// The key is the Path getter's result, which is expanded against the executable's directory
      /// and may gain ".dll" depending on which files exist at that moment, so two entries naming
      /// the same file in different forms share one key.
      /// </summary>
      protected override object GetElementKey(ConfigurationElement element)
      {
         return(((ExtensionConfigElement)element).Path);
      }

      /// <summary>
      /// Setting an index removes any element already there and inserts the new one at the same
      /// position, so the count does not change.
      /// </summary>
      public ExtensionConfigElement this[int index]
      {
         get { return (ExtensionConfigElement)BaseGet(index);	}
         set
         {
            if ( BaseGet(index) != null ) 
            {
               BaseRemoveAt(index);
            }
            BaseAdd(index, value);
         } 
      }

      public void Add(ExtensionConfigElement elmt)
      {
         BaseAdd(elmt);
      }

      /// <summary>
      /// The path goes through the Path setter, so it is stored relative and without ".dll" before
      /// being added.
      /// </summary>
      public void Add(String path) 
      { 
         ExtensionConfigElement elmt = new ExtensionConfigElement();
         elmt.Path = path;
         Add(elmt); 
      }


      public void Remove(ExtensionConfigElement elmt)
      {
         // Removal is by the element's expanded Path, the same key GetElementKey produces.
         BaseRemove(elmt.Path);
      }

      public void RemoveAt(int index) 
      {
         BaseRemoveAt(index);
      }
   }

   /// <summary>
   /// configuration element for the configuration file.
   /// </summary>
   [ConfigurationCollection(typeof(ExtensionConfigElement))] 
   public class ExtensionConfigElement : ConfigurationElement 
   {
      [ConfigurationProperty("path", IsRequired = true, IsKey = true)]
      public string Path
      {
         // Rooted stored paths are returned unchanged. For a stored "Plugins\Foo", the result is
         // BaseDirectory combined with "Plugins\Foo"; if that file does not exist but
         // "Plugins\Foo.dll" does, the ".dll" form is returned instead.
         get 
         {
            string _path = (string)this["path"];

            // relative paths will be expanded relative to the directory containing the executable assembly
            if (!System.IO.Path.IsPathRooted(_path))
            {
               _path = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, _path);
               
               // appending .dll is to accomodate for the case where you pass in an assembly name
               // without the extension (.dll) and the dll is not in the GAC
               if ((!File.Exists(_path)) && (File.Exists(_path + ".dll")))
                  return _path + ".dll";
            }

            return (_path);
         }
         // The prefix test ignores case, and a value outside BaseDirectory stays absolute. For
         // BaseDirectory + "Ext\A.DLL", the prefix is cut to give "Ext\A.DLL" and the extension to
         // give "Ext\A". A null value throws at ToLower.
         set 
         {
            //always store the path as a relative path.
            string s = value;
            if (value.ToLower().StartsWith(AppDomain.CurrentDomain.BaseDirectory.ToLower()))
               s = value.Substring(AppDomain.CurrentDomain.BaseDirectory.Length);

            // don't have to specify .dll (it's assumed)
            if (s.ToLower().EndsWith(".dll"))
               s = s.Substring(0, s.Length - 4);

            this["path"] = s; 
         }
      }

      /// <summary>
      /// Both paths are loaded through ExtensionService.LoadAssembly; if loading either one throws,
      /// the result is a case-sensitive comparison of the expanded Path strings, otherwise it is
      /// whether the two loads returned the same Assembly reference.
      /// </summary>
      public override bool Equals(object compareTo)
      {
         if (!(compareTo is ExtensionConfigElement))
            return false;

         ExtensionService exService = new ExtensionService(null);
         System.Reflection.Assembly a = null,  b = null;

         // if the path is an invalid assembly, we won't even test it
         try
         {
            a = exService.LoadAssembly(Path);
         }
         catch
         {
            return (this.Path == ((ExtensionConfigElement)(compareTo)).Path);
         }

         // if the path is an invalid assembly, we won't even test it
         try
         {
            b = exService.LoadAssembly(((ExtensionConfigElement)(compareTo)).Path);
         }
         catch
         {
            return (this.Path == ((ExtensionConfigElement)(compareTo)).Path);
         }

         return (a == b);
      }

      /// <summary>
      /// The hash comes from the expanded Path string, not from the loaded assembly.
      /// </summary>
      public override int GetHashCode()
      {
         return this.Path.GetHashCode();
      }
   }

   #endregion
   
   /// <summary>
   /// All three options default to false when the section or its attributes are absent.
   /// </summary>
   public class ExceptionReportSettings : ConfigurationSection
   {
      [ConfigurationProperty("showFullExceptionList", DefaultValue=false)]
      public bool ShowFullExceptionList
      {
         get { return (bool)this["showFullExceptionList"]; }
         set { this["showFullExceptionList"] = value; }
      }

      [ConfigurationProperty("showExceptionsInOrder", DefaultValue=false)]
      public bool ShowExceptionsInOrder
      {
         get { return (bool)this["showExceptionsInOrder"]; }
         set { this["showExceptionsInOrder"] = value; }
      }

      [ConfigurationProperty("showExceptionSource", DefaultValue=false)]
      public bool ShowExceptionSource
      {
         get { return (bool)this["showExceptionSource"]; }
         set { this["showExceptionSource"] = value; }
      }
   }


   #region recorder service settings
   /// <summary>
   /// Holds two PID lists, heading and recorded, which share the same collection type, plus the
   /// recording options.
   /// </summary>
   public class RecorderSettings : ConfigurationSection
   {
      [ConfigurationProperty("headingPIDs", IsDefaultCollection=false)]
      [ConfigurationCollection(typeof(RecorderPidNameConfigurationCollection))]
      public RecorderPidNameConfigurationCollection HeadingPIDs
      {
         get { return (RecorderPidNameConfigurationCollection)this[ "headingPIDs" ]; }
      }
   
      [ConfigurationProperty("recordedPIDs", IsDefaultCollection=false)]
      [ConfigurationCollection(typeof(RecorderPidNameConfigurationCollection))]
      public RecorderPidNameConfigurationCollection RecordedPIDs
      {
         get { return (RecorderPidNameConfigurationCollection)this[ "recordedPIDs" ]; }
      }

      [ConfigurationProperty("performTextLookups", DefaultValue = true)]
      public bool PerformTextLookups
      {
         get { return (bool)this["performTextLookups"]; }
         set { this["performTextLookups"] = value; }
      }

      [ConfigurationProperty("unitsBeforeNames", DefaultValue = false)]
      public bool UnitsBeforeNames
      {
         get { return (bool)this["unitsBeforeNames"]; }
         set { this["unitsBeforeNames"] = value; }
      }

      /// <summary>
      /// The validator rejects any value below 1, whether it is loaded from a file or assigned
      /// through the setter.
      /// </summary>
      [ConfigurationProperty("samplePeriod", DefaultValue=20)]
      [IntegerValidator(MinValue=1)]
      public int SamplePeriod
      {
         get { return (int)this["samplePeriod"]; }
         set { this["samplePeriod"] = value; }
      }
   }

   /// <summary>
   /// Configuration collection element
   /// </summary>
   public class RecorderPidNameConfigurationCollection : ConfigurationElementCollection
   {
      public RecorderPidNameConfigurationCollection() {}

      protected override ConfigurationElement CreateNewElement()
      {
         return new RecorderPidNameConfigElement();
      }

      protected override object GetElementKey(ConfigurationElement element)
      {
         // Elements are keyed by their PID string, so each PID can appear at most once per list.
         return(((RecorderPidNameConfigElement)element).ModulePID);
      }

      public RecorderPidNameConfigElement this[int index]
      {
         get { return (RecorderPidNameConfigElement)BaseGet(index);	}
         set
         {
            if ( BaseGet(index) != null ) 
            {
               BaseRemoveAt(index);
            }
            BaseAdd(index, value);
         } 
      }

      /// <summary>
      /// Hides the inherited string indexer with a lookup by PID key; an absent PID returns null.
      /// </summary>
      public new RecorderPidNameConfigElement this[String pid]
      {
         get { return (RecorderPidNameConfigElement)BaseGet(pid); }
      }

      public int IndexOf(RecorderPidNameConfigElement pid) { return BaseIndexOf(pid); }

      public void Add(RecorderPidNameConfigElement pid) { BaseAdd(pid); }
      public void Add(String pid) { Add(new RecorderPidNameConfigElement(pid)); }

      /// <summary>
      /// Passing false for throwIfExists means adding a PID that is already present does not throw;
      /// both public Add overloads reach this override.
      /// </summary>
      protected override void BaseAdd(ConfigurationElement element) { base.BaseAdd(element, false); }
      
      /// <summary>
      /// The index check makes removing an element that is not in the collection a no-op.
      /// </summary>
      public void Remove(RecorderPidNameConfigElement pid) 
      { 
         if (BaseIndexOf(pid) >= 0)
            BaseRemove(pid.ModulePID); 
      }
 
      public void RemoveAt(int index) { BaseRemoveAt(index); }
      public void Remove(String name) { BaseRemove(name); }

      public void Clear() { BaseClear(); }

      /// <summary>
      /// Looks the PID up by key, so the match is on the exact PID string.
      /// </summary>
      public bool Contains(String name)
      {
         return BaseGet(name) != null;
      }
   }

   /// <summary>
   /// configuration element for the configuration file.
   /// </summary>
   public class RecorderPidNameConfigElement : ConfigurationElement 
   {
      public RecorderPidNameConfigElement() {}
      public RecorderPidNameConfigElement(string pid) { this.ModulePID = pid; }

      /// <summary>
      /// The PID is both required and the collection key; the empty default is the value seen
      /// before one is assigned.
      /// </summary>
      [ConfigurationProperty("pid", DefaultValue="", IsRequired=true, IsKey=true)]
      public string ModulePID 
      {
         get { return (string)this["pid"]; }
         set { this["pid"] = value; }
      }
   }
   #endregion
}
