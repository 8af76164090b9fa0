namespace SelleZo.CAN
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>Represents a CAN channel (Active communication with CAN device).</summary>
	[ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [GuidAttribute("21da3ccc-f47d-4e5a-ba6d-aec5e1a0b03f")]
	public interface IChannel: IDisposable
	{
		/// <summary> An event handler for receive events. </summary>
        /// <remarks>CANEventHandler(object src, CANEventArgs e)</remarks>
		event CANEventHandler ReceivedFrame;

		/// <summary> An event handler for abortion after a message. It is signalled when all the bytes of a message are sent. </summary>
        /// <remarks>CANEventHandler(object src, CANEventArgs e)</remarks>
		event CANEventHandler TransmitNotify;

		/// <summary> An event handler for Receive Errors.</summary>
        /// <remarks>CANErrorEventHandler(object src, CANErrorEventArgs e)</remarks>
		event CANErrorEventHandler ReceivedError;

		/// <summary> An event handler for state change.</summary>
        /// <remarks>CANBusStateEventHandler(object src, CANBusStateEventArgs e)</remarks>
		event CANBusStateEventHandler ChipStateChanged;

		/// <summary>Connects to the CAN bus.</summary>
		void Connect();

		/// <summary>Disconnects from the CAN bus.</summary>
		void Disconnect();

		/// <summary>Sends a CAN frame to the device.</summary>
		/// <param name="msg">The CAN frame.</param>
		void Send(IMessage msg);


		/// <summary> Gets the device which owns this channel. </summary>
		/// <returns> The CAN Device. (i.e) Kvaser or IFAK or any other CAN Device.</returns>
		IDevice ParentDevice { get; }

		/// <summary> Gets the port settings which are used in the communication. </summary>
		/// <returns> PortSettings : BaudRate, TSEG1, TSEG2, SJW.</returns>
		IPortSettings PortSettings { get; }

		/// <summary>Gets a flag indicating whether the connection is open.</summary>
		bool IsConnected { get; }

		/// <summary>Gets the Channel Name which is assigned by driver.</summary>
		string Name { get; }
        
		/// <summary>Gets the Channel information which is assigned by driver.</summary>
		ChannelInfo ChannelInfo { get; }
	}
}
