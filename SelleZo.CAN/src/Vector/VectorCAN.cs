using System;
using System.Threading;
using System.Runtime.InteropServices;

namespace SelleZo.CAN.Vector
{
    /// <summary>
    /// [Flags] with one bit per member, so a received message can carry several at once, for
    /// example ErrorFrame | Overrun = 0x03. Test bits with HasFlag or a mask, not with ==.
    /// </summary>
    [Flags]
    enum MessageFlags : byte
    {
        /// <summary>
        /// No flag is set.
        /// </summary>
        None = 0,

        /// <summary>
        /// This message is an error frame.
        /// </summary>
        ErrorFrame = 0x01,

        /// <summary>
        /// There was an overrun in the receive buffer.
        /// The data is invalid.
        /// </summary>
        Overrun = 0x02,

        /// <summary>
        /// A special nERR pulse was detected.
        /// </summary>
        Nerr = 0x04,

        /// <summary>
        /// The message is a wake-up message.
        /// </summary>
        Wakeup = 0x08,

        /// <summary>
        /// This message is a remote frame (no data)
        /// </summary>
        RemoteFrame = 0x10,

        /// <summary>
        /// Reserved. It might be set by the driver and can be ignored.
        /// </summary>
        Reserved1 = 0x20,

        /// <summary>
        /// The messages is just a notification that another
        /// message is going to be transmitted.
        /// </summary>
        TxNotify = 0x40,

        /// <summary>
        /// Set by the driver in order to indicate that this
        /// message is transmitted by another node.
        /// </summary>
        TxStart = 0x80,
    }

    /// <summary>
    /// Declared as flags, so test with a mask rather than equality. A value that matches none of
    /// the four bits, such as 0, has no name.
    /// </summary>
    [Flags]
    enum BusStatus : byte
    {
        /// <summary>
        /// Each state occupies its own bit, in increasing order of health from BusOff (0x1) to
        /// ErrorActive (0x8).
        /// </summary>
        BusOff = 0x1,
        ErrorPassive = 0x2,
        ErrorWarning = 0x4,
        ErrorActive = 0x8,
    }

    /// <summary>
    /// Specifies the details of what CAN message info to retrieve.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct VMessage
    {
        /// <summary>
        /// The message ID (11-bit or 29-bit depending on whether it's a standard or extended message).
        /// </summary>
        public UInt32 id;

        /// <summary>
        /// Additional flags used for CAN confirmation and error detection and reporting.
        /// </summary>
        public MessageFlags flags;

        /// <summary>
        /// The length of the message data content in bytes (0 for remote frames).
        /// </summary>
        public byte dlc;

        /// <summary>
        /// The message data content.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8, ArraySubType = UnmanagedType.U1)]
        public byte[] data;
    }

    /// <summary>
    /// Hardware Type as specified in type field of XL_DRIVER_CONFIG.
    /// </summary>
    enum HardwareType : int
    {
        /// <summary>
        /// Pseudo Hardware type if driver has not been configured yet.
        /// </summary>
        None = 0,

        /// <summary>
        /// Pseudo-Hardware (Virtual Devices)
        /// </summary>
        Virtual = 1,

        /// <summary>
        /// CANcardX device HW type, driver name: 'vcanx'
        /// </summary>
        CANCardX = 2,

        /// <summary>
        /// CANpari device HW type, driver name: 'vcanpari'
        /// </summary>
        CANPari = 3,

        /// <summary>
        /// CAN-AC2 device HW type, driver name: 'vcan5'
        /// </summary>
        CANAC2 = 5,

        /// <summary>
        /// CAN-AC2-PCI device HW type, driver name: 'vcan5'
        /// </summary>
        CANAC2PCI = 6,

        /// <summary>
        /// CANcardY device HW type, driver name: 'vcanx'
        /// </summary>
        CANCARDY = 12,

        /// <summary>
        /// 'vcanxl'
        /// </summary>
        CANCardXL = 15,

        /// <summary>
        /// 'vcanx'
        /// </summary>
        CANCard2 = 17,

        /// <summary>
        /// EDICcardX device HW type, driver name: 'vcanx'
        /// </summary>
        EDICCard = 19,

        /// <summary>
        /// 'vcanxl'
        /// </summary>
        CANCaseXL = 21,

        /// <summary>
        /// 'vcanxl'
        /// </summary>
        CANBoardXL = 25,

        /// <summary>
        /// 'vcanxl'
        /// </summary>
        CANBoardXLCompact = 27,
    }

    /// <summary>
    /// CAN filter mode as defined in CAN_REG_RXx.
    /// </summary>
    enum OutputMode : int
    {
        /// <summary>
        /// Disables driver output (observation only).
        /// </summary>
        Silent = 0,

