/*
 * Wraps the CANlib driver as an IDevice whose Channels property lists the driver's channels by
 * index, and whose OpenChannel turns such an index string back into a Channel. A Channel must be
 * connected before Send. Connect maps the configured bit rate, opens the driver channel, obtains a
 * driver event, goes bus on and starts a background thread. That thread waits on the event and
 * drains incoming frames into ReceivedFrame events. Reads and writes share one lock object, and a
 * small counter steers the reported bus state back toward ErrorActive after successful traffic.
 * Failures become plain exceptions with text from IException; on the receive thread they are
 * raised as ReceivedError instead.
 */
namespace SelleZo.CAN.Kvaser
{
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using System.Threading;
    using canlibCLSNET;

    /// <summary>
    /// This class implements a CAN device driver for the Kvaser CAN dongle.
    /// </summary>
    [ProgId("SelleZo.CAN.Kvaser.Device")]
    [Guid("0ad1c7c8-1e1d-4836-8cb6-afa5b3a4517b")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IDevice))]
    [DeviceName("Kvaser")]
    [DeviceFriendlyName("Kvaser Leaf Lite Card")]
    [DeviceGuid("0ad1c7c8-1e1d-4836-8cb6-afa5b3a4517b")]
    [ComVisible(true)]
    public sealed class KvaserCanDevice : MarshalByRefObject, IDevice
    {
        #region Object Initialization

        /// <summary>Default constructor.</summary>
        public KvaserCanDevice()
        {
            // Prepares CANlib before any other driver call; the Channels getter calls it again
            // before each enumeration.
            Canlib.canInitializeLibrary();
        }

        /// <summary>Destructor.</summary>
        ~KvaserCanDevice()
        {
        }

        #endregion

        /// <summary>
        /// This is a CAN channel implementation for the Kvaser interface.
        /// </summary>
        public sealed class Channel : MarshalByRefObject, IChannel
        {
            #region Object Construction and Destruction

            /// <summary>Initializes a new Channel instance.</summary>
            /// <param name="owner">Device that owns this Channel.</param>
            /// <param name="deviceNum">Driver-specific device number.</param>
            public Channel(KvaserCanDevice owner, byte deviceNum)
            {
                // Only state is set here; no driver call happens until Connect, so a new Channel
                // reports IsConnected false and _handle stays -1.
                this._parentDevice = owner;
                this._deviceNum = deviceNum;
                this._busStatus = CANBusState.ErrorActive; // assumption for now...
                // Starting at ErrorActive with a counter of 0 means the first successful read or
                // write raises no ChipStateChanged event.
                this._busErrCounter = 0;
                // The default bit rate 1000000 falls into the BAUD_1M case in Connect; Connect
                // reads no other property of these settings.
                this._portSettings = new PortSettings(1000000, 4, 3, 1, 1);
                // One handler watches both events, so a settings change attempted while connected
                // raises an exception out of the event.
                this._portSettings.SettingsChanging += this.OnPortSettingsChanged;
                this._portSettings.SettingsChanged += this.OnPortSettingsChanged;
                // This lock serializes Connect, StartReceiveThread and the canRead and canWrite
                // calls, so a send cannot overlap a read on the same handle.
                this._chanLock = new object();
            }

            /// <summary>Destructor.</summary>
            ~Channel()
            {
                // First-time-through cleanup, in case the user didn't call Dispose explicitly.
                this.TerminateChannel(false);
            }

            #endregion

            #region Utility Methods

            /// <summary>Check for and throw exception if unsuccessful result value.</summary>
            /// <param name="r">Driver-specific result value.</param>
            private void CheckResult(Result r)
            {
                // ThrowFrom never returns, so code after a failing CheckResult does not run.
                if (r != Result.Success)
                {
                    IException.ThrowFrom(r);
                }
            }

            /// <summary>Check a CANlib status; Result carries the same canERR_* numbers.</summary>
            private void CheckResult(Canlib.canStatus stat)
            {
                this.CheckResult((Result)stat);
            }

            /// <summary>
            /// Drives the reported bus state toward the requested one. The request first passes
            /// through TransitionActive or TransitionPassive, which may replace it; BusOff passes
            /// through unchanged. Trace from ErrorPassive with counter 16 and five requests for
            /// ErrorActive: the first gives counter 15 and state ErrorWarning. The next three give
            /// 14, 13 and 12 and keep ErrorWarning. The fifth gives 11, which is below 12, so the
            /// state returns to ErrorActive.
            /// </summary>
            private void CheckSetBusState(CANBusState bs)
            {
                if (this._busStatus != bs)
                {
                    switch (bs)
                    {
                        case CANBusState.ErrorActive:
                            this.TransitionActive(ref bs);
                            break;

                        case CANBusState.ErrorWarning:
                        case CANBusState.ErrorPassive:
                            this.TransitionPassive(ref bs);
                            break;
                    }
                    System.Windows.Forms.MessageBox.Show("CheckSetBusState");
                    // Only a real change after the transition is stored and reported, so repeated
                    // requests for the current state raise no event.
                    if (this._busStatus != bs)
                    {
                        this._busStatus = bs;
                        this.Fire_OnChipStateChanged(this._busStatus);
                    }
                }
            }
            #endregion

            #region IDevice Members

            /// <summary>Opens and connects to the CAN device.</summary>
            public void Connect()
            {

                bool bFound = false;

                // The lock is held for the whole open sequence; StartReceiveThread takes the same
                // lock again on this thread, which Monitor allows.
                lock (this._chanLock)
                {
                    bFound = false;
                    _baudRate = BaudRate.BAUD_1M;
                    _channelFlags = 0;

                    // Only the eight listed bit rates are accepted; any other value, for example
                    // 20000, sets bFound and ends in an OpenError exception before the driver is
                    // touched.
                    switch (this._portSettings.BitRate)
                    {
                        case 50000:
                            this._baudRate = BaudRate.BAUD_50K;
                            break;
                        case 62000:
                            this._baudRate = BaudRate.BAUD_62K;
                            break;
                        case 83000:
                            this._baudRate = BaudRate.BAUD_83K;
                            break;
                        case 100000:
                            this._baudRate = BaudRate.BAUD_100K;
                            break;
                        case 125000:
                            this._baudRate = BaudRate.BAUD_125K;
                            break;
                        case 250000:
                            this._baudRate = BaudRate.BAUD_250K;
                            break;
                        case 500000:
                            this._baudRate = BaudRate.BAUD_500K;
                            break;
                        case 1000000:
                            this._baudRate = BaudRate.BAUD_1M;
                            break;
                        default:
                            bFound = true;
                            break;
                    }
                    if (bFound == true)
                    {
                        IException.ThrowFrom(Result.OpenError);
                    }
                    // Device number 0 opens with no flags; every other device number opens with
                    // the flag value 32.
                    if (this._deviceNum != 0)
                    {
                        _channelFlags = 32;
                    }

                    // canIoCtl fills this object by reference, and CanLibWaitEvent turns the value
                    // it leaves into a wait handle.
                    object we = new object();
                   
                    this._handle = (int)canlibCLSNET.Canlib.canOpenChannel((int) this._deviceNum, _channelFlags);
                    // A negative handle means the open failed; the field is reset to -1 and
                    // DeviceNotFound is thrown, so _connected stays false.
                    if (this._handle < 0)
                    {
                        System.Windows.Forms.MessageBox.Show("Could not find CAN dongle. Check CAN Dongle Connection, Exit Application and Start Spectrum.");
                        this._handle = -1;
                        IException.ThrowFrom(Result.DeviceNotFound);
                    }
                   
                    // Only the bit rate constant is passed, with zeros for the remaining
                    // parameters. Failures from canSetBusParams and canIoCtl only show a message
                    // box and the sequence continues; a canBusOn failure alone is thrown, through
                    // CheckResult.
                    Canlib.canStatus stat = Canlib.canSetBusParams(this._handle, (int)this._baudRate, 0, 0, 0, 0, 0);
                    if (stat != Canlib.canStatus.canOK)
                    { System.Windows.Forms.MessageBox.Show("Could not set baud rate."); }
                                                                                       
                    stat = Canlib.canIoCtl(this._handle, 14, ref we);
                    if (stat != Canlib.canStatus.canOK)
                    { System.Windows.Forms.MessageBox.Show("Could not Configure Channel."); }
                                                                                            
                    this._kvEvent = new CanLibWaitEvent(we);
                    // The receive loop waits on this single-element array.
                    this._waitHandles = new System.Threading.WaitHandle[] { this._kvEvent };

                    stat = Canlib.canBusOn(this._handle);
                    if (stat != Canlib.canStatus.canOK)
                    { System.Windows.Forms.MessageBox.Show("Could not go Bus On."); }
                                                                                    
                    if (stat != canlibCLSNET.Canlib.canStatus.canOK)
                    { this.CheckResult(stat);}

                    // _connected is set before the receive thread starts, since HandleReceiveEvent
                    // reads nothing while it is false.
                    this._connected = true;
                    StartReceiveThread();
                }
            }

            /// <summary>Disconnects from the CAN device.</summary>
            public void Disconnect()
            {
                
                // Clearing _connected first makes any later HandleReceiveEvent call skip reading
                // and lets OnPortSettingsChanged accept changes again.
                if (this._connected == true)
                {
                    this._connected = false;
                    lock (this)
                    {
                        if (this._receiveThread != null)
                        {
                            this._receiveActive = false;
                            // When Disconnect runs on the receive thread itself, from the error
                            // paths of HandleReceiveEvent, it cannot abort and join its own
                            // thread. That thread instead leaves its loop when the thrown
                            // exception reaches ReceiveThreadMain.
                            if (this._receiveThread != Thread.CurrentThread)
                            {
                                // The pause gives the loop, which rechecks _receiveActive after
                                // each wait of at most 500 ms, a chance to end before Abort;
                                // ReceiveThreadMain swallows the resulting ThreadAbortException.
                                System.Threading.Thread.Sleep(100);
                                this._receiveThread.Abort();
                                this._receiveThread.Join();
                            }
                            _receiveThread = null;
                        }
                    }
                }
                
                   // These driver calls run whether or not the channel was connected, using the
                   // current _handle value.
                   canlibCLSNET.Canlib.canBusOff(this._handle);
                                
                    canlibCLSNET.Canlib.canClose(this._handle);
                                    
                
            }

            /// <summary>Releases resources used by this object.</summary>
            public void Dispose()
            {
                // Same path as the finalizer, but passing true also suppresses finalization.
                this.TerminateChannel(true);
            }

            // no-op
            private void DriverCallback(byte DeviceNr, IntPtr Context)
            {
            }

            private void Fire_OnChipStateChanged(CANBusState bs)
            {
                // create a copy to avoid race condition
                CANBusStateEventHandler eventListener = this.ChipStateChanged;
                if (eventListener != null)
                {
                    eventListener(this, new CANBusStateEventArgs(bs));
                }
            }

            private void Fire_OnError(string message)
            {
                // create a copy to avoid race condition
                CANErrorEventHandler eventListener = this.ReceivedError;
                if (eventListener != null)
                {
                    eventListener(this, new CANErrorEventArgs(message));
                }
            }

            /// <summary>
            /// ReceivedFrame and ReceivedError handlers run on the receive thread, while
            /// TransmitNotify handlers run on the thread that called Send.
            /// </summary>
            private void Fire_OnReceive(Message f)
            {
                // create a copy to avoid race condition
                CANEventHandler eventListener = this.ReceivedFrame;
                if (eventListener != null)
                {
                    eventListener(this, new CANEventArgs(CANEventArgs.EventType.Receive, f));
                }
            }

            private void Fire_OnTransmit(IMessage f)
            {
                // create a copy to avoid race condition
                CANEventHandler eventListener = this.TransmitNotify;
                if (eventListener != null)
                {
                    eventListener(this, new CANEventArgs(CANEventArgs.EventType.TransmitNotify, f));
                }
            }

            /// <summary>Called when message in can be obtained.</summary>
            private void HandleReceiveEvent()
            {

                CAN_Message_type canMsg = new CAN_Message_type();
                Canlib.canStatus stat;
                byte[] msgBuffer;

                // Each signal of the driver event drains the driver queue: canRead repeats until
                // it reports canERR_NOMSG, so several frames that arrived together yield one
                // ReceivedFrame event each.
                if (this._connected == true)
                {
                    while (true)
                    {

                        // canRead writes up to eight data bytes into this buffer.
                        msgBuffer = new byte[8];

                        lock (this._chanLock)
                        {
                            stat = Canlib.canRead(this._handle, out canMsg.MessageID, msgBuffer, out canMsg.DataLength, out canMsg.Flag, out canMsg.Time);
                        }

                        canMsg.Message = msgBuffer;
                        // The driver flag word is split by bit: 1 remote, 2 standard, 4 extended,
                        // 8 wakeup. For a Flag of 5, RTR and EXT are set and the frame gets
                        // Extended and Remote.
                        canMsg.canMSG_RTR = Convert.ToBoolean(1 & canMsg.Flag);
                        canMsg.canMSG_STD = Convert.ToBoolean(2 & canMsg.Flag);
                        canMsg.canMSG_EXT = Convert.ToBoolean(4 & canMsg.Flag);
                        canMsg.canMSG_WAKEUP = Convert.ToBoolean(8 & canMsg.Flag);

                        switch (stat)
                        {
                            // A successful read counts as healthy traffic and may move the bus
                            // state toward ErrorActive.
                            case Canlib.canStatus.canOK:
                                this.CheckSetBusState(CANBusState.ErrorActive);
                                break;

                            // The queue is drained; control goes back to the wait loop.
                            case Canlib.canStatus.canERR_NOMSG:
                                return;

                            // For these statuses the channel is closed and CheckResult throws, so
                            // the break is not reached; the exception ends the receive thread
                            // through ReceiveThreadMain, which raises ReceivedError.
                            case Canlib.canStatus.canERR_NOTINITIALIZED:
                                Disconnect();
                                CheckResult(stat);
                                break;
                            case Canlib.canStatus.canERR_HARDWARE:
                                // Disconnect is skipped when the channel is already disconnected;
                                // either way the status is thrown.
                                if (this.IsConnected)
                                {
                                    Disconnect();
                                    CheckResult(stat);
                                    break;
                                }
                                else
                                {
                                    CheckResult(stat);
                                    return;
                                }
                                
                            case Canlib.canStatus.canERR_PARAM:
                                Disconnect();
                                CheckResult(stat);
                                break;
                            case Canlib.canStatus.canERR_TXBUFOFL:
                                Disconnect();
                                CheckResult(stat);
                                break;

                            // Other statuses are thrown, and no frame is built from what canRead
                            // left in canMsg.
                            default:
                                CheckResult(stat);
                                return;
                        }



                        // canMSG_STD has no MessageFlags counterpart, so a standard frame gets no
                        // flag from it.
                        MessageFlags mf = MessageFlags.None;
                        if (canMsg.canMSG_EXT) mf |= MessageFlags.Extended;
                        if (canMsg.canMSG_RTR) mf |= MessageFlags.Remote;
                        if (canMsg.canMSG_WAKEUP) mf |= MessageFlags.Wakeup;

                        // The frame keeps only DataLength bytes; for DataLength 3 it carries the
                        // first three bytes of the eight-byte buffer.
                        byte[] data = new byte[canMsg.DataLength];
                        Array.Copy(canMsg.Message, data, data.Length);

                        Message msg = new Message(mf, Convert.ToInt32(canMsg.MessageID), data);
                        this.Fire_OnReceive(msg);

                    }
                }

            }

            /// <summary>
            /// Called when any of the port settings changed programmatically
            /// </summary>
            private void OnPortSettingsChanged(object sender, EventArgs e)
            {
                // Raised for both SettingsChanging and SettingsChanged; while connected it throws
                // DeviceAlreadyInUse to the code that touched the settings. While disconnected
                // changes pass, and Connect reads the new BitRate on the next open.
                if (this._connected)
                {
                    IException.ThrowFrom(Result.DeviceAlreadyInUse);
                }
            }

            /// <summary>Main loop for the message receive thread.</summary>
            private void ReceiveThreadMain()
            {
                try
                {

                    // The loop ends when Disconnect clears _receiveActive; the 500 ms timeout
                    // bounds how long that takes to be noticed.
                    while (this._receiveActive)
                    {

                        int idx = System.Threading.WaitHandle.WaitAny(this._waitHandles, 500, false);
                        if (idx != System.Threading.WaitHandle.WaitTimeout)
                        {
                            HandleReceiveEvent();
                        }
                    }
                }
                catch (ThreadAbortException) { ;}
                catch (Exception ex)
                {
                    // Any other exception, including those thrown by CheckResult in
                    // HandleReceiveEvent, ends the thread and is reported as ReceivedError
                    // carrying only its message.
                    this.Fire_OnError(ex.Message);
                }
            }

            /// <summary>Sends a message to the driver.</summary>
            /// <param name="msg">The CAN message to transmit.</param>
            public void Send(IMessage msg)
            {
                CAN_Message_type canMsg = new CAN_Message_type();

                // Sending requires an open channel; otherwise DeviceNotInitialized is thrown
                // before anything is copied.
                if (!this._connected)
                {
                    IException.ThrowFrom(Result.DeviceNotInitialized);
                }

                // Copy the userspace message into the driver-native format.
                canMsg.MessageID = Convert.ToInt32(msg.Id);
                canMsg.canMSG_EXT = (msg.Flags & MessageFlags.Extended) != 0;
                canMsg.canMSG_RTR = (msg.Flags & MessageFlags.Remote) != 0;
                // Data longer than eight bytes throws before transmission, at the latest when
                // CopyTo meets the eight-byte buffer; shorter data leaves the rest zero, and
                // DataLength tells the driver how many bytes to send.
                canMsg.DataLength = Convert.ToByte(msg.Data.Length);
                canMsg.Message = new byte[8];
                msg.Data.CopyTo(canMsg.Message, 0);

                // Transmit the Can Message

                int canMsgFlags = 0;
                // Only Extended and Remote reach the driver; a Wakeup flag on the message is not
                // passed to canWrite.
                if (canMsg.canMSG_EXT) { canMsgFlags = canMsgFlags | Canlib.canMSG_EXT; }
                if (canMsg.canMSG_RTR) { canMsgFlags = canMsgFlags | Canlib.canMSG_RTR; }

                Canlib.canStatus stat = (Canlib.canStatus)0;
                lock (this._chanLock)
                {
                    stat = Canlib.canWrite(this._handle, canMsg.MessageID, canMsg.Message, canMsg.DataLength, canMsgFlags);
                }

                // A failed write throws, so TransmitNotify and the bus-state update happen only
                // after canWrite reports canOK.
                if (stat != Canlib.canStatus.canOK)
                { this.CheckResult(stat); }

                this.Fire_OnTransmit(msg);
                // A successful write counts like a successful read for bus-state recovery.
                this.CheckSetBusState(CANBusState.ErrorActive);

            }

            /// <summary>
            /// Called from Connect while the same thread already holds _chanLock.
            /// </summary>
            private void StartReceiveThread()
            {
                lock (this._chanLock)
                {
                    // in case Disconnect failed
                    Debug.Assert(this._receiveThread == null);
                    // _receiveActive must be true before Start, otherwise ReceiveThreadMain could
                    // read false and exit at once.
                    this._receiveActive = true;
                    this._receiveThread = new Thread(this.ReceiveThreadMain);
                    this._receiveThread.Start();
                }
            }

            /// <summary>
            /// Shared by Dispose and the finalizer. Disconnect errors are swallowed so cleanup
            /// reaches the finally block, which drops the parent reference; finalization is
            /// suppressed only on the Dispose path.
            /// </summary>
            private void TerminateChannel(bool disposing)
            {

                // Automatically close, if connected.

                try
                {
                    if (this._connected == true)
                        this.Disconnect();
                }
                catch
                {
                }
                finally
                {
                    this._parentDevice = null;
                    if (disposing == true)
                        GC.SuppressFinalize(this);
                }

            }

            /// <summary>
            /// Computes the state to report when ErrorActive is requested, with _busErrCounter as a
            /// recovery count. From ErrorWarning the counter drops by one per call and the state
            /// becomes ErrorActive once it is below 12; a counter already at 0 is reset to 12 and
            /// the state stays ErrorWarning. From ErrorPassive or BusOff the counter drops by one,
            /// or is reset to 16 from 0, and the state steps to ErrorWarning first.
            /// </summary>
            private void TransitionActive(ref CANBusState bs)
            {
                switch (this._busStatus)
                {
                    case CANBusState.ErrorActive:
                        this._busErrCounter = 0;
                        bs = CANBusState.ErrorActive;
                        break;

                    case CANBusState.ErrorWarning:
                        if (this._busErrCounter > 0)
                            this._busErrCounter--;
                        else
                            this._busErrCounter = 12;
                        if (this._busErrCounter < 12)
                            bs = CANBusState.ErrorActive;
                        else
                            bs = CANBusState.ErrorWarning;
                        break;

                    case CANBusState.ErrorPassive:
                    case CANBusState.BusOff:
                        if (this._busErrCounter > 0)
                            this._busErrCounter--;
                        else
                            this._busErrCounter = 16;
                        bs = CANBusState.ErrorWarning;
                        break;
                }
            }

            /// <summary>
            /// Entering ErrorWarning or ErrorPassive loads the counter with 12 or 16, the start
            /// points TransitionActive counts down from; the requested state itself is kept.
            /// </summary>
            private void TransitionPassive(ref CANBusState bs)
            {
                switch (bs)
                {
                    case CANBusState.ErrorWarning:
                        this._busErrCounter = 12;
                        break;

                    case CANBusState.ErrorPassive:
                        this._busErrCounter = 16;
                        break;
                }
            }

            #endregion

            #region Properties

            /// <summary>Gets the device.</summary>
            public IDevice ParentDevice
            {
                get { return this._parentDevice; }
            }

            /// <summary>Gets the device bit rate configuration.</summary>
            public IPortSettings PortSettings
            {
                get { return this._portSettings; }
            }

            /// <summary>Gets a flag indicating whether this channel is connected to a device.</summary>
            public bool IsConnected
            {
                get { return this._connected; }
            }


            #region IChannel Members

            /// <summary>Gets the driver-assigned channel name.</summary>
            public string Name
            {
                // The device number as a decimal string, the form IDevice.Channels gives each
                // entry and OpenChannel parses back, so ChannelInfo can match on it.
                get { return this._deviceNum.ToString(); }
            }

            

            /// <summary>Gets the channel information of the parent device matching this channel.</summary>
            public ChannelInfo ChannelInfo
            {
                get
                {
                    // Each access enumerates the parent's channels through the driver again; null
                    // is returned when no entry's ChannelName equals Name.
                    foreach (ChannelInfo info in this.ParentDevice.Channels)
                    {
                        if (info.ChannelName == this.Name)
                        {
                            return info;
                        }
                    }
                    return null;
                }
            }

            #endregion

            #endregion

            #region IChannel Interface Members

            /// <summary>Occurs, when a message has been received.</summary>
            public event CANEventHandler ReceivedFrame;

            /// <summary>Occurs, when a message has been transmitted.</summary>
            public event CANEventHandler TransmitNotify;

            /// <summary>Occurs, when an error occurs during a transmit or receive process.</summary>
            public event CANErrorEventHandler ReceivedError;

            /// <summary>Occurs, when the CAN chip state changes.</summary>
            public event CANBusStateEventHandler ChipStateChanged;



            #endregion

            #region Driver-specific

            /// <summary>Provides a waitable driver event.</summary>
            private class CanLibWaitEvent : WaitHandle
            {
                /// <summary>
                /// The SafeWaitHandle is created with ownsHandle true, so the native handle is
                /// closed when this WaitHandle is disposed or finalized.
                /// </summary>
                public CanLibWaitEvent(object we)
                {
                    // The driver value arrives boxed (uint from the driver, a wider integer on
                    // 64-bit); it is widened so the handle keeps all its bits.
                    long hand = Convert.ToInt64(we);
                    IntPtr handle = new IntPtr(hand);
                    Microsoft.Win32.SafeHandles.SafeWaitHandle Safehandle = new Microsoft.Win32.SafeHandles.SafeWaitHandle(handle, true);
                    SafeWaitHandle = Safehandle;
                }
            }

            // Internal class -- all methods are static.
            internal class IException
            {
                private IException()
                {
                }

                /// <summary>
                /// Maps a Result to message text; BufferOverrun and DataOverrun share one text, and
                /// unlisted values fall to a default text that includes the value itself.
                /// </summary>
                public static string GetMessageForResult(Result result)
                {
                    switch (result)
                    {
                        case Result.Success: return "No error.";
                        case Result.OpenError: return "No access to device.";
                        case Result.DeviceNotFound: return "Could not find selected CAN dongle.";
                        case Result.DriverError: return "Driver operation failed.";
                        case Result.InvalidParameter: return "Invalid argument.";
                        case Result.DeviceNotOnline: return "Operation allowed only in online state.";
                        case Result.DeviceTimeout: return "Device Timeout.";
                        case Result.TransmitBufferBusy: return "Device is transmitting a message.";
                        case Result.ReceiveBufferEmpty: return "No message received.";
                        case Result.BufferOverrun:
                        case Result.DataOverrun: return "Data overrun in CAN device.";
                        case Result.DeviceNotInitialized: return "Not initialized.";
                        case Result.DeviceRemoved: return "Could not find CAN dongle. Check CAN Dongle Connection, Exit Application and Start Spectrum.";
                        case Result.DeviceAlreadyInUse: return "Device Busy.";
                        case Result.BusError: return "CAN Bus Error.";
                        case Result.BusOff: return "CAN Bus in \"Bus off\" mode.";
                        case Result.ErrorPassive: return "CAN Bus in \"Error Pasive\" mode.";
                        case Result.ErrorWarning: return "CAN Bus in \"Error Warning\" mode.";
                        case Result.SendError: return "Transmit Failed.";
                        case Result.SendNoAck: return "No ACK received. (Is the device connected to the CAN bus?)";
                        case Result.ErrorCriticalBus: return "kritisches Bus-Timing oder Bus-Länge.";
                        case Result.ThreadNotStarted: return "Thread konnte nicht gestartet werden bzw. läuft nicht.";
                        case Result.ThreadAlreadyStarted: return "Thread läuft doch schon, erst beenden.";
                        case Result.ThreadIsBlocked: return "Callback thread is blocked, stopping thread failed.";
                        case Result.DeviceNotLicensed: return "No licence (NT4).";
                        case Result.AccessDenied: return "Access denied.";
                        default: return "Unknown error (" + result + ").";
                    }
                }

                /// <summary>
                /// Throws a plain System.Exception carrying only the message text, so callers
                /// cannot tell results apart by exception type.
                /// </summary>
                public static void ThrowFrom(Result canResult)
                {
                    throw new Exception(GetMessageForResult(canResult));
                }
            }

            #endregion


            #region Variables
            private bool _connected = false;
            private bool _receiveActive = false;
            /// <summary>
            /// Stays -1 until Connect opens a driver channel, and is reset to -1 when the open
            /// fails.
            /// </summary>
            private int _handle = -1;
            /// <summary>
            /// Recovery count read and written only by TransitionActive and TransitionPassive,
            /// meaningful together with _busStatus.
            /// </summary>
            private int _busErrCounter;
            private int _channelFlags;
            private byte _deviceNum;

            private BaudRate _baudRate;

            /// <summary>
            /// Set by StartReceiveThread and cleared by Disconnect; the Debug.Assert in
            /// StartReceiveThread expects it to be null.
            /// </summary>
            private Thread _receiveThread = null;
            private CanLibWaitEvent _kvEvent;
            private System.Threading.WaitHandle[] _waitHandles;

            private PortSettings _portSettings;
            private KvaserCanDevice _parentDevice;
            /// <summary>
            /// Last state reported through ChipStateChanged; CheckSetBusState compares requests
            /// against it.
            /// </summary>
            private CANBusState _busStatus;
            private object _chanLock;
            #endregion

            
        }
                
        #region IDevice Members

        /// <summary>
        /// Builds a fresh collection on every access by asking the driver for its channel count
        /// and, for each channel index, its description and its channel number on the card. Each
        /// entry gets the index as a string, the form OpenChannel parses, plus a readable label.
        /// </summary>
        ChannelInfoCollection IDevice.Channels
        {
            get
            {
                ArrayList list = new ArrayList();
                int deviceCnt;
                string channelName;
                string channelNumber;


                Canlib.canInitializeLibrary();
                Canlib.canGetNumberOfChannels(out deviceCnt);

                for (int deviceNum = 0; deviceNum < deviceCnt; deviceNum++)
                {
                    object buildName;

                    Canlib.canGetChannelData(deviceNum, (int)Canlib.canCHANNELDATA_DEVDESCR_ASCII, out buildName);
                    channelName = buildName.ToString();
                    Canlib.canGetChannelData(deviceNum, (int)Canlib.canCHANNELDATA_CHAN_NO_ON_CARD, out buildName);

                /*
                 * If the CAN tool is configured to use the virtual dongle,
                 * the channel number must be incremented.  Otherwise, the 
                 * Vehicle Communication will use the wrong channel when using
                 * the virtual dongle.
                 */
                    if (channelName.Contains("Virtual"))
                    {
                        // For a virtual channel the number is shown one higher, so a reported 0 is
                        // labelled 1; the byte increment wraps 255 to 0 in the default unchecked
                        // context. Only the label changes, and the index passed on stays
                        // deviceNum.
                        byte tmp = Byte.Parse(buildName.ToString());
                        tmp++;
                        channelNumber = tmp.ToString();
                    }
                    else
                    {
                        channelNumber = buildName.ToString();
                    }

                    // For a description D and channel number 0 the label reads D Channel 0.
                    channelName = channelName + " Channel " + channelNumber;

                    list.Add(new ChannelInfo(deviceNum.ToString(), channelName, this));
                }

                ChannelInfoCollection rc = new ChannelInfoCollection();
                rc.AddRange(list);
                return rc;
            }
        }

        IDeviceInfo IDevice.DeviceInfo
        {
            get
            {
                // Looked up by the runtime type, which carries the DeviceName, DeviceFriendlyName
                // and DeviceGuid attributes.
                return DeviceInfo.GetDeviceInfo(this.GetType());
            }
        }

        IChannel IDevice.OpenChannel(string channelName)
        {
            // channelName must be a decimal number from 0 to 255, as produced by Channels; other
            // text makes byte.Parse throw. Each call returns a new, unconnected Channel.
            byte dn = byte.Parse(channelName);
            return new Channel(this, dn);
        }

        void IDisposable.Dispose()
        {
            // There is no open device, so no cleanup is needed.
            // If we had any global cleanup needed, we would do it here.
        }

        #endregion
    }

}
