/*
 * Declares byte-backed enums for notification modes and status codes of the Ifak CAN interface. A
 * Result of 0 means success, and its nonzero codes reappear with the same numbers in the Kvaser
 * Result enum.
 */
namespace SelleZo.CAN.Ifak
{
    enum NotifyType : byte
    {
        SetEvent = 1, 
        PulseEvent = 2, 
        EndNotify = 3
    }

    enum Result : byte
    {
        Success = 0,
        OpenError = 1,
        DeviceNotFound = 2,
        DriverError = 3,
        InvalidParameter = 4,
        DeviceNotOnline = 5,
        DeviceTimeout = 6,
        TransmitBufferBusy = 7,
        ReceiveBufferEmpty = 8,
        ThreadNotStarted = 9,
        ThreadAlreadyStarted = 10,
        BufferOverrun = 11,
        DeviceNotInitialized = 12,
        DeviceRemoved = 13,
        /// <summary>
        /// Codes skip numbers such as 14, so casting an unlisted byte yields an unnamed Result
        /// value.
        /// </summary>
        DeviceAlreadyInUse = 15,
        BusError = 16,
        BusOff = 17,
        ErrorPassive = 18,
        DataOverrun = 19,
        ErrorWarning = 20,
        ReceivedEffMessage = 24,
        SendError = 30,
        SendNoAck = 31,
        ErrorCriticalBus = 32,
        ThreadIsBlocked = 35,
        DeviceNotLicensed = 40,
        AccessDenied = 41,
        GenericError = 255
    }
}
