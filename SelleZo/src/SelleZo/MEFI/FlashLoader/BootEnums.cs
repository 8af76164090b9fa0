namespace SelleZo.MEFI.FlashLoader
{
    /// <summary>
    /// Commands understood by the boot loader.
    /// </summary>
    internal enum BootCommands : byte
    {
        /// <summary>
        /// These are the command bytes sent to the boot loader, so changing a value changes what
        /// the boot loader receives.
        /// </summary>
        SetMTA = 0,
        Write = 1,
        Read = 2,
        Jump = 3,
        Reset = 4,
        Erase = 5,
        PrgmStrt = 6,
        PrgmData = 7,
        PrgmExec = 8,
        Checksum = 9,
        SetEtatUCE = 10,
        Status = 16,
        GetID = 17,
        InvalidCommand = 255
    }

    /// <summary>
    /// Response codes returned by the boot loader.
    /// </summary>
    internal enum BootResponseCode : byte
    {
        /// <summary>
        /// Each response code equals the command byte it answers.
        /// </summary>
        Read = 2,
        Checksum = 9,
        Status = 16,
        GetID = 17,
        Invalid = 255
    }

    /// <summary>
    /// Status values reported by the boot loader.
    /// </summary>
    public enum BootStatus : byte
    {
        /// <summary>
        /// These are raw status bytes. Values 3 to 15 and 18 to 250 have no name and format as
        /// numbers.
        /// </summary>
        OK = 0,
        Busy = 1,
        Waiting = 2,
        OpOK = 16,
        OpFailed = 17,
        Timeout = 251,
        Invalid = 252,
        Error = 254,
        NA = 255
    }
}
