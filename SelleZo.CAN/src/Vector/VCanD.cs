using System;
using System.Runtime.InteropServices;

namespace SelleZo.CAN.Vector
{
    /// <summary>
    /// Calls into the Vector CAN driver library (VCAND32.DLL).
    /// </summary>
    static class VCanD
    {
        const string DriverDll = "VCAND32.DLL";

        /// <summary>
        /// Most channels a driver configuration holds; channels are addressed by a 32-bit mask.
        /// </summary>
        const int MaxChannels = 32;

        [DllImport(DriverDll)]
        public static extern Result ncdOpenDriver();

        [DllImport(DriverDll)]
        public static extern Result ncdCloseDriver();

        [DllImport(DriverDll, EntryPoint = "ncdGetDriverConfig")]
        static extern Result ncdGetDriverConfig(ref int chanCount, [In, Out] VChannelConfig[] channels);

        /// <summary>
        /// Gets the configuration of every channel the driver knows.
        /// </summary>
        public static VDriverConfig ncdGetDriverConfig()
        {
            VChannelConfig[] channels = new VChannelConfig[MaxChannels];
            int count = MaxChannels;
            VException.Check(ncdGetDriverConfig(ref count, channels));
            VDriverConfig config;
            config.channel = new VChannelConfig[count];
            Array.Copy(channels, config.channel, count);
            return config;
        }

        [DllImport(DriverDll)]
        public static extern int ncdGetChannelCount();

        [DllImport(DriverDll)]
        public static extern int ncdGetChannelIndex(HardwareType hwType, int hwIndex, int hwChannel);

        [DllImport(DriverDll, EntryPoint = "ncdGetChannelConfig")]
        static extern Result ncdGetChannelConfig(int channelIndex, out VChannelConfig config);

        /// <summary>
        /// Gets the configuration of one channel.
        /// </summary>
        public static VChannelConfig ncdGetChannelConfig(int channelIndex)
        {
            VChannelConfig config;
            VException.Check(ncdGetChannelConfig(channelIndex, out config));
            return config;
        }

        [DllImport(DriverDll, CharSet = CharSet.Ansi)]
        public static extern Result ncdOpenPort(out IntPtr portHandle, string userName, uint accessMask, uint initMask, out uint permissionMask, int rxQueueSize);

        [DllImport(DriverDll)]
        public static extern Result ncdClosePort(IntPtr portHandle);

        [DllImport(DriverDll)]
        public static extern Result ncdSetChannelParams(IntPtr portHandle, uint accessMask, ref VChipParams chipParams);

        [DllImport(DriverDll)]
        public static extern Result ncdSetChannelOutput(IntPtr portHandle, uint accessMask, OutputMode mode);

        [DllImport(DriverDll)]
        public static extern Result ncdSetTimerRate(IntPtr portHandle, uint timerRate);

        [DllImport(DriverDll)]
        public static extern Result ncdSetChannelMode(IntPtr portHandle, uint accessMask, bool tx, bool txrq);

        [DllImport(DriverDll)]
        public static extern Result ncdSetReceiveMode(IntPtr portHandle, bool errorFrame, bool chipState);

        [DllImport(DriverDll)]
        public static extern Result ncdSetChannelAcceptance(IntPtr portHandle, uint accessMask, ref VSetAcceptance filter);

        [DllImport(DriverDll)]
        public static extern Result ncdSetNotification(IntPtr portHandle, ref IntPtr handle, int queueLevel);

        [DllImport(DriverDll)]
        public static extern Result ncdActivateChannel(IntPtr portHandle, uint accessMask);

        [DllImport(DriverDll)]
        public static extern Result ncdRequestChipState(IntPtr portHandle, uint accessMask);

        [DllImport(DriverDll)]
        public static extern Result ncdGetReceiveQueueLevel(IntPtr portHandle, out int level);

        [DllImport(DriverDll)]
        public static extern Result ncdReceive1(IntPtr portHandle, out VEvent evt);

        [DllImport(DriverDll)]
        public static extern Result ncdTransmit(IntPtr portHandle, uint accessMask, VEvent evt);
    }

    /// <summary>
    /// A driver event: a received or transmitted message, a chip state or a timer tick.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct VEvent
    {
        /// <summary>
        /// Event type as defined in the EventType enumeration.
        /// </summary>
        public byte type;
        /// <summary>
        /// Index of the channel the event belongs to.
        /// </summary>
        public byte chanIndex;
        /// <summary>
        /// Message or chip state data, depending on type.
        /// </summary>
        public VTagData tagData;
    }

    /// <summary>
    /// Configuration of every channel of the driver.
    /// </summary>
    struct VDriverConfig
    {
        /// <summary>
        /// One entry per channel.
        /// </summary>
        public VChannelConfig[] channel;
    }

    /// <summary>
    /// Acceptance filter: an id passes when (id &amp; mask) == (code &amp; mask).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    struct VSetAcceptance
    {
        /// <summary>
        /// Acceptance code.
        /// </summary>
        public UInt32 code;
        /// <summary>
        /// Acceptance mask.
        /// </summary>
        public UInt32 mask;

        public VSetAcceptance(uint code, uint mask)
        {
            this.code = code;
            this.mask = mask;
        }
    }
}
