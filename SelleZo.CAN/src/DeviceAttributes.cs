namespace SelleZo.CAN
{
	using System;

	/// <summary> Names the guid of a CAN device class (required for a device to be listed). </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public sealed class DeviceGuidAttribute : Attribute
	{
		private string _guid;

		public DeviceGuidAttribute(string guid)
		{
			_guid = guid;
		}

		/// <summary> Gets the guid as text. </summary>
		public string Guid
		{
			get { return _guid; }
		}

		public override string ToString()
		{
			return _guid;
		}
	}

	/// <summary> Names a CAN device class. </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public sealed class DeviceNameAttribute : Attribute
	{
		private string _name;

		public DeviceNameAttribute(string name)
		{
			_name = name;
		}

		/// <summary> Gets the device name. </summary>
		public string Name
		{
			get { return _name; }
		}

		public override string ToString()
		{
			return _name;
		}
	}

	/// <summary> Gives the friendly description of a CAN device class. </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public sealed class DeviceFriendlyNameAttribute : Attribute
	{
		private string _description;

		public DeviceFriendlyNameAttribute(string description)
		{
			_description = description;
		}

		/// <summary> Gets the device description. </summary>
		public string Description
		{
			get { return _description; }
		}

		public override string ToString()
		{
			return _description;
		}
	}
}
