namespace SelleZo.CAN.Ifak
{
	/// <summary>Values that represent device driver types.</summary>

	internal enum DeviceType: byte { NoDevice = 0, USB, PCI, PCMCIA }

    /// <summary> Values that represent Find Device </summary>
    internal enum FindDevice: byte { Unconfigured = 0x20, Configured = 0x40,AllDevices = Unconfigured | Configured, Next = 0x80 }

	/// <summary>Values that represent assorted baud rates.</summary>
	internal enum BaudRate: byte
	{
		/// <summary>Device should be in off-line state.</summary>
		Offline = 0,
		/// <summary>Set baud rate to 10Kbit.</summary>
		Baud_10K,
		/// <summary>Set baud rate to 20Kbit.</summary>
		Baud_20K,
		/// <summary>Set baud rate to 50Kbit.</summary>
		Baud_50K,
		/// <summary>Set baud rate to 100Kbit.</summary>
		Baud_100K,
		/// <summary>Set baud rate to 125Kbit.</summary>
		Baud_125K,
		/// <summary>Set baud rate to 250Kbit.</summary>
		Baud_250K,
		/// <summary>Set baud rate to 500Kbit.</summary>
		Baud_500K,
		/// <summary>Set baud rate to 800Kbit.</summary>
		Baud_800K,
		/// <summary>Set baud rate to 1Mbit.</summary>
		Baud_1M,
	}
}
