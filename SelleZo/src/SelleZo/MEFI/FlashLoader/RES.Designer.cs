namespace SelleZo.MEFI.FlashLoader
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class RES
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal RES()
        {
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("SelleZo.MEFI.FlashLoader.RES", typeof(RES).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string ACTION_ERASE_CAL
        {
            get { return ResourceManager.GetString("ACTION_ERASE_CAL", resourceCulture); }
        }

        internal static string ACTION_ERASE_SOFT
        {
            get { return ResourceManager.GetString("ACTION_ERASE_SOFT", resourceCulture); }
        }

        internal static string ACTION_FINISHING
        {
            get { return ResourceManager.GetString("ACTION_FINISHING", resourceCulture); }
        }

        internal static string ACTION_IDENTIFYINGBOOT
        {
            get { return ResourceManager.GetString("ACTION_IDENTIFYINGBOOT", resourceCulture); }
        }

        internal static string ACTION_IDENTIFYINGECU
        {
            get { return ResourceManager.GetString("ACTION_IDENTIFYINGECU", resourceCulture); }
        }

        internal static string ACTION_INITIALIZING
        {
            get { return ResourceManager.GetString("ACTION_INITIALIZING", resourceCulture); }
        }

        internal static string ACTION_LOADINGBOOT
        {
            get { return ResourceManager.GetString("ACTION_LOADINGBOOT", resourceCulture); }
        }

        internal static string ACTION_LOADINGBOOT_S1
        {
            get { return ResourceManager.GetString("ACTION_LOADINGBOOT_S1", resourceCulture); }
        }

        internal static string ACTION_LOADINGBOOT_S2
        {
            get { return ResourceManager.GetString("ACTION_LOADINGBOOT_S2", resourceCulture); }
        }

        internal static string ACTION_PROCESSING_FILE
        {
            get { return ResourceManager.GetString("ACTION_PROCESSING_FILE", resourceCulture); }
        }

        internal static string ACTION_PROGRAM_MEM
        {
            get { return ResourceManager.GetString("ACTION_PROGRAM_MEM", resourceCulture); }
        }

        internal static string ACTION_PROGRAM_MEM2
        {
            get { return ResourceManager.GetString("ACTION_PROGRAM_MEM2", resourceCulture); }
        }

        internal static string ACTION_PROGRAMING
        {
            get { return ResourceManager.GetString("ACTION_PROGRAMING", resourceCulture); }
        }

        internal static string ACTION_READINGBOOTFILE
        {
            get { return ResourceManager.GetString("ACTION_READINGBOOTFILE", resourceCulture); }
        }

        internal static string ACTION_VERIFYFLASH
        {
            get { return ResourceManager.GetString("ACTION_VERIFYFLASH", resourceCulture); }
        }

        internal static string ERR_BADMTA
        {
            get { return ResourceManager.GetString("ERR_BADMTA", resourceCulture); }
        }

        internal static string ERR_BOOTSTATUS
        {
            get { return ResourceManager.GetString("ERR_BOOTSTATUS", resourceCulture); }
        }

        internal static string ERR_BOOTTIMEOUT
        {
            get { return ResourceManager.GetString("ERR_BOOTTIMEOUT", resourceCulture); }
        }

        internal static string ERR_CHECKSUM_CAL
        {
            get { return ResourceManager.GetString("ERR_CHECKSUM_CAL", resourceCulture); }
        }

        internal static string ERR_CHECKSUM_CODE
        {
            get { return ResourceManager.GetString("ERR_CHECKSUM_CODE", resourceCulture); }
        }

        internal static string ERR_CONNECT
        {
            get { return ResourceManager.GetString("ERR_CONNECT", resourceCulture); }
        }

        internal static string ERR_DM19RETREIVAL
        {
            get { return ResourceManager.GetString("ERR_DM19RETREIVAL", resourceCulture); }
        }

        internal static string ERR_DOWNLOAD
        {
            get { return ResourceManager.GetString("ERR_DOWNLOAD", resourceCulture); }
        }

        internal static string ERR_ERASE
        {
            get { return ResourceManager.GetString("ERR_ERASE", resourceCulture); }
        }

        internal static string ERR_FILEFORMAT
        {
            get { return ResourceManager.GetString("ERR_FILEFORMAT", resourceCulture); }
        }

        internal static string ERR_FILENOTFOUND
        {
            get { return ResourceManager.GetString("ERR_FILENOTFOUND", resourceCulture); }
        }

        internal static string ERR_FINALIZE
        {
            get { return ResourceManager.GetString("ERR_FINALIZE", resourceCulture); }
        }

        internal static string ERR_FLASH_INVALIDBOOT
        {
            get { return ResourceManager.GetString("ERR_FLASH_INVALIDBOOT", resourceCulture); }
        }

        internal static string ERR_FLASH_INVALIDBOOTSTAGE
        {
            get { return ResourceManager.GetString("ERR_FLASH_INVALIDBOOTSTAGE", resourceCulture); }
        }

        internal static string ERR_INVALIDPASSWORD
        {
            get { return ResourceManager.GetString("ERR_INVALIDPASSWORD", resourceCulture); }
        }

        internal static string ERR_MABOOTLOAD
        {
            get { return ResourceManager.GetString("ERR_MABOOTLOAD", resourceCulture); }
        }

        internal static string ERR_MABUSY
        {
            get { return ResourceManager.GetString("ERR_MABUSY", resourceCulture); }
        }

        internal static string ERR_MAGENERIC
        {
            get { return ResourceManager.GetString("ERR_MAGENERIC", resourceCulture); }
        }

        internal static string ERR_MALOCKED
        {
            get { return ResourceManager.GetString("ERR_MALOCKED", resourceCulture); }
        }

        internal static string ERR_MATIMEOUT
        {
            get { return ResourceManager.GetString("ERR_MATIMEOUT", resourceCulture); }
        }

        internal static string ERR_OPENCONNECTION
        {
            get { return ResourceManager.GetString("ERR_OPENCONNECTION", resourceCulture); }
        }

        internal static string ERR_OPENMeFIERROR
        {
            get { return ResourceManager.GetString("ERR_OPENMeFIERROR", resourceCulture); }
        }

        internal static string ERR_OPENS3KERROR
        {
            get { return ResourceManager.GetString("ERR_OPENS3KERROR", resourceCulture); }
        }

        internal static string ERR_OVERRIDEREQUIRED
        {
            get { return ResourceManager.GetString("ERR_OVERRIDEREQUIRED", resourceCulture); }
        }

        internal static string ERR_PASSWORDLIMIT
        {
            get { return ResourceManager.GetString("ERR_PASSWORDLIMIT", resourceCulture); }
        }

        internal static string ERR_PASSWORDLIMIT_TITLE
        {
            get { return ResourceManager.GetString("ERR_PASSWORDLIMIT_TITLE", resourceCulture); }
        }

        internal static string ERR_PROGRAMMING
        {
            get { return ResourceManager.GetString("ERR_PROGRAMMING", resourceCulture); }
        }

        internal static string ERR_UNLOCK
        {
            get { return ResourceManager.GetString("ERR_UNLOCK", resourceCulture); }
        }

        internal static string ERR_VERIFY
        {
            get { return ResourceManager.GetString("ERR_VERIFY", resourceCulture); }
        }

        internal static string FUEL_CNG
        {
            get { return ResourceManager.GetString("FUEL_CNG", resourceCulture); }
        }

        internal static string FUEL_GAS
        {
            get { return ResourceManager.GetString("FUEL_GAS", resourceCulture); }
        }

        internal static string FUEL_LPG
        {
            get { return ResourceManager.GetString("FUEL_LPG", resourceCulture); }
        }

        internal static byte[] MEFI_BOOT
        {
            get
            {
                object obj = ResourceManager.GetObject("MEFI_BOOT", resourceCulture);
                return ((byte[])(obj));
            }
        }

        internal static global::System.Drawing.Icon MEFI_ICON
        {
            get
            {
                object obj = ResourceManager.GetObject("MEFI_ICON", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }

        internal static string WIZARD_BACK
        {
            get { return ResourceManager.GetString("WIZARD_BACK", resourceCulture); }
        }

        internal static string WIZARD_CANCEL
        {
            get { return ResourceManager.GetString("WIZARD_CANCEL", resourceCulture); }
        }

        internal static string WIZARD_FINISH
        {
            get { return ResourceManager.GetString("WIZARD_FINISH", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap WIZARD_HEADER
        {
            get
            {
                object obj = ResourceManager.GetObject("WIZARD_HEADER", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static string WIZARD_HELP
        {
            get { return ResourceManager.GetString("WIZARD_HELP", resourceCulture); }
        }

        internal static string WIZARD_NEXT
        {
            get { return ResourceManager.GetString("WIZARD_NEXT", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap WIZARD_WTRMARK
        {
            get
            {
                object obj = ResourceManager.GetObject("WIZARD_WTRMARK", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }

        internal static string YESNO_FALSE
        {
            get { return ResourceManager.GetString("YESNO_FALSE", resourceCulture); }
        }

        internal static string YESNO_TRUE
        {
            get { return ResourceManager.GetString("YESNO_TRUE", resourceCulture); }
        }
    }
}
