namespace SelleZo.CAN
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>Values that represent CAN device driver message flags.</summary>
	[Serializable]
	[FlagsAttribute()]
	[ComVisible(true)]
	[GuidAttribute("7dc70a49-1cfd-3688-80f4-3df5c142b715")]
	public enum MessageFlags
	{
		/// <summary>Message parameter is unset.</summary>
		None     = 0,
		/// <summary>Transmit as 29-bit CAN reference.</summary>
		Extended = 1,
		/// <summary>Transmit as remote frame (enables remote user to trigger transmit collaboratively).</summary>
		Remote   = 2,
		/// <summary>Transmit after wakeup signal.</summary>
		Wakeup   = 4,
	}
	
	/// <summary>Values that represent CAN bus states.</summary>
	[Serializable]
	[ComVisible(true)]
	[GuidAttribute("90ebf7c3-498b-4a8a-970c-a7d1686fae3e")]
	public enum CANBusState
	{
		/// <summary>State of correctly transmit and receive</summary>
		ErrorActive		= 0,
		/// <summary>Warning level of error counter in range 95 to 127</summary>
		ErrorWarning	= 1,
		/// <summary>state, if error counter crossed the limit of 127</summary>
		ErrorPassive	= 2,	
		/// <summary>Bus off state, if it's no longer able to transmit</summary>
		BusOff			= 3,
	}
}
