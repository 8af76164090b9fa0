/*
 * Exception type for CAN errors; the parameterless constructor supplies the message "CAN Error".
 */
using System;

namespace SelleZo.CAN
{
	[Serializable]
	public class CANException : Exception
	{
		#region Constructors

		public CANException() : base("CAN Error") { }
		public CANException(string message) : base(message) { }
		public CANException(string message, Exception inner) : base(message, inner) { }

		#endregion
	}
}
