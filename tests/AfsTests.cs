using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using canlibCLSNET;
using SelleZo.AFS;
using SelleZo.AFS.FlashLoader;
using SelleZo.CAN;
using SelleZo.J1939.Data;
using Xunit;

namespace PIDMonitor.Tests
{
	/// <summary>
	/// SelleZo.AFS: image building from HEX files, image headers, and the A36 EEPROM reset on
	/// virtual CAN channel 0, where the test plays the A36 (address 0) through canlibCLSNET.
	/// </summary>
	public class AfsTests
	{
		static string Record(byte type, int offset, byte[] data)
		{
			byte sum = (byte)(data.Length + (offset >> 8) + (offset & 0xFF) + type);
			foreach (byte b in data) sum += b;
			return string.Format(":{0:X2}{1:X4}{2:X2}{3}{4:X2}", data.Length, offset & 0xFFFF, type,
				string.Concat(data.Select(b => b.ToString("X2"))), (byte)(0x100 - sum));
		}

		/// <summary>A HEX file of one data record at address (with its upper 16 bits first).</summary>
		static string HexFile(int address, byte[] data)
		{
			string file = Path.GetTempFileName();
			File.WriteAllLines(file, new[] {
				Record(4, 0, new byte[] { (byte)(address >> 24), (byte)(address >> 16) }),
				Record(0, address, data), ":00000001FF" });
			return file;
		}

		static readonly byte[] Code = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();
		static readonly byte[] Cal = Enumerable.Range(0x41, 16).Select(i => (byte)i).ToArray();

		// the shipped ECUList.csv: A36, code start, code end, calibration start, calibration end
		static readonly string ECUList = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ECUList.csv");
		static readonly int[] z = File.ReadAllLines(ECUList)
			.First(l => l.StartsWith("A36,")).Split(',').Skip(1).Select(s => Convert.ToInt32(s.Trim(), 16)).ToArray();

		static AFSImage Make(string ecmType)
		{
			// The builder adds the file name right after the base folder, which the test runner's
			// domain gives without its closing '/' (the program's has it): put a copy there too.
			if (!File.Exists(AppDomain.CurrentDomain.BaseDirectory + "ECUList.csv"))
				File.Copy(ECUList, AppDomain.CurrentDomain.BaseDirectory + "ECUList.csv");
			AFSImageInfo info = new AFSImageInfo();
			info.ECMType = ecmType;
			info.SoftwareName = "A36 soft";
			return new AFSImageBuilder().MakeAFSImage(info, HexFile(z[0] + 0x100, Code), HexFile(z[2] + 0x20, Cal));
		}

		[Fact]
		public void MakeAFSImage_FillsTheZonesOfTheECUList_AndTakesTheChecksumOfTheCalibration()
		{
			AFSImage image = Make("A36");

			Assert.Equal(2, image.Sections.Count);
			AFSSection code = image.Sections[0], cal = image.Sections[1];
			Assert.Equal(new[] { z[0], z[1] - z[0] }, new[] { code.Address, code.Length });
			Assert.Equal(new[] { z[2], z[3] - z[2] }, new[] { cal.Address, cal.Length });
			Assert.Equal(Code, code.Data.Skip(0x100).Take(16));
			Assert.Equal(Cal, cal.Data.Skip(0x20).Take(16));
			Assert.True(code.Data.Take(0x100).Concat(code.Data.Skip(0x110)).All(b => b == 0xFF));
			Assert.True(cal.Data.Take(0x20).Concat(cal.Data.Skip(0x30)).All(b => b == 0xFF));
			Assert.Equal(Cal.Skip(12), image.ImageInfo.CheckSum);
			Assert.Equal("A36 soft", image.ImageInfo.SoftwareName);
		}

		[Fact]
		public void MakeAFSImage_RefusesAnECMTypeMissingFromTheECUList()
		{
			Exception e = Assert.Throws<Exception>(() => Make("B99"));
			Assert.Contains("B99", e.Message);
		}

		static byte[] Hash(ushort salt, string password)
		{
			return MD5.Create().ComputeHash(new byte[] { (byte)salt, (byte)(salt >> 8) }.Concat(Encoding.ASCII.GetBytes(password)).ToArray());
		}

