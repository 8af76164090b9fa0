/*
 * Implements IDevice and IChannel on top of the VCanD driver calls, with VException turning every
 * non-success Result into an exception carrying readable text. Each device instance takes a share
 * of a process-wide driver reference count: the first constructor opens the driver and the last
 * termination closes it. Channels are listed and opened by a "type:index:channel" name, which
 * OpenChannel turns back into the driver's flat channel index. Connect opens and configures a
 * port, then starts a receive thread that wakes on a driver-signalled event. That thread drains
 * the receive queue and raises ReceivedFrame, TransmitNotify, ReceivedError or ChipStateChanged.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace SelleZo.CAN.Vector
{
	//
	//  <Driver Class>
	//
	[DeviceFriendlyName("Vector/ETAS CAN Card"), DeviceName("Vector"), DeviceGuid("e9d91015-af33-4c3b-b8dd-33132d9ffbbe")]
	[System.Runtime.InteropServices.Guid("e9d91015-af33-4c3b-b8dd-33132d9ffbbe")]
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None),
	System.Runtime.InteropServices.ProgId("SelleZo.CAN.Vector.Device"),
	System.Runtime.InteropServices.ComDefaultInterface(typeof(IDevice)),
	System.Runtime.InteropServices.ComVisible(true)]
	public sealed class VectorCANDevice : System.MarshalByRefObject, IDevice, System.IDisposable
    {
        //
        // Constructor
        //
        public VectorCANDevice()
        {
            // The lock is on the type because the count is static and shared by all instances. If
            // ncdOpenDriver fails, Check throws before the increment, so the count stays 0 and the
            // next constructor tries again.
            lock(typeof(VectorCANDevice)) {
                if (s_driverOpenCount == 0) VException.Check(VCanD.ncdOpenDriver());
                s_driverOpenCount++;
            }
        }

        //
        // Destructor
        //
        ~VectorCANDevice() { TerminateDevice(false); }

        //
        // Private methods
        //

        private void TerminateDevice(bool disposing)
        {
            // The count only drops while positive. The driver is closed when it reaches 0, and any
            // close failure is swallowed so that neither Dispose nor the finalizer throws.
            lock(typeof(VectorCANDevice)) {
                if (s_driverOpenCount > 0) {
                    s_driverOpenCount--;
                    if (s_driverOpenCount == 0) {
                        try {
                            VException.Check(VCanD.ncdCloseDriver());
                        } catch {}
                    }
                }
            }

            // Only an explicit Dispose suppresses the finalizer, which keeps the finalizer from
            // decrementing the count a second time.
            if (disposing) GC.SuppressFinalize(this);
        }

        //
        // IDevice methods
        //

        ChannelInfoCollection IDevice.Channels
        {
            get
            {
                // The driver config is read fresh on each access, so the list reflects the
                // hardware currently known to the driver.
                VDriverConfig driverConfig = VCanD.ncdGetDriverConfig();
                ChannelInfoCollection collection = new ChannelInfoCollection();
                for (int i=0; i < driverConfig.channel.Length; ++i)
                {
                    // Builds the same "type:index:channel" form that OpenChannel parses and
                    // Channel.Name produces. For example, hwIndex 0 and hwChannel 1 give
                    // "<HardwareType name>:0:1".
                    string port_name = string.Format("{0}:{1}:{2}", (HardwareType)driverConfig.channel[i].hwType,
						(int)driverConfig.channel[i].hwIndex,
						(int)driverConfig.channel[i].hwChannel);

                    collection.Add(new ChannelInfo(port_name, driverConfig.channel[i].name,this));
                }
                return collection;
            }
        }
		
		IChannel IDevice.OpenChannel(string channelName)
		{
			// The name must split into exactly three parts; anything else throws ArgumentException
			// before the driver is consulted.
			string[] parts = channelName.Split(':');
			if (parts == null || parts.Length != 3) {
				throw new ArgumentException("Invalid Channel Name.", "channelName");
			}

			// Enum.Parse ignores case and throws if the first part is not a HardwareType.
			// int.Parse throws FormatException on a non-numeric index or channel.
			HardwareType type = (HardwareType)Enum.Parse(typeof(HardwareType), parts[0], true);
			int index = int.Parse(parts[1]);
			int channel = int.Parse(parts[2]);

			// The driver maps the (type, index, channel) triple to a flat index, which must lie in
			// [0, channel count) or the name is rejected.
			int maxChannels = VCanD.ncdGetChannelCount();
			int channelIndex = VCanD.ncdGetChannelIndex(type, index, channel);

			if (channelIndex < 0 || channelIndex >= maxChannels) {
				throw new ArgumentException("Invalid Channel.", "channelName");
			}

			return new Channel(this, channelIndex);
		}

		IDeviceInfo IDevice.DeviceInfo
		{
			get { return DeviceInfo.GetDeviceInfo(this.GetType()); }
		}

		//
		// Private nested class.
		//
		private sealed class Channel : MarshalByRefObject, IChannel, System.IDisposable
		{
			public Channel(VectorCANDevice owner, int channelIndex)
			{
				// -1 marks "no open port"; Disconnect and a failed Connect restore this value.
				_portHandle = new IntPtr(-1);

				_parentDevice = owner;
				_channelIndex = channelIndex;
				_lastBusState = BusStatus.ErrorActive;
				// Both settings events go to the same handler, which throws ChannelIsOnline while
				// connected. Settings are therefore expected to change only while the channel is
				// offline.
				_portSettings = new PortSettings(1000000, 4, 3, 1, 1);
                _portSettings.SettingsChanging += new EventHandler(OnPortSettingsChanged);
                _portSettings.SettingsChanged += new EventHandler(OnPortSettingsChanged);

				// Channel masks are built as 1 << index in a 32-bit value, so index 32 or higher
				// could not be addressed.
				if (_channelIndex >= 32)
					throw new System.NotSupportedException("SelleZo.CAN.Vector only supports a maximum of 32 channels.");
			}

            private void OnPortSettingsChanged(object sender, System.EventArgs e)
            {
                if (_connected) VException.Check(Result.ChannelIsOnline);
            }

			~Channel()
			{
				TerminateChannel(false);
			}

			#region Private Methods

			private void Fire_OnReceive(Message msg)
			{
				// Handlers run synchronously on the receive thread while it holds the channel
				// lock.
				if (_receivedFrame != null) {
					_receivedFrame(this, new CANEventArgs(CANEventArgs.EventType.Receive, msg));
				}
			}

			private void Fire_OnTransmit(Message msg)
			{
				if (_transmitNotify != null) {
					_transmitNotify(this, new CANEventArgs(CANEventArgs.EventType.TransmitNotify, msg));
				}

				// While the bus is not error-active, each transmit notification also asks the
				// driver for a chip-state event, so that recovery or bus-off is reported promptly.
				if (_lastBusState != BusStatus.ErrorActive)
				{
					// request a chip state event when transmitting if we are not in error active mode
					VCanD.ncdRequestChipState(_portHandle, (1u << _channelIndex));
				}
			}

			private void Fire_OnError(string message, int errorCode = 0)
			{
				if (_receivedError != null) {
					_receivedError(this, new CANErrorEventArgs(message, errorCode, 0, 0));
				}
			}

			private void Fire_OnChipStateChanged(CANBusState bs)
			{
				if (_chipStateChanged != null) {
					_chipStateChanged(this, new CANBusStateEventArgs(bs));
				}
			}

			/// <summary>
			/// Runs on the receive thread after each wake-up. It reads at most the queue level seen
			/// at entry and stops early on QueueIsEmpty. Per-event driver failures and exceptions
			/// from dispatch become ReceivedError events, so one bad event does not end the loop.
			/// </summary>
			private void ReceiveCallback()
			{
				if (!_connected) return;

				// The same lock guards Send, StartReceiveThread and Disconnect. Because Monitor is
				// reentrant, a handler on this thread can still call Send.
				lock(this) {
					int count;

					// A failure to read the queue level throws out of this method rather than
					// being reported as ReceivedError.
					VException.Check(VCanD.ncdGetReceiveQueueLevel(_portHandle, out count));

					for (int i=0; i < count; i++) {
						try {
							VEvent evt;
							Result r = VCanD.ncdReceive1(_portHandle, out evt);

							if (r == Result.QueueIsEmpty) break;
							if (r != Result.Success) Fire_OnError(VException.GetMessageForResult(r), (int)r);
							else DispatchReceivedEvent(evt);
						} catch(Exception ex) {
							Fire_OnError(ex.Message);
						}
					}
				}
			}

			/// <summary>
			/// Disconnect errors are swallowed. Clearing the parent makes ParentDevice return null
			/// from then on.
			/// </summary>
			private void TerminateChannel(bool disposing)
			{
				try {
					((IChannel)this).Disconnect();
				} catch (Exception) {}

				_parentDevice = null;
				if (disposing) GC.SuppressFinalize(this);
			}

			/// <summary>
			/// Turns one driver event into a channel event and updates _lastBusState. Exceptions
			/// thrown here are caught by ReceiveCallback and raised as ReceivedError.
			/// </summary>
			private void DispatchReceivedEvent(VEvent evt)
			{
				switch((EventType)evt.type)
				{
					#region ReceiveMsg Event
					case EventType.ReceiveMsg:
					{
						// Frames with a length above 8 are dropped without any event; this also
						// keeps DataFromTagData from seeing them.
						if (evt.tagData.msg_dlc > 8)
							return;

						Message msg = MsgFromVEvent(evt);
						// The error-frame flag is checked first, so an error frame never reaches
						// the receive or transmit handlers.
						if (((byte)evt.tagData.msg_flags & (byte)MessageFlags.ErrorFrame) != 0)
						{
							// An error frame becomes a "Received error frame." error unless the
							// last known state is ErrorPassive, in which case it is dropped.
							if (_lastBusState != BusStatus.ErrorPassive) // bad CRCs are OK in errorpassive
							{
								throw new Exception("Received error frame.");
							}
						}
						else if (((byte)evt.tagData.msg_flags & (byte)MessageFlags.TxNotify) != 0)
						{
							Fire_OnTransmit(msg);
						}
						else
						{
							Fire_OnReceive(msg);
						}

						// request transmit event and chip state in order to detect bus off
						if (_lastBusState != BusStatus.ErrorActive)
						{
							// This request happens after every received, transmitted or error
							// frame while the bus is not error-active.
							VCanD.ncdRequestChipState(_portHandle, (1u << _channelIndex));
						}
						
						break;
					}
					#endregion ReceiveMsg Event

					#region Timer Event
					// Each timer event asks for chip state unconditionally, so the state is polled
					// even when no frames arrive.
					case EventType.Timer:
					{
						// request transmit event and chip state in order to detect bus off
						VCanD.ncdRequestChipState(_portHandle, (1u << _channelIndex));

						break;
					}
					#endregion Timer Event

					#region ChipState Event
					case EventType.ChipState:
					{
						// The status bits are tested in the order 1 (bus off), 8 (back to error
						// active), 2 (error passive), 4 (error warning), and the first set bit
						// wins; for example, a value of 3 counts as bus off. ChipStateChanged
						// fires only when the state actually changes.
						if (0 != ((byte)1 & (byte)evt.tagData.chipState_busStatus))
						{
							// our channel went bus off
							if (_lastBusState != BusStatus.BusOff)
							{
								_lastBusState = BusStatus.BusOff;
								Fire_OnChipStateChanged(VBusStatus2CANBusStatus(_lastBusState));
							}
						}
						else if (0 != ((byte)8 & (byte)evt.tagData.chipState_busStatus))
						{
							// our channel went bus on
							if (_lastBusState != BusStatus.ErrorActive)
							{
								_lastBusState = BusStatus.ErrorActive;
								Fire_OnChipStateChanged(VBusStatus2CANBusStatus(_lastBusState));
							}
						}
						else if (0 != ((byte)2 & (byte)evt.tagData.chipState_busStatus))
						{
							if (_lastBusState != BusStatus.ErrorPassive)
							{
								_lastBusState = BusStatus.ErrorPassive;
								Fire_OnChipStateChanged(VBusStatus2CANBusStatus(_lastBusState));
							}
						}
						else if (0 != ((byte)4 & (byte)evt.tagData.chipState_busStatus))
						{
							if (_lastBusState != BusStatus.ErrorWarning)
							{
								_lastBusState = BusStatus.ErrorWarning;
								Fire_OnChipStateChanged(VBusStatus2CANBusStatus(_lastBusState));
							}
						}
						break;
					}
					#endregion ChipState Event

					// Any other event type is reported through ReceivedError with its EventType
					// name rather than thrown.
					default:
						Fire_OnError("VCAND32.DLL Fired an invalid event! (" + ((EventType)evt.type).ToString() + ")");
						break;
				};
			}

			/// <summary>
			/// Returns an array sized to msg_dlc. The cascading cases copy bytes from the highest
			/// index down: a length of 3 fills indexes 2, 1 and 0. A length of 0 gives an empty
			/// array.
			/// </summary>
			private static byte[] DataFromTagData(VTagData tagData)
			{
				byte[] dataBytes = new byte[tagData.msg_dlc];

				switch(tagData.msg_dlc)
				{
					case 8: dataBytes[7] = tagData.msg_data7; goto case 7;
					case 7: dataBytes[6] = tagData.msg_data6; goto case 6;
					case 6: dataBytes[5] = tagData.msg_data5; goto case 5;
					case 5: dataBytes[4] = tagData.msg_data4; goto case 4;
					case 4: dataBytes[3] = tagData.msg_data3; goto case 3;
					case 3: dataBytes[2] = tagData.msg_data2; goto case 2;
					case 2: dataBytes[1] = tagData.msg_data1; goto case 1;
					case 1: dataBytes[0] = tagData.msg_data0; goto default;
					default: break;
				};

				return dataBytes;
			}

			private static Message MsgFromVEvent(VEvent evt)
			{
				byte[] data = DataFromTagData(evt.tagData);
				uint id = evt.tagData.msg_id;
				SelleZo.CAN.MessageFlags flags = SelleZo.CAN.MessageFlags.None;

				if (0 != ((byte)evt.tagData.msg_flags & (byte)MessageFlags.RemoteFrame)) flags |= SelleZo.CAN.MessageFlags.Remote;
				if (0 != ((byte)evt.tagData.msg_flags & (byte)MessageFlags.Wakeup)) flags |= SelleZo.CAN.MessageFlags.Wakeup;
                // The top bit of the driver id marks an extended frame; it is cleared and the
                // Extended flag is set. For example, 0x80000123 becomes id 0x123 with Extended.
                // Send applies the reverse mapping.
                if (0 != (evt.tagData.msg_id & 0x80000000))
                {
                    flags |= SelleZo.CAN.MessageFlags.Extended;
                    id = id & 0x7fffffff;
                }

				return new Message(flags, (int)id, data);
			}

			/// <summary>
			/// ErrorActive and any value not listed map to CANBusState.ErrorActive.
			/// </summary>
			private static CANBusState VBusStatus2CANBusStatus(BusStatus status)
			{
				switch(status)
				{
					case BusStatus.BusOff:		return CANBusState.BusOff;
					case BusStatus.ErrorPassive:	return CANBusState.ErrorPassive;
					case BusStatus.ErrorWarning:	return CANBusState.ErrorWarning;
				}
				return CANBusState.ErrorActive;
			}

			#endregion Private Methods

			#region Public Events

			/// <summary>
			/// Lock-free add: the current delegate is combined with the new one and swapped in only
			/// if the field still holds what was read, and the loop retries if another thread
			/// changed it in between. The other three events use the same pattern.
			/// </summary>
			public event CANEventHandler ReceivedFrame {
				add {
					CANEventHandler d;
					do {
						d = _receivedFrame;
					} while (System.Threading.Interlocked.CompareExchange(ref _receivedFrame,
						(CANEventHandler)System.Delegate.Combine(d, value),
						d) != d);
				}
				remove {
					CANEventHandler d;
					do {
						d = _receivedFrame;
					} while (System.Threading.Interlocked.CompareExchange(ref _receivedFrame,
						(CANEventHandler)System.Delegate.Remove(d, value),
						d) != d);
				}
			}

			public event CANEventHandler TransmitNotify {
				add {
					CANEventHandler d;
					do {
						d = _transmitNotify;
					} while (System.Threading.Interlocked.CompareExchange(ref _transmitNotify,
						(CANEventHandler)System.Delegate.Combine(d, value),
						d) != d);
				}
				remove {
					CANEventHandler d;
					do {
						d = _transmitNotify;
					} while (System.Threading.Interlocked.CompareExchange(ref _transmitNotify,
						(CANEventHandler)System.Delegate.Remove(d, value),
						d) != d);
				}
			}

			public event CANErrorEventHandler ReceivedError {
				add {
					CANErrorEventHandler d;
					do {
						d = _receivedError;
					} while (System.Threading.Interlocked.CompareExchange(ref _receivedError,
						(CANErrorEventHandler)System.Delegate.Combine(d, value),
						d) != d);
				}
				remove {
					CANErrorEventHandler d;
					do {
						d = _receivedError;
					} while (System.Threading.Interlocked.CompareExchange(ref _receivedError,
						(CANErrorEventHandler)System.Delegate.Remove(d, value),
						d) != d);
				}
			}

			public event CANBusStateEventHandler ChipStateChanged {
				add {
					CANBusStateEventHandler d;
					do {
						d = _chipStateChanged;
					} while (System.Threading.Interlocked.CompareExchange(ref _chipStateChanged,
						(CANBusStateEventHandler)System.Delegate.Combine(d, value),
						d) != d);
				}
				remove {
					CANBusStateEventHandler d;
					do {
						d = _chipStateChanged;
					} while (System.Threading.Interlocked.CompareExchange(ref _chipStateChanged,
						(CANBusStateEventHandler)System.Delegate.Remove(d, value),
						d) != d);
				}
			}

			#endregion Public Events

			#region IChannel
			/// <summary>
			/// The channel mask has only this channel's bit set; index 3 gives 0x8. The port is
			/// opened asking for init access on that mask. If the driver grants it, the chip
			/// parameters and output mode are written from the port settings. Otherwise another
			/// application holds init access, and the port is accepted only if the channel's
			/// current bit rate equals the configured one. Any later failure closes the port,
			/// restores the -1 handle and rethrows.
			/// </summary>
			void IChannel.Connect()
			{
				uint channelMask = (uint)(1 << _channelIndex);
				uint initMask = 0;
				// The application name combines the app domain name, domain id and managed thread
				// id.
				string applicationName = string.Format("{0}-{1}-{2}",
					AppDomain.CurrentDomain.FriendlyName, 
					Thread.GetDomainID(),
					Thread.CurrentThread.ManagedThreadId);

				VException.Check(VCanD.ncdOpenPort(out _portHandle, applicationName, channelMask, channelMask, out initMask, 1024));

				try
				{
					if (initMask == channelMask)
					{
						VChipParams chipParams;

						chipParams.bitRate = (uint)_portSettings.BitRate;
						chipParams.tseg1 = _portSettings.TSEG1;
						chipParams.tseg2 = _portSettings.TSEG2;
						chipParams.sjw = _portSettings.SJW;
						chipParams.sam = _portSettings.Samples;

						VException.Check(VCanD.ncdSetChannelParams(_portHandle, channelMask, ref chipParams));
						VException.Check(VCanD.ncdSetChannelOutput(_portHandle, channelMask, OutputMode.Normal));
					}
					else
					{
						VChannelConfig vcc = VCanD.ncdGetChannelConfig(_channelIndex);
						if ((uint)vcc.chipParams.bitRate != _portSettings.BitRate) VException.Check(Result.InvalidAccess);
					}

					// enable all channels with 1Mhz for CAN Time stamps
					VException.Check(VCanD.ncdSetTimerRate(_portHandle, 1000000u));

					// set RxThread
					VException.Check(VCanD.ncdSetChannelMode(_portHandle, channelMask, true, false));
					VException.Check(VCanD.ncdSetReceiveMode(_portHandle, false, false));

					// set wide open acceptance filters
					VSetAcceptance standard = new VSetAcceptance(0x00000000, 0x00000000);
					// The second filter sets the same top bit that marks extended ids in Send and
					// MsgFromVEvent, so both standard and extended frames are accepted.
					VSetAcceptance extended = new VSetAcceptance(0x80000000, 0x80000000);
					VException.Check(VCanD.ncdSetChannelAcceptance(_portHandle, channelMask, ref standard));
					VException.Check(VCanD.ncdSetChannelAcceptance(_portHandle, channelMask, ref extended));

					// set up event handler
					_waitHandle = new AutoResetEvent(false);
					// The driver is given the event's raw OS handle and signals it to wake the
					// receive thread; _waitHandle must stay alive while the port is open.
					IntPtr handleValue = _waitHandle.SafeWaitHandle.DangerousGetHandle();
					VException.Check(VCanD.ncdSetNotification(_portHandle, ref handleValue, 1));

					// activate the channel
					VException.Check(VCanD.ncdActivateChannel(_portHandle, channelMask));

					// The thread starts before _connected is set. ReceiveCallback returns early
					// until then, so events queued in that window wait for the next signal.
					StartReceiveThread();

					// This is set only after every step has succeeded, so a failed Connect leaves
					// the channel reported as disconnected.
					_connected = true;
				}
				catch (Exception ex)
				{
					try {
						VCanD.ncdClosePort(_portHandle);
					} catch (Exception) { }

					_portHandle = new IntPtr(-1);
					throw ex;
				}
			}

			/// <summary>
			/// Disconnect sets _receiveThread back to null; the assertion guards against starting a
			/// second thread and is checked only in debug builds.
			/// </summary>
			private void StartReceiveThread()
			{
				lock(this)
				{
					System.Diagnostics.Debug.Assert(_receiveThread == null);

					_receiveActive = true;
					_receiveThread = new Thread(new ThreadStart(ReceiveThreadMain));
					_receiveThread.Start();
				}
			}

			/// <summary>
			/// WaitOne has no timeout, so clearing _receiveActive alone does not end the loop while
			/// it is waiting. Disconnect ends the thread with Abort, and the ThreadAbortException
			/// is caught here.
			/// </summary>
			private void ReceiveThreadMain()
			{
				Thread.CurrentThread.Priority = ThreadPriority.Highest;

				try
				{
					while(_receiveActive)
					{
						_waitHandle.WaitOne();
						ReceiveCallback();
					}
				}
				catch(ThreadAbortException)
				{
				}
			}

			/// <summary>
			/// Does nothing when not connected. _connected is cleared before taking the lock, so
			/// any callback that starts now returns at once. The thread is then stopped and the
			/// port closed.
			/// </summary>
			void IChannel.Disconnect()
			{
				if (_connected)
				{
					_connected = false;

					lock(this)
					{
						if (_receiveThread != null)
						{
							_receiveActive = false;
							Thread.Sleep(100);
							_receiveThread.Abort();
							_receiveThread.Join();
							_receiveThread = null;
						}
					}

					// The close result is not checked, and the handle is reset to -1 regardless.
					VCanD.ncdClosePort(_portHandle);
					_portHandle = new IntPtr(-1);
				}
			}

			/// <summary>
			/// Throws PortIsOffline when not connected. Otherwise it builds one transmit event
			/// under the channel lock and hands it to the driver for this channel's mask.
			/// </summary>
			void IChannel.Send(IMessage msg)
			{
				if (!_connected)
					VException.Check(Result.PortIsOffline);

				lock(this)
				{
					VEvent evt = new VEvent();
					evt.type = (byte)EventType.TransmitMsg;
					evt.chanIndex = (byte)_channelIndex;

					evt.tagData.msg_id = (uint)msg.Id;
					evt.tagData.msg_flags = MessageFlags.None;

                    // Extended ids are marked by the top bit, matching the decoding in
                    // MsgFromVEvent.
                    if ((msg.Flags & SelleZo.CAN.MessageFlags.Extended) != 0) evt.tagData.msg_id |= 0x80000000;

					if ((msg.Flags & SelleZo.CAN.MessageFlags.Remote) != 0) evt.tagData.msg_flags |= MessageFlags.RemoteFrame;
					if ((msg.Flags & SelleZo.CAN.MessageFlags.Wakeup) != 0) evt.tagData.msg_flags |= MessageFlags.Wakeup;

					// The length comes from msg.Data; more than 8 bytes makes the copy into the
					// 8-byte buffer throw IndexOutOfRangeException.
					evt.tagData.msg_dlc = (byte)msg.Data.Length;

					// The buffer starts zeroed, so the data fields past the frame length are sent
					// as 0.
					byte[] dataBytes = new byte[8];
					for (int i=0;i < evt.tagData.msg_dlc;i++)
						dataBytes[i] = msg.Data[i];

					evt.tagData.msg_data0 = dataBytes[0];
					evt.tagData.msg_data1 = dataBytes[1];
					evt.tagData.msg_data2 = dataBytes[2];
					evt.tagData.msg_data3 = dataBytes[3];
					evt.tagData.msg_data4 = dataBytes[4];
					evt.tagData.msg_data5 = dataBytes[5];
					evt.tagData.msg_data6 = dataBytes[6];
					evt.tagData.msg_data7 = dataBytes[7];

					VException.Check(VCanD.ncdTransmit(_portHandle, (uint)(1 << _channelIndex), evt));
				}
			}

			IDevice IChannel.ParentDevice
			{
				get { return _parentDevice; }
			}

			IPortSettings IChannel.PortSettings
			{
				get { return _portSettings; }
			}

			bool IChannel.IsConnected
			{
				get { return _connected; }
			}

			/// <summary>
			/// Read from the driver's current channel config on each access, in the same format as
			/// the device's Channels list.
			/// </summary>
			string IChannel.Name {
				get
				{
					VChannelConfig config = VCanD.ncdGetChannelConfig(_channelIndex);
					return string.Format("{0}:{1}:{2}", (HardwareType)config.hwType,
						(int)config.hwIndex, (int)config.hwChannel);
				}
			}
			
			/// <summary>
			/// Searches the parent's Channels list for an entry whose name matches; returns null if
			/// none does.
			/// </summary>
			ChannelInfo IChannel.ChannelInfo
			{
				get {
					string name = ((IChannel)this).Name;
					foreach (ChannelInfo info in ((IChannel)this).ParentDevice.Channels)
						if (info.ChannelName == name) return info;
					return null;
				}
			}
			#endregion IChannel

			private IntPtr _portHandle;
			private int _channelIndex;
			private bool _connected;
			/// <summary>
			/// Starts as ErrorActive and is not reset by Connect. It decides whether chip-state
			/// requests are sent and whether error frames are tolerated.
			/// </summary>
			private BusStatus _lastBusState;
			private PortSettings _portSettings;
			private VectorCANDevice _parentDevice;
			private AutoResetEvent _waitHandle;

			#region Events Members
			private CANEventHandler _receivedFrame;
			private CANEventHandler _transmitNotify;
			private CANErrorEventHandler _receivedError;
			private CANBusStateEventHandler _chipStateChanged;
			#endregion Events Members

			#region Thread Field Members
			private System.Threading.Thread _receiveThread;
			private bool _receiveActive;
			#endregion Thread Field Members

			#region IDisposable Members
			/// <summary>
			/// Disconnects, drops the parent reference and suppresses the finalizer.
			/// </summary>
			void System.IDisposable.Dispose() { TerminateChannel(true); }
			#endregion IDisposable Members
		}

		#region IDisposable Members
		void IDisposable.Dispose() { TerminateDevice(true); }
		#endregion IDisposable Members

		/// <summary>
		/// Counts live device instances across the process; it is read and written only under the
		/// lock on the VectorCANDevice type.
		/// </summary>
		private static int s_driverOpenCount = 0;
	}

	/// <summary>
	/// Holds only static helpers that map a driver Result to text and turn failures into
	/// exceptions; the private constructor prevents instances.
	/// </summary>
	class VException
	{
		//
		// Private constructor
		//
		private VException() { }

		#region Public Methods
		/// <summary>
		/// Result codes without a case return their enum name.
		/// </summary>
		public static string GetMessageForResult(Result result)
		{
			switch(result)
			{
				case Result.Success:
					return "The driver call was successful.";
				case Result.OperationPending:
					return "Asynchronous operation not completed.";
				case Result.QueueIsEmpty:
					return "The receive queue of the channel is empty.";
				case Result.QueueIsFull:
					return "The transmit queue of a channel is full.";
				case Result.TransmitNotPossible:
					return "The hardware is busy and not able to transmit a message at the moment.";
				case Result.WrongParameter:
					return "At least one parameter passed to the driver was wrong or invalid.";
				case Result.InvalidChannelIndex:
					return "Attempted to access a channel with an invalid index.";
				case Result.InvalidAccess:
					return "Access is denied for the selected channel.";
				case Result.PortIsOffline:
					return "The channel is offline. The hardware may not be present, not connected to the bus or you have not connected to the channel.";
				case Result.ChannelIsOnline:
					return "The channel must be offline for this operation, but the channel is online.";
				case Result.NotImplemented:
					return "That function isn't implemented.";
				case Result.InvalidPort:
					return "Attempted to access a port by an invalid pointer or index.";
				case Result.CommandTimeout:
					return "A timeout condition occurred while waiting for the response from a command.";
				case Result.HardwareNotPresent:
					return "Could not find CAN dongle. Check CAN Dongle Connection, Exit Application and Start Spectrum.";
				case Result.NotifyAlreadyActive:
					return "A call with notify option is already active at the called channel. This second receive call is ignored.";
				case Result.CannotOpenDriver:
					return "The attempt to load or open the driver failed. That might be because the driver file cannot be found, the driver is already loaded, or parts of a previously unloaded driver are still in the system.";
				case Result.GenericError:
					return "An unspecified error occurred.";
				default:
					return result.ToString();
			}
		}

		/// <summary>
		/// Any Result other than Success throws a plain Exception carrying the mapped text. Callers
		/// also pass fixed codes such as ChannelIsOnline or PortIsOffline purely to throw that
		/// message.
		/// </summary>
		public static void Check(Result r)
		{
			if (r != Result.Success) throw new Exception(GetMessageForResult(r));
		}

		#endregion Public Methods
	}
}
