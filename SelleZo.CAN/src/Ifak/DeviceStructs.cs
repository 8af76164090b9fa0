namespace SelleZo.CAN.Ifak
{
	using System.Runtime.InteropServices;

	/// <summary>Driver-native CAN message with extended identifier support.</summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CAN_MessageEx_type
	{
		/// <summary>Message identifier.</summary>
		public uint MessageID;
		/// <summary>True for a 29-bit identifier.</summary>
		[MarshalAs(UnmanagedType.I1)]
		public bool bExtended;
		/// <summary>True for a remote request frame.</summary>
		[MarshalAs(UnmanagedType.I1)]
		public bool RemoteReq;
		/// <summary>Number of valid data bytes.</summary>
		public byte DataLen;
		/// <summary>Message data bytes.</summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8, ArraySubType = UnmanagedType.U1)]
		public byte[] Data;
	}

	/// <summary>Driver-native CAN message with standard identifier.</summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct CAN_Message_type
	{
		/// <summary>Message identifier.</summary>
		public ushort MessageID;
		/// <summary>True for a remote request frame.</summary>
		[MarshalAs(UnmanagedType.I1)]
		public bool RemoteReq;
		/// <summary>Number of valid data bytes.</summary>
		public byte DataLen;
		/// <summary>Message data bytes.</summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 8, ArraySubType = UnmanagedType.U1)]
		public byte[] Data;
	}

	/// <summary>Driver-native device information.</summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	internal struct DeviceInfo_type
	{
		/// <summary>Device type.</summary>
		public byte DeviceType;
		/// <summary>Device identifier.</summary>
		public uint DeviceID;
		/// <summary>True if the device is attached.</summary>
		[MarshalAs(UnmanagedType.I1)]
		public bool bAttached;
		/// <summary>True if the device is in use.</summary>
		[MarshalAs(UnmanagedType.I1)]
		public bool bInUse;
	}
}
