namespace SelleZo.CAN
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Delegate for handling CANError events
	/// </summary>
	[ComVisible(true)]
	[GuidAttribute("d11d2bf2-4960-4743-b4d3-4ef7bacd3092")]
	public delegate void CANErrorEventHandler(object src, CANErrorEventArgs e);
}
