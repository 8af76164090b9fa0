namespace SelleZo.CAN
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Delegate for handling CanMessage events
	/// </summary>
	[ComVisible(true)]
	[GuidAttribute("6ab91861-3593-43f3-a961-040bf1288ddf")]
	public delegate void CANEventHandler(object src, CANEventArgs e);
}
