namespace SelleZo.CAN
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Delegate for handling CANChipState events
	/// </summary>
	[ComVisible(true)]
    [GuidAttribute("b3d08363-7add-4fb3-b0c2-74e1a1a11e23")]
	public delegate void CANBusStateEventHandler(object src, CANBusStateEventArgs e);
}
