namespace SelleZo.CAN
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>Represents a device on which one or more channels may be opened.</summary>
	[ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [GuidAttribute("d9eacbfc-6139-4473-83ed-2f32ce394673")]
	public interface IDevice: IDisposable
	{
		/// <summary> Returns info from the driver about the device. </summary>
		/// <returns> Info from the driver about the device.</returns>
		IDeviceInfo DeviceInfo { get; }

		/// <summary>Gets an array of channel information from this device.</summary>
		/// <returns> An array with the channel information of this device. </returns>
		ChannelInfoCollection Channels { get; }

		/// <summary> Returns a sample Channel object that represents the device. </summary>
		/// <returns> A sample Channel object that represents the device. </returns>
		IChannel OpenChannel(string channelName);
	}
}
