namespace SelleZo.CAN
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>Interface for CAN device information providers.</summary>
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	[GuidAttribute("fe35ed27-c4b7-4d92-8efb-efdfdeff528a")]
	[ComVisible(true)]
	public interface ICANDeviceInformationProvider
	{
		/// <summary>Gets an array of known devices.</summary>
		/// <remarks>This method may return null if devices are not enumerable using this mechanism.</remarks>
		IDeviceInfo[] GetKnwonDevices();

		/// <summary>Gets device information from the specified CAN device GUID.</summary>
		IDeviceInfo DeviceInfoFromGuid(Guid guid);

		/// <summary>Gets device information from the specified CAN device type.</summary>
		IDeviceInfo DeviceInfoFromType(string type);

		/// <summary>Gets device information from the specified CAN device name.</summary>
		IDeviceInfo DeviceInfoFromName(string name);
	}
}
