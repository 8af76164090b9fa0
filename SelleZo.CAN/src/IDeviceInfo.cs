namespace SelleZo.CAN
{
	using System;
	using System.Runtime.InteropServices;
    
	/// <summary> The DeviceInfo interface that wraps devices in general. </summary>
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    [GuidAttribute("9ff9796f-9478-4f01-b7ef-1f6fc0d1cb48")]
	public interface IDeviceInfo
	{
		/// <summary> Gets the Name. </summary>
		/// <remarks> Same for every instance of a type. </remarks>
		/// <value> The Name. </value>
		string Name { get; }

		/// <summary> Gets the FriendlyName. </summary>
		/// <remarks> Same for every instance of a type. </remarks>
		/// <value> The FriendlyName. </value>
		string FriendlyName { get; }

		/// <summary> Gets the Guid. </summary>
		/// <remarks> Same for every instance of a type. </remarks>
		/// <value> The Guid. </value>
		Guid Guid { get; }

		/// <summary> Returns a sample Device object that represents the device. </summary>
		/// <returns> A sample IDevice object that represents the device. </returns>
		IDevice CreateDevice();
	}
}