        /// <summary>
        /// Enables driver output (CAN transceiver output level is dominant)
        /// </summary>
        Normal = 1
    }

    /// <summary>
    /// Receive mode of the specified application.
    /// </summary>
    enum ReceiveMode : int
    {
        /// <summary>
        /// Wait until a event is received or a Timer message is generated.
        /// </summary>
        Wait = 0,

        /// <summary>
        /// A poll operation is performed on the driver queue.
        /// </summary>
        Poll,

        /// <summary>
        /// Notify mode is used to receive event notification form a driver queue.
        /// </summary>
        Notify
    }

    /// <summary>
    /// Event type as specified in type field in XL_EVENT above
    /// </summary>
    enum EventType : byte
    {
        /// <summary>
        /// No event type is specified.
        /// </summary>
        Nothing = 0x00,

        /// <summary>
        /// A CAN message has been received.
        /// </summary>
        ReceiveMsg = 0x01,

        /// <summary>
        /// The state of the controller has changed.
        /// </summary>
        ChipState = 0x04,

        /// <summary>
        /// A timer message has been received.
        /// </summary>
        Timer = 0x08,

        /// <summary>
        /// A message has been transmitted.
        /// </summary>
        TransmitMsg = 0x0A,
    }

    /// <summary>
    /// Error code as defined in vxlApi.h
    /// </summary>
    enum Result : byte
    {
        /// <summary>
        /// The response is OK.
        /// </summary>
        Success = 0,

        /// <summary>
        /// The response will come delayed with the event queue.
        /// </summary>
        OperationPending = 1,

        /// <summary>
        /// There were no additional events in the queue.
        /// </summary>
        QueueIsEmpty = 10,

        /// <summary>
        /// There is not enough memory left in the queue.
        /// </summary>
        QueueIsFull = 11,

        /// <summary>
        /// A message could not be transmitted because of a hardware error.
        /// </summary>
        TransmitNotPossible = 12,

        /// <summary>
        /// The needed driver license is not present on the PC.
        /// </summary>
        NoLicense = 14,

        /// <summary>
        /// A parameter of the function was invalid.
        /// </summary>
        WrongParameter = 101,

        /// <summary>
        /// One application tried to register itself twice.
        /// </summary>
        TwiceRegister = 110,

        /// <summary>
        /// The given registration index was not valid.
        /// </summary>
        InvalidChannelIndex = 111,

        /// <summary>
        /// The requested access to the port or bus is not possible.
        /// </summary>
        InvalidAccess = 112,

        /// <summary>
        /// The referenced port is not in a registered state.
        /// </summary>
        PortIsOffline = 113,

        /// <summary>
        /// THe referenced port is in online state.
        /// </summary>
        ChannelIsOnline = 116,

        /// <summary>
        /// The referenced function is not implemented in this version.
        /// </summary>
        NotImplemented = 117,

        /// <summary>
        /// The accessed port number does not exist.
        /// </summary>
        InvalidPort = 118,

        /// <summary>
        /// The accessed hardware is not ready.
        /// </summary>
        HardwareNotReady = 120,

        /// <summary>
        /// The command timeout exceeded.
        /// </summary>
        CommandTimeout = 121,

        /// <summary>
        /// The accessed hardware could not be found.
        /// </summary>
        HardwareNotPresent = 129,

        /// <summary>
        /// The notification handle is already set.
        /// </summary>
        NotifyAlreadyActive = 131,

        /// <summary>
        /// There are not enough resources to perform the requested operation.
        /// </summary>
        NoResources = 152,

        /// <summary>
        /// Wrong chip type, this means that FlexRay commands were sent to a CAN module.
        /// </summary>
        WrongChipType = 153,

        /// <summary>
        /// This used for internal responses from the IL.
        /// </summary>
        WrongCommand = 154,

        /// <summary>
        /// Invalid XLsetTimerRate handle to get the serial number
        /// </summary>
        InvalidHandle = 155,

        /// <summary>
        /// Vector Device Driver (VDD) could not be opened.
        /// </summary>
        CannotOpenDriver = 201,

        /// <summary>
        /// Internal response from the driver.
        /// </summary>
        GenericError = 255
    }