		[Fact]
		public void ReadFile_GivesTheHeaders_AndRefusesAFileThatIsNotAnImage()
		{
			// image header (0x30), software name at 0x30, comments at 0x40, security header at 0x50
			byte[] file = new byte[0x90];
			Action<int, byte[]> put = (o, b) => Array.Copy(b, 0, file, o, b.Length);
			put(0x00, Encoding.ASCII.GetBytes("AFSI"));
			put(0x04, BitConverter.GetBytes(3u));           // image and override passwords
			put(0x08, BitConverter.GetBytes(1u));           // calibration only allowed
			put(0x0C, BitConverter.GetBytes(0x1234u));
			put(0x10, BitConverter.GetBytes(0x30u));
			put(0x14, BitConverter.GetBytes((ushort)9));
			put(0x16, new byte[] { 57, 2, 3, 4 });          // 5.7 l, LPG, hardware 3, certification 4
			put(0x1A, BitConverter.GetBytes((ushort)5));
			put(0x1C, BitConverter.GetBytes(0x40u));
			put(0x20, new byte[] { 1, 2, 3, 4 });
			put(0x24, BitConverter.GetBytes(0x50u));
			put(0x28, BitConverter.GetBytes(0x40u));
			put(0x2C, BitConverter.GetBytes(0x90u));
			put(0x30, Encoding.ASCII.GetBytes("A36 v1.2\0"));
			put(0x40, Encoding.ASCII.GetBytes("cal 7"));
			put(0x58, BitConverter.GetBytes((ushort)0x1357));
			put(0x5A, Hash(0x1357, "image"));
			put(0x6A, BitConverter.GetBytes((ushort)0x2468));
			put(0x6C, Hash(0x2468, "override"));
			put(0x7C, new byte[] { 0xDE, 0xAD, 0xBE, 0xEF });

			AFSImageInfo info = new AFSImageInfo();
			info.ReadFile(file);
			Assert.Equal("A36 v1.2", info.SoftwareName);
			Assert.Equal("cal 7", info.CalComments);
			Assert.Equal(0x1234, info.SoftwareVersion);
			Assert.Equal(new byte[] { 1, 2, 3, 4 }, info.CalVersion);
			Assert.Equal(5.7, info.EngineSize);
			Assert.Equal(AFSFuelType.LPG, info.FuelType);
			Assert.Equal(new byte[] { 3, 4 }, new[] { info.HardwareVersion, info.CertType });
			Assert.True(info.AllowCalOnly && info.UseImagePassword && info.UseOverridePassword && !info.Encrypted);
			Assert.Equal(new byte[] { 0xDE, 0xAD, 0xBE, 0xEF }, info.CheckSum);
			Assert.True(info.CheckImagePassword("image") && info.CheckOverridePassword("override"));
			Assert.False(info.CheckImagePassword("override") || info.CheckOverridePassword("image"));

			file[3] = (byte)'K';
			Assert.Equal("Not an AFS image: Invalid ID.", Assert.Throws<Exception>(() => new AFSImageInfo().ReadFile(file)).Message);
		}

		static int Id(int pf, int ps, int sa)
		{
			return (6 << 26) | (pf << 16) | (ps << 8) | sa;
		}

		/// <summary>
		/// Plays the A36 for one erase: answers the DM14 request with DM15 proceed, then with
		/// the given status (4 completed, 5 failed). Returns the requests it saw. (The completed
		/// erase is tested through the program, DiagnosticsTests.)
		/// </summary>
		static Task<byte[][]> A36(int h, byte status)
		{
			Canlib.canBusOn(h);
			return Task.Run(() =>
			{
				byte[] request = Wait(h, Id(0xD9, 0x00, 0xF9));
				Canlib.canWrite(h, Id(0xD8, 0xF9, 0x00), new byte[] { 0, 0x01, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }, 8, Canlib.canMSG_EXT);
				Canlib.canWrite(h, Id(0xD8, 0xF9, 0x00), new byte[] { 0, (byte)(status << 1 | 1), 0x02, 0x00, 0x00, 0xFF, 0xFF, 0xFF }, 8, Canlib.canMSG_EXT);
				return new[] { request, status == 4 ? Wait(h, Id(0xD9, 0x00, 0xF9)) : null };
			});
		}

		static byte[] Wait(int h, int id)
		{
			byte[] buf = new byte[8];
			Stopwatch sw = Stopwatch.StartNew();
			while (sw.ElapsedMilliseconds < 3000)
			{
				int rid, dlc, flag;
				long time;
				if (Canlib.canRead(h, out rid, buf, out dlc, out flag, out time) != Canlib.canStatus.canOK)
					Thread.Sleep(1);
				else if (rid == id)
					return buf.Take(dlc).ToArray();
			}
			return null;
		}

		/// <summary>ResetEE on virtual channel 1 with the A36 answering; what it threw, if anything.</summary>
		static Exception ResetEE(byte status, out byte[][] seen)
		{
			Canlib.canInitializeLibrary();
			int h = Canlib.canOpenChannel(1, 0);
			CANChannelManager channel = new CANChannelManager();
			channel.Device = "Kvaser";
			channel.Channel = "1";
			using (DataConnection conn = new DataConnection())
			using (AFSCalibRWTool tool = new AFSCalibRWTool())
			{
				conn.Channel = channel;
				conn.Address = 0xF9;
				conn.Connect();
				Task<byte[][]> a36 = A36(h, status);
				Exception e = Xunit.Record.Exception(() => tool.ResetEE(conn));
				seen = a36.Result;
				conn.Disconnect();
				Canlib.canBusOff(h);
				Canlib.canClose(h);
				return e;
			}
		}

		[Fact]
		public void ResetEE_Throws_WhenTheA36ReportsTheEraseFailed()
		{
			byte[][] seen;
			Assert.Contains("refused", ResetEE(5, out seen).Message);
			Assert.NotNull(seen[0]);
		}
	}
}
