/*
 * Byte values for the J1939 transport protocol: the control byte at the start of each
 * connection-management message, and the reason carried in an abort.
 */
namespace SelleZo.J1939
{
    internal enum TPControlByte : byte
    {
        RTS = 16,
        CTS = 17,
        EndOfMsgACK = 19,
        BAM = 32,
        Abort = 255,
    };

    internal enum TPAbortReason : byte
    {
        Busy = 1,
        NoResources = 2,
        Timeout = 3,
        Error = 254,
        NotAvailable = 255,
    };
}
