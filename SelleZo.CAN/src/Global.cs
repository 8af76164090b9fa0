/*
 * Holds process-wide settings as static int fields behind plain get/set properties, shared by
 * every caller with no locking or validation. The nested enums give the named values callers cast
 * to and from those ints. Each property keeps its initializer value until something assigns it.
 */
namespace SelleZo.CAN
{
	public static class Global
	{
		#region ECU types
		/// <summary>
		/// Starts as Unknown (-1); callers store an ECUtypes value cast to int.
		/// </summary>
		private static int ecuType = (int)ECUtypes.Unknown;
		public static int ECUType
		{
			set { ecuType = value; }
			get { return (ecuType); }
		}

		public enum ECUtypes : int
		{
			Unknown = -1,
			S3000 = 0,
			MEFI5 = 1,
			MEFI6 = 2,
			A36 = 3
		}
		#endregion

		#region ECU select modes
		private static int ecuSelectMode = (int)ECUselectModes.Unknown;
		public static int ECUSelectMode
		{
			set { ecuSelectMode = value; }
			get { return (ecuSelectMode); }
		}

		public enum ECUselectModes : int
		{
			Unknown = 0,
			Auto,
			Manual
		}
		#endregion

		#region Connection status
		/// <summary>
		/// Starts at -1, a value no ConnStates member uses, so it differs from Init (0) until first
		/// assigned.
		/// </summary>
		private static int connStatus = -1;
		public static int ConnStatus
		{
			set { connStatus = value; }
			get { return (connStatus); }
		}

		private static int connStatPrev = 0;
		public static int ConnStatPrev
		{
			set { connStatPrev = value; }
			get { return (connStatPrev); }
		}

		public enum ConnStates : int
		{
			Init = 0,
			WasConnected,
			WasNotConnected,
			DisabledDuringFlashing
		}
		#endregion

		#region CAN module
		private static int canModule = 1;
		public static int CanModule
		{
			set { canModule = value; }
			get { return (canModule); }
		}

		public enum CANmodules : int
		{
			Unknown = -1,
			ECAP = 0
		}
		#endregion

		#region Command bytes
		private static int outNumber = -1;
		public static int OutNumber
		{
			set { outNumber = value; }
			get { return (outNumber); }
		}

		private static int inNumber = -1;
		public static int InNumber
		{
			set { inNumber = value; }
			get { return (inNumber); }
		}
		#endregion

		#region E-cockpit signal sample period
		private static int samplePeriod = 50;
		public static int SamplePeriod
		{
			set { samplePeriod = value; }
			get { return (samplePeriod); }
		}
		#endregion

		#region S3000/MEFI CAN module polling period
		/// <summary>
		/// Starts at the same value as detectECUPeriodMax, but the setter does not clamp against
		/// that constant.
		/// </summary>
		private static int detectECUPeriod = 15000;
		public static int DetectECUPeriod
		{
			set { detectECUPeriod = value; }
			get { return (detectECUPeriod); }
		}
		#endregion

		// maximum S3000/MEFI CAN module polling period
		public const int detectECUPeriodMax = 15000;
	}
}
