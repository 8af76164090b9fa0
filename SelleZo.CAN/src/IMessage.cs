namespace SelleZo.CAN
{
	using System.Runtime.InteropServices;

	/// <summary> Wrapper class which holds a CAN message. </summary>
	/// <remarks> Messages are created only by receivers (never by transmitters). </remarks>
	/// <returns> IMessage: CAN Message which holds a message ID, flags, and data. </returns>
	[ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [GuidAttribute("5786cee6-ea59-418b-ab41-e2efb82ba7e8")]
    public interface IMessage
	{
		/// <summary> Gets or sets the Id. </summary>
		/// <value> The Id. </value>
		int Id { get; set; }

		/// <summary> Gets or sets the Flags. </summary>
		/// <value> The Flags. </value>
		MessageFlags Flags { get; set; }

		/// <summary> Gets or sets the data. </summary>
		/// <remarks> Data can be between 0 and 8 bytes. </remarks>
		/// <value> The data. </value>
		byte[] Data { get; set; }
	}
}
