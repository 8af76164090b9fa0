using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SelleZo.CAN;
using SelleZo.CAN.Kvaser;
using SelleZo.J1939;
using SelleZo.MEFI.FlashLoader;
using Xunit;

namespace PIDMonitor.Tests
{
	/// <summary>
	/// MEFI flashing over the virtual CAN bus (channel 1); the test plays the MEFI controller,
	/// which takes CCP requests on 11-bit id 0x7F0 and acknowledges on 0x7F4.
	/// </summary>
	public class MefiFlashTests : IDisposable
	{
		private readonly List<IChannel> _channels = new List<IChannel>();
		private readonly List<byte[]> _requests = new List<byte[]>();
		private readonly string _file = Path.GetTempFileName();

		public void Dispose()
		{
			foreach (IChannel channel in _channels)
				channel.Dispose();
			File.Delete(_file);
		}

		private IChannel OpenChannel()
		{
			IChannel channel = ((IDevice)new KvaserCanDevice()).OpenChannel("1");
			_channels.Add(channel);
			return channel;
		}

		private Connection Connect()
		{
			Connection conn = new Connection();
			conn.Channel = OpenChannel();
			conn.Address = 0xFA;
			conn.Connect();
			return conn;
		}

		/// <summary>
		/// The controller: records each request and acknowledges it with its counter (byte 1).
		/// </summary>
		private void StartController()
		{
			IChannel ecu = OpenChannel();
			ecu.ReceivedFrame += delegate(object src, CANEventArgs e)
			{
				IMessage msg = e.EventMessage;
				if (msg.Id != 0x7F0 || (msg.Flags & MessageFlags.Extended) != 0)
					return;
				lock (_requests)
					_requests.Add((byte[])msg.Data.Clone());
				ecu.Send(new Message(MessageFlags.None, 0x7F4, new byte[] { 0xFF, 0x00, msg.Data[1], 0, 0, 0, 0, 0 }));
			};
			ecu.Connect();
		}

		/// <summary>
		/// One S-record line: type, count, the address and data bytes, checksum.
		/// </summary>
		private static string Record(char type, byte[] bytes, int checksumError = 0)
		{
			int sum = bytes.Length + 1 + bytes.Sum(b => (int)b);
			return "S" + type + (bytes.Length + 1).ToString("X2")
				+ string.Concat(bytes.Select(b => b.ToString("X2")))
				+ ((byte)(~sum + checksumError)).ToString("X2");
		}

		private static readonly byte[] Image = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13 };

		/// <summary>
		/// 13 bytes at 0x00012340 in two S3 records, so the last 6-byte block holds one byte.
		/// </summary>
		private void WriteImage(int checksumError = 0)
		{
			File.WriteAllLines(_file, new[] {
				Record('0', new byte[] { 0, 0, 0x4D, 0x45 }),
				Record('3', new byte[] { 0, 1, 0x23, 0x40 }.Concat(Image.Take(8)).ToArray()),
				Record('3', new byte[] { 0, 1, 0x23, 0x48 }.Concat(Image.Skip(8)).ToArray(), checksumError),
				Record('7', new byte[] { 0, 1, 0x23, 0x40 }) });
		}

		[Fact]
		public void FlashImage_SendsConnectUnlockSetMtaAndTheImageInDownloadBlocks()
		{
			WriteImage();
			MeFIImage image = new MeFIImage();
			image.ReadFile(_file, "12aB34cD");
			StartController();
			Connection conn = Connect();

			List<int> progress = new List<int>();
			using (MeFIFlashLoader loader = new MeFIFlashLoader())
			{
				loader.PrimaryActionProgressChanged += delegate { progress.Add(loader.PrimaryActionProgress); };
				loader.FlashImage(image, conn, "12aB34cD");
			}

			byte[][] requests;
			lock (_requests)
				requests = _requests.ToArray();
			Assert.Equal(new byte[] { 0x01, 0x12, 0x13, 0x01, 0x02 }, requests.Take(5).Select(r => r[0]).ToArray());
			Assert.Equal(new byte[] { 0x12, 0xAB, 0x34, 0xCD }, requests[2].Skip(2).Take(4).ToArray());
			Assert.Equal(new byte[] { 0x00, 0x01, 0x23, 0x40 }, requests[4].Skip(4).ToArray());
			byte[][] blocks = requests.Skip(5).ToArray();
			Assert.All(blocks, b => Assert.Equal(0x23, b[0]));
			Assert.Equal(3, blocks.Length);
			Assert.Equal(Image, blocks.SelectMany(b => b.Skip(2)).Take(Image.Length).ToArray());
			// The wizard shows this value in a progress bar, which takes 0 to 100 only.
			Assert.All(progress, p => Assert.InRange(p, 0, 100));
			Assert.Equal(100, progress.Last());
		}

		[Fact]
		public void FlashImage_UnansweredConnect_FailsWithTheConnectError()
		{
			WriteImage();
			MeFIImage image = new MeFIImage();
			image.ReadFile(_file, "12345678");
			Connection conn = Connect();

			using (MeFIFlashLoader loader = new MeFIFlashLoader())
			{
				Exception ex = Assert.ThrowsAny<Exception>(() => loader.FlashImage(image, conn, "12345678"));
				Assert.Equal(RES.ERR_CONNECT, ex.Message);
			}
		}

		[Fact]
		public void ImageInfo_ReadFile_RefusesABadRecordChecksum()
		{
			WriteImage(1);
			Assert.ThrowsAny<Exception>(() => new MeFIImageInfo().ReadFile(_file));
		}
	}
}
