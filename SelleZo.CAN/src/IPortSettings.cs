namespace SelleZo.CAN
{
	using System.ComponentModel;
	using System.Runtime.InteropServices;
	/// <summary>Represents low-level serial port settings (baud rate, flow control, parity, etc.).</summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[InterfaceType(ComInterfaceType.InterfaceIsDual)]
	[GuidAttribute("46de4554-554c-4286-8c3c-53b28a843aac")]
	[ComVisible(true)]
	public interface IPortSettings
	{
		/// <summary>Gets or sets the symbol rate of the CAN bus.</summary>
		/// <remarks>
		/// This property accepts values as low as 1000bps and as high as 1000000bps.
		/// <para>Typically used values are 50, 62, 83, 100, 125, 250, 500 or 1000.</para>
		/// <para>
		/// Setting this property to a value that is not supported by an attached device
		/// may result in an exception being thrown when one attempts to open the port.
		/// </para>
		/// </remarks>
		int BitRate {get;set;}
		
		/// <summary>Gets or sets the time segment 1 parameter (time before sample point).</summary>
		/// <remarks>This property accepts values as low as 1 and upto 16.</remarks>
		byte TSEG1 {get;set;}
		
		/// <summary>Gets or sets the time segment 2 parameter (time after sample point).</summary>
		/// <remarks>This property accepts values as low as 1 and upto 8.</remarks>
		[DefaultValue((byte)3)]
		byte TSEG2 {get;set;}
		
		/// <summary>Gets or sets the synchronization jump width.</summary>
		/// <remarks>
		/// This property accepts values as low as 1 upto 4.
		/// <para>Sample point placement and reset jump width are controlled using this property.</para>
		/// </remarks>
		byte SJW {get;set;}
		
		/// <summary>Gets or sets the sample size.</summary>
		/// <remarks>
		/// This property accepts as value either 1 or 3.
		/// <para>If the value is 3, then 3 samples are used else 1 sample used.</para>
		/// </remarks>
		byte Samples {get;set;}

		/// <summary>
		/// Copies all port setting properties from the specified parameter object into this one.
		/// </summary>
		void CopyFrom(IPortSettings portSettings);
		
		/// <summary>Called when one or more settings have actually changed.</summary>
        /// <remarks>This is an event that occurs.</remarks>
		event System.EventHandler SettingsChanged;
		/// <summary>Raised when any of the setting values are about to change.</summary>
        /// <remarks>This is an event that occurs.</remarks>
		event System.EventHandler SettingsChanging;
	}
}
