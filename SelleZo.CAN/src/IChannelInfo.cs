namespace SelleZo.CAN
{
	using System.Runtime.InteropServices;

	/// <summary>Represents low-level channel information on a CAN device.</summary>
	[ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [GuidAttribute("bfb93b31-d5ce-4d2c-b11d-d63d2133b83a")]
	public interface IChannelInfo
	{
		/// <summary>Gets the name of this channel.</summary>
		string ChannelName { get; }

		/// <summary>Gets the display name of this channel.</summary>
		string DisplayName { get; }

		/// <summary>Gets the device that owns this channel.</summary>
		IDevice OwnerDevice { get; }

		/// <summary>Opens a channel on this device.</summary>
		IChannel OpenChannel();
	}
}