    /// <summary>
    /// Vector CAN configuration parameters.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct VChannelConfig
    {
        /// <summary>
        /// Name of the CAN channel as it appears in Vector Hardware Config.
        /// The string is copied and you can modify it after you've read the channel config.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public String name;
        /// <summary>
        /// Hardware type of CAN interface in the HardwareType enumeration.
        /// </summary>
        public byte hwType;
        /// <summary>
        /// Index of a similar sounding hardware unit. The index start with 0.
        /// </summary>
        public byte hwIndex;
        /// <summary>
        /// Hardware channel of a device. The min. value is 0 and the max. number is returned in
        /// the function XLopenDriver.
        /// </summary>
        public byte hwChannel;
        /// <summary>
        /// Type of transceiver
        /// </summary>
        public byte tranceiverType;
        /// <summary>
        /// Index of the CAN channel assigned by the Vector Device Driver (VDD),
        /// to calculate the channel mask.
        /// </summary>
        public byte channelIndex;
        /// <summary>
        /// Mask of configured CAN channels
        /// </summary>
        public UInt32 channelMask;
        /// <summary>
        /// true if CAN channel is on bus, false otherwise.
        /// </summary>
        public byte isOnBus;
        /// <summary>
        /// Configuration of the CAN chip.
        /// </summary>
        public VChipParams chipParams;
        /// <summary>
        /// CAN core mode of the channel in the OutputMode enumeration.
        /// </summary>
        public byte outputMode;
        /// <summary>
        /// Special flags.
        /// </summary>
        public byte flags;
    }

    /// <summary>
    /// CAN chip configuration.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct VChipParams
    {
        /// <summary>
        /// Bit rate of the CAN controller in bit/s.
        /// </summary>
        public UInt32 bitRate;
        /// <summary>
        /// Sync Jump Width.
        /// </summary>
        public byte sjw;
        /// <summary>
        /// Time segment 1, that is, the number of quanta from (but not including)
        /// the Sync Segment to the sampling point.
        /// </summary>
        public byte tseg1;
        /// <summary>
        /// Time segment 2, that is, the number of quanta from the sampling
        /// point to the end of the bit.
        /// </summary>
        public byte tseg2;
        /// <summary>
        /// If set to 1, the bus is sampled three times. If set to 0, the bus is sampled once.
        /// </summary>
        public byte sam;
    }

    /// <summary>
    /// Structure defining the CAN-specific chip state.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct VChipState
    {
        /// <summary>
        /// Bus status as defined in BusStatus enumeration.
        /// </summary>
        public BusStatus busStatus;
        /// <summary>
        /// Quantized actual value of the transmission error counter.
        /// </summary>
        public byte txErrorCounter;
        /// <summary>
        /// Quantized actual value of the receive error counter.
        /// </summary>
        public byte rxErrorCounter;
    }

    /// <summary>
    /// Specifies the details of what CAN message info to retrieve.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1, Size = 14)]
    struct VTagData
    {
        // tagData, msg
        /// <summary>
        /// The message ID (11-bit or 29-bit depending on whether it's a standard or extended message).
        /// </summary>
        [FieldOffset(0)]
        public UInt32 msg_id;

        /// <summary>
        /// Additional flags used for CAN confirmation and error detection and reporting.
        /// </summary>
        [FieldOffset(0x4)]
        public MessageFlags msg_flags;

        /// <summary>
        /// The length of the message data content in bytes (0 for remote frames).
        /// </summary>
        [FieldOffset(0x5)]
        public byte msg_dlc;

        /// <summary>
        /// The message data content.
        /// </summary>
        [FieldOffset(0x6)]
        public byte msg_data0;
        /// <summary>
        /// The eight data bytes follow id (4 bytes), flags (1) and dlc (1). That places data0-data7
        /// at offsets 6 through 13, which fills exactly the 14 bytes given in Size. Only the first
        /// msg_dlc of them hold message data.
        /// </summary>
        [FieldOffset(0x7)]
        public byte msg_data1;
        [FieldOffset(0x8)]
        public byte msg_data2;
        [FieldOffset(0x9)]
        public byte msg_data3;
        [FieldOffset(0xA)]
        public byte msg_data4;
        [FieldOffset(0xB)]
        public byte msg_data5;
        [FieldOffset(0xC)]
        public byte msg_data6;
        [FieldOffset(0xD)]
        public byte msg_data7;

        // tagData, chipState

        [FieldOffset(0)]
        public BusStatus chipState_busStatus;

        /// <summary>
        /// The chipState fields overlay the first three bytes of msg_id, so both views share the
        /// same memory. Which view is meaningful depends on the event type (ReceiveMsg versus
        /// ChipState). Writing a chipState field changes msg_id, and the reverse is also true.
        /// </summary>
        [FieldOffset(1)]
        public byte chipState_txErrorCounter;

        /// <summary>
        /// Byte 2 is the last chipState field. Bytes 3-13 are unused in this view but still hold
        /// whatever the message view left there.
        /// </summary>
        [FieldOffset(2)]
        public byte chipState_rxErrorCounter;
    }
}
