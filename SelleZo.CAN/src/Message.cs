namespace SelleZo.CAN
{
	using System;

	/// <summary> A CAN message: id, flags and 0 to 8 data bytes. </summary>
	[Serializable]
	public class Message : IMessage
	{
		private int _id;
		private MessageFlags _flags;
		private byte[] _data;

		/// <summary> Creates a message. </summary>
		/// <param name="flags"> The message flags. </param>
		/// <param name="id"> The 11 or 29 bit identifier. </param>
		/// <param name="data"> The data bytes. </param>
		public Message(MessageFlags flags, int id, byte[] data)
		{
			_flags = flags;
			_id = id;
			_data = data;
		}

		/// <summary> Gets or sets the Id. </summary>
		public int Id
		{
			get { return _id; }
			set { _id = value; }
		}

		/// <summary> Gets or sets the Flags. </summary>
		public MessageFlags Flags
		{
			get { return _flags; }
			set { _flags = value; }
		}

		/// <summary> Gets or sets the data. </summary>
		public byte[] Data
		{
			get { return _data; }
			set { _data = value; }
		}
	}
}
