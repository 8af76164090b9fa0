using System;
using System.Runtime.InteropServices;

namespace SelleZo.CAN.Kvaser
{
    /// <summary>
    /// Rates are coded as negative numbers, never as bit/s counts. Converting a rate in Kbps to
    /// this enum needs an explicit mapping, not a cast or arithmetic. For example, 500 maps to -2.
    /// </summary>
    enum BaudRate
    {
        /// <summary>
        /// 1000 Kbps
        /// </summary>
        BAUD_1M = -1,
        /// <summary>
        /// 500 Kbps
        /// </summary>
        BAUD_500K = -2,
        /// <summary>
        /// 250 Kbps
        /// </summary>
        BAUD_250K = -3,
        /// <summary>
        /// 125 Kbps
        /// </summary>
        BAUD_125K = -4,
        /// <summary>
        /// 100 Kbps
        /// </summary>
        BAUD_100K = -5,
        /// <summary>
        /// 62 Kbps
        /// </summary>
        BAUD_62K = -6,
        /// <summary>
        /// 50 Kbps
        /// </summary>
        BAUD_50K = -7,
        /// <summary>
        /// 83 Kbps
        /// </summary>
        BAUD_83K = -8
    }

    /// <summary>
    /// This enum mixes two numbering schemes. Negative values are canERR_* codes, and positive
    /// values repeat the Ifak Result numbering. A caller can therefore report either kind through
    /// one type, as long as the two ranges never overlap.
    /// </summary>
    enum Result
    {
        /// <summary>
        /// canOK and Success share 0, so ToString() and Enum.GetName on a zero result may return
        /// either name. Compare against the value rather than the name.
        /// </summary>
        canOK = 0,
        Success = 0,
        canERR_PARAM = -1,      // Error in parameter
        canERR_NOMSG = -2,      // No messages available
        canERR_NOTFOUND = -3,   // Specified hw not found
        canERR_NOMEM = -4,      // Out of memory
        canERR_NOCHANNELS = -5, // No channels avaliable
        canERR_TIMEOUT = -7,    // Timeout occurred
        canERR_NOTINITIALIZED = -8, // Library not initialized
        canERR_NOHANDLES = -9,  // Can't get handle
        canERR_INVHANDLE = -10, // Handle is invalid
	    canERR_DRIVER	= -12,  // Driver error
        canERR_TXBUFOFL = -13,  // Transmit buffer overflow
        canERR_HARDWARE = -15,  // Some kind of hardware error
        canERR_DYNALOAD = -16,  // Can't load dynamic link library
	    canERR_DYNALIB  = -17,  // Error in dynamic link library
	    canERR_DYNAINIT = -18,  // Given routine not found in library

        canERR_DRIVERLOAD = -23,  // Can't locate or load driver
        canERR_DRIVERFAILED = -24,  // DeviceIOControl failed
        canERR_REGISTRY = -28,  // Error in the parameters read from the registry
        canERR_LICENSE = -29,  // The license is not valid.
        canERR_INTERNAL = -30,  // Internal error in the driver.
        canERR_NO_ACCESS = -31,  // Access denied
        canERR_NOT_IMPLEMENTED = -32, // Requested function is not implemented

        /// <summary>
        /// From here on the numbers match SelleZo.CAN.Ifak.Result one for one. Keep both lists in
        /// step if a code is added to either.
        /// </summary>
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

    /// <summary>
    /// Structure holding everything there is to know about a CAN message. The
    /// structure is used when transmitting or receiving messages.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct CAN_Message_type
    {
        /// <summary>
        /// Contains 11 or 29 bits of CAN identifier.
        /// </summary>
        public int MessageID;

        /// <summary>
        /// Up to 64 or up to 8 bytes (stored inside an 8-byte array for compatibility
        /// reasons. DataLength describes the actual length of the data according to the
        /// rules below. 
        /// 
        /// Version 10 and previous               Version 11 and later
        /// ------------------------------------------------------------------
        /// Value of DataLength    Meaning        Value of DataLength   Meaning
        /// ------------------------------------------------------------------
        /// 0-8                    length of data 0-8                   length of data 
        /// 9..15                  length of data 8                     length of data 
        /// 0..15                  RTR frame        0..63               RTR frame
        ///                                         64..127             8 bytes data, FD frame.
        ///                                        128..191             64 bytes data, FD frame.
        /// </summary>
        public byte[] Message;


        /// <summary>
        /// Interpret this according to the table above. Only 0-8 is a plain byte count, so do not
        /// use it directly as an index into Message.
        /// </summary>
        public Int32 DataLength;
        /// <summary>
        /// Frame type is also reported through the canMSG_* booleans below. Keep the two consistent
        /// if one is set from the other.
        /// </summary>
        public Int32 Flag;
        public Int64 Time;
        /// <summary>
        /// canMSG_RTR, canMSG_STD, canMSG_EXT, canMSG_WAKEUP are used for
        /// reporting the frame type.
        /// </summary>        
        public bool canMSG_RTR;
        /// <summary>
        /// At most one of canMSG_STD and canMSG_EXT should be true for a real frame, because an
        /// identifier is either 11-bit or 29-bit.
        /// </summary>
        public bool canMSG_STD;
        public bool canMSG_EXT;
        public bool canMSG_WAKEUP;
    }

    /// <summary>
    /// Pack = 1 removes padding. DeviceID sits at offset 1, and the whole struct takes 7 bytes (1 +
    /// 4 + 1 + 1). Changing the pack size or the field order moves every field after DeviceType.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct DeviceInfo_type
    {
        public byte DeviceType;
        public UInt32 DeviceID;
        /// <summary>
        /// Without I1, bool marshals as a 4-byte Win32 BOOL, which would shift bInUse and change
        /// the size.
        /// </summary>
        [MarshalAs(UnmanagedType.I1)]
        public bool bAttached;
        [MarshalAs(UnmanagedType.I1)]
        public bool bInUse;
    }
}
