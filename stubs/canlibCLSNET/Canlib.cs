// Stand-in for the Kvaser CANlib .NET assembly (canlibCLSNET.dll, class canlibCLSNET.Canlib).
// Only the members SelleZo.CAN calls. It offers 2 virtual channels ("Kvaser Virtual CAN Driver");
// each channel is one bus shared by every handle opened on it, in any process of this machine.
// Transport: UDP on 127.0.0.1. Channel n owns the 16 ports base + 16n .. base + 16n + 15
// (base = environment variable CANLIB_VIRTUAL_PORT_BASE, default 47000); a handle binds the first
// free one and sends each frame to the other 15. One datagram per frame: id (int32 LE),
// flags (int32 LE, canMSG_* bits), dlc (1 byte), dlc data bytes.
namespace canlibCLSNET
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;

    public static class Canlib
    {
        public enum canStatus
        {
            canOK = 0,
            canERR_PARAM = -1,
            canERR_NOMSG = -2,
            canERR_NOTFOUND = -3,
            canERR_NOCHANNELS = -5,
            canERR_NOTINITIALIZED = -8,
            canERR_INVHANDLE = -10,
            canERR_TXBUFOFL = -13,
            canERR_HARDWARE = -15
        }

        public const int canMSG_RTR = 1;
        public const int canMSG_STD = 2;
        public const int canMSG_EXT = 4;

        public const int canCHANNELDATA_CHAN_NO_ON_CARD = 3;
        public const int canCHANNELDATA_DEVDESCR_ASCII = 26;

        const int canIOCTL_GET_EVENTHANDLE = 14;
        const int ChannelCount = 2;
        const int PortsPerChannel = 16;
        const string DeviceDescription = "Kvaser Virtual CAN Driver";

        static readonly object tableLock = new object();
        static readonly Dictionary<int, VirtualHandle> handles = new Dictionary<int, VirtualHandle>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static bool initialized;
        static int nextHandle;

        public static void canInitializeLibrary()
        {
            initialized = true;
        }

        public static canStatus canGetNumberOfChannels(out int channelCount)
        {
            // The channel count is fixed at 2 here, whatever is installed, whereas the library
            // reports the channels actually present on the machine.
            channelCount = ChannelCount;
            return canStatus.canOK;
        }

        public static canStatus canGetChannelData(int channel, int item, out object buffer)
        {
            buffer = null;
            if (channel < 0 || channel >= ChannelCount)
                return canStatus.canERR_NOTFOUND;
            // Only two items are answered here; any other item gives canERR_PARAM, whereas the
            // library answers many more channel data items.
            switch (item)
            {
                case canCHANNELDATA_DEVDESCR_ASCII:
                    buffer = DeviceDescription;
                    return canStatus.canOK;
                case canCHANNELDATA_CHAN_NO_ON_CARD:
                    buffer = channel;
                    return canStatus.canOK;
                default:
                    return canStatus.canERR_PARAM;
            }
        }

        /// <summary>Opens a handle on a virtual channel; returns the handle, or a negative canStatus.</summary>
        public static int canOpenChannel(int channel, int flags)
        {
            if (!initialized)
                return (int)canStatus.canERR_NOTINITIALIZED;
            if (channel < 0 || channel >= ChannelCount)
                return (int)canStatus.canERR_NOTFOUND;

            int first = PortBase() + PortsPerChannel * channel;
            for (int port = first; port < first + PortsPerChannel; port++)
            {
                Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                // Mono sets SO_REUSEADDR by default, which would let two handles share one port.
                s.ExclusiveAddressUse = true;
                try
                {
                    s.Bind(new IPEndPoint(IPAddress.Loopback, port));
                }
                catch (SocketException)
                {
                    s.Close();
                    continue;
                }
                lock (tableLock)
                {
                    int h = nextHandle++;
                    handles[h] = new VirtualHandle(s, first, port);
                    return h;
                }
            }
            return (int)canStatus.canERR_NOCHANNELS;
        }

        public static canStatus canSetBusParams(int handle, int freq, int tseg1, int tseg2, int sjw, int noSamp, int syncmode)
        {
            // A virtual bus has no timing; the handle must be valid, as with the driver.
            return Find(handle) == null ? canStatus.canERR_INVHANDLE : canStatus.canOK;
        }

        /// <summary>
        /// Function 14 (canIOCTL_GET_EVENTHANDLE) gives the handle of an event that is set while frames
        /// are queued, boxed as long. The caller owns (closes) that handle from then on.
        /// </summary>
        public static canStatus canIoCtl(int handle, int func, ref object buffer)
        {
            VirtualHandle vh = Find(handle);
            if (vh == null)
                return canStatus.canERR_INVHANDLE;
            // Only function 14 is handled here and every other function gives canERR_PARAM,
            // whereas the library supports many more I/O control functions.
            if (func != canIOCTL_GET_EVENTHANDLE)
                return canStatus.canERR_PARAM;
            buffer = vh.GiveEventHandle();
            return canStatus.canOK;
        }

        public static canStatus canBusOn(int handle)
        {
            VirtualHandle vh = Find(handle);
            if (vh == null)
                return canStatus.canERR_INVHANDLE;
            vh.BusOn = true;
            return canStatus.canOK;
        }

        public static canStatus canBusOff(int handle)
        {
            VirtualHandle vh = Find(handle);
            if (vh == null)
                return canStatus.canERR_INVHANDLE;
            vh.BusOn = false;
            return canStatus.canOK;
        }

        public static canStatus canClose(int handle)
        {
            VirtualHandle vh;
            lock (tableLock)
            {
                if (!handles.TryGetValue(handle, out vh))
                    return canStatus.canERR_INVHANDLE;
                handles.Remove(handle);
            }
            vh.Close();
            return canStatus.canOK;
        }

        public static canStatus canWrite(int handle, int id, byte[] msg, int dlc, int flag)
        {
            VirtualHandle vh = Find(handle);
            if (vh == null)
                return canStatus.canERR_INVHANDLE;
            if (dlc < 0 || dlc > 8 || msg == null || msg.Length < dlc)
                return canStatus.canERR_PARAM;
            if (vh.BusOn)
                vh.Send(id, flag, msg, dlc);
            return canStatus.canOK;
        }

        public static canStatus canRead(int handle, out int id, byte[] msg, out int dlc, out int flag, out long time)
        {
            id = 0; dlc = 0; flag = 0; time = 0;
            VirtualHandle vh = Find(handle);
            if (vh == null)
                return canStatus.canERR_INVHANDLE;
            Frame f;
            if (!vh.TryDequeue(out f))
                return canStatus.canERR_NOMSG;
            id = f.Id;
            flag = f.Flags;
            dlc = f.Data.Length;
            time = f.Time;
            Array.Copy(f.Data, msg, Math.Min(f.Data.Length, msg.Length));
            return canStatus.canOK;
        }

        static VirtualHandle Find(int handle)
        {
            lock (tableLock)
            {
                VirtualHandle vh;
                return handles.TryGetValue(handle, out vh) ? vh : null;
            }
        }

        static int PortBase()
        {
            int b;
            string s = Environment.GetEnvironmentVariable("CANLIB_VIRTUAL_PORT_BASE");
            return (s != null && int.TryParse(s, out b)) ? b : 47000;
        }

        struct Frame
        {
            public int Id;
            public int Flags;
            public byte[] Data;
            public long Time;
        }

        /// <summary>One open handle: its socket, its receive queue and the event set while that queue holds frames.</summary>
        sealed class VirtualHandle
        {
            readonly Socket socket;
            readonly int firstPort;
            readonly int ownPort;
            readonly Queue<Frame> queue = new Queue<Frame>();
            readonly ManualResetEvent queued = new ManualResetEvent(false);
            readonly Thread receiver;
            volatile bool open = true;
            volatile bool busOn;

            public VirtualHandle(Socket s, int first, int own)
            {
                socket = s;
                firstPort = first;
                ownPort = own;
                socket.ReceiveTimeout = 200;
                receiver = new Thread(ReceiveLoop);
                receiver.IsBackground = true;
                receiver.Start();
            }

            public bool BusOn
            {
                get { return busOn; }
                set
                {
                    busOn = value;
                    if (!value)
                    {
                        lock (queue)
                        {
                            queue.Clear();
                            queued.Reset();
                        }
                    }
                }
            }

            public object GiveEventHandle()
            {
                // The caller closes the handle; keep this side's SafeHandle from closing it as well.
                bool added = false;
                queued.SafeWaitHandle.DangerousAddRef(ref added);
                return queued.SafeWaitHandle.DangerousGetHandle().ToInt64();
            }

            public void Send(int id, int flags, byte[] data, int dlc)
            {
                byte[] d = new byte[9 + dlc];
                BitConverter.GetBytes(id).CopyTo(d, 0);
                BitConverter.GetBytes(flags).CopyTo(d, 4);
                d[8] = (byte)dlc;
                Array.Copy(data, 0, d, 9, dlc);
                if (!BitConverter.IsLittleEndian)
                {
                    Array.Reverse(d, 0, 4);
                    Array.Reverse(d, 4, 4);
                }
                for (int port = firstPort; port < firstPort + PortsPerChannel; port++)
                {
                    if (port == ownPort)
                        continue;
                    try
                    {
                        socket.SendTo(d, new IPEndPoint(IPAddress.Loopback, port));
                    }
                    catch (SocketException)
                    {
                        // nobody on that port
                    }
                }
            }

            public bool TryDequeue(out Frame f)
            {
                lock (queue)
                {
                    if (queue.Count == 0)
                    {
                        f = default(Frame);
                        queued.Reset();
                        return false;
                    }
                    f = queue.Dequeue();
                    if (queue.Count == 0)
                        queued.Reset();
                    return true;
                }
            }

            public void Close()
            {
                open = false;
                busOn = false;
                receiver.Join();
                socket.Close();
            }

            void ReceiveLoop()
            {
                byte[] buf = new byte[64];
                while (open)
                {
                    int n;
                    try
                    {
                        n = socket.Receive(buf);
                    }
                    catch (SocketException)
                    {
                        // timeout, or (on Windows) a port-unreachable report from an earlier send
                        continue;
                    }
                    if (n < 9 || !busOn)
                        continue;
                    if (!BitConverter.IsLittleEndian)
                    {
                        Array.Reverse(buf, 0, 4);
                        Array.Reverse(buf, 4, 4);
                    }
                    int dlc = buf[8];
                    if (dlc > 8 || n < 9 + dlc)
                        continue;
                    Frame f = new Frame();
                    f.Id = BitConverter.ToInt32(buf, 0);
                    f.Flags = BitConverter.ToInt32(buf, 4);
                    f.Data = new byte[dlc];
                    Array.Copy(buf, 9, f.Data, 0, dlc);
                    f.Time = clock.ElapsedMilliseconds;
                    lock (queue)
                    {
                        queue.Enqueue(f);
                        queued.Set();
                    }
                }
            }
        }
    }
}
