using System;

namespace SelleZo.MEFI.FlashLoader
{
    /// <summary>
    /// Base exception for errors raised during the boot process.
    /// </summary>
    public class BootException : Exception
    {
        public BootException()
        {
        }

        public BootException(string msg)
            : base(msg)
        {
        }
    }

    /// <summary>
    /// Exception raised when the boot loader does not respond in time.
    /// </summary>
    public class BootTimeoutException : BootException
    {
        public BootTimeoutException()
            : base(RES.ERR_BOOTTIMEOUT)
        {
        }
    }

    /// <summary>
    /// Exception raised when the boot loader reports an unexpected status.
    /// </summary>
    public class BootStatusException : BootException
    {
        public BootStatusException(BootStatus status)
            : base(FormatStatus(status))
        {
        }

        /// <summary>
        /// Static because it runs in the base constructor call, before the instance exists. Status
        /// values without an enum member appear as their number.
        /// </summary>
        private static string FormatStatus(BootStatus status)
        {
            return string.Format(RES.ERR_BOOTSTATUS, status.ToString());
        }
    }
}
