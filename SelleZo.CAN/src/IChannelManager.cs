namespace SelleZo.CAN
{
	using System.Runtime.InteropServices;
	using System.Windows.Forms;

	/// <summary>Interface for managing the device selected by the user.</summary>
	[ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [GuidAttribute("997d4328-5dcb-4798-82cc-19d9ae5e0cbc")]
	public interface IChannelManager : IChannel
	{
		/// <summary> Gets or sets the CAN device. </summary>
		string Device { get; set; }
		/// <summary> Gets or sets the CAN Channel. </summary>
		string Channel { get; set; }
        
		/// <summary>Gets a flag indicating whether this instance has a valid configuration.</summary>
		bool HasValidConfig { get; }
		
		/// <summary>Shows the CAN device chooser dialog.</summary>
		bool ConfigCANChooser();
		
		/// <summary> Shows the CAN device chooser dialog with the specified owner window. </summary>
		bool ConfigCANChooser(IWin32Window owner);
	}
}
