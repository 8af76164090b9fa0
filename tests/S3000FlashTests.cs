/*
 * A background thread plays an S3000 controller on Kvaser virtual channel 0 and reacts to every
 * frame whose source is the tool at 0xFA. It answers DM19 requests with BAM, reassembles RTS/CTS
 * transfers, grants the boot load over DM14/15/16 and answers boot commands on PF 0xD6. The fields
 * Log, Flash, Keys and DM13 record what the loader sent, so the tests can assert on them after
 * Dispose. Flash connects a Connection as 0xFA on the same channel and returns whatever exception
 * FlashImage throws, or null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using canlibCLSNET;
using SelleZo.CAN;
using SelleZo.J1939;
using SelleZo.MEFI.FlashLoader;
using SelleZo.S3000;
using SelleZo.S3000.FlashLoader;
using Xunit;

namespace PIDMonitor.Tests
{
	/// <summary>
	/// S3KFlashLoader on virtual CAN channel 0 (tool at 0xFA); the test plays the S3000 (address 0)
	/// through canlibCLSNET: boot commands on PGN 0xD600, DM19 by BAM, memory access by DM14/15/16.
	/// </summary>
	public class S3000FlashTests
	{
		/// <summary>
		/// Builds a 29-bit identifier with priority in bits 26-28, PF in 16-23, PS in 8-15 and the
		/// source in 0-7; for example, Id(6, 0xD6, 0xFA, 0) gives 0x18D6FA00.
		/// </summary>
		static int Id(int prio, int pf, int ps, int sa)
		{
			return (prio << 26) | (pf << 16) | (ps << 8) | sa;
		}

		/// <summary>DM19 of the controller: software id at 8, 5.7 l, LPG, hardware 3, cert. 2, serial 9.</summary>
		static byte[] Dm19()
		{
			// Twenty bytes plus one pad byte fill exactly three BAM packets of seven bytes each.
			byte[] dm19 = new byte[20];
			dm19[12] = 57; dm19[13] = 2; dm19[14] = 3; dm19[15] = 2; dm19[16] = 9;
			return dm19;
		}

		internal sealed class S3000 : IDisposable
		{
			readonly int h;
			readonly Thread thread;
			volatile bool stop;
			public byte[] DM19 = Dm19();     // null: DM19 is not answered
			public bool CodeChecksumOK = true;
			public readonly List<string> Log = new List<string>();
			public readonly Dictionary<uint, byte> Flash = new Dictionary<uint, byte>();
			public readonly List<int> Keys = new List<int>();
			public readonly List<byte[]> DM13 = new List<byte[]>();
			/// <summary>
			/// stage is 0 until the boot's bytes have all arrived by DM16, 1 after that, and 2
			/// after boot command 3; bootLength and bootReceived count those bytes.
			/// </summary>
			int stage, bootLength, bootReceived;
			uint record;
			/// <summary>
			/// tp is the reassembly buffer of the current RTS/CTS transfer, and tpCM is a copy of
			/// its RTS frame.
			/// </summary>
			byte[] tp, tpCM = new byte[8];

			public S3000()
			{
				Canlib.canInitializeLibrary();
				h = Canlib.canOpenChannel(0, 0);
				Canlib.canBusOn(h);
				thread = new Thread(Run);
				thread.Start();
			}

			void Send(int pf, params byte[] data)
			{
				// Pads every frame to eight bytes with 0xFF.
				byte[] frame = Enumerable.Repeat((byte)0xFF, 8).ToArray();
				Array.Copy(data, frame, data.Length);
				// Sent with priority 6 to the tool at 0xFA, from source 0.
				Canlib.canWrite(h, Id(6, pf, 0xFA, 0x00), frame, 8, Canlib.canMSG_EXT);
			}

			void Status(BootStatus status)
			{
				Send(0xD6, 16, (byte)status, 0, 0, 0, 0);
			}

			/// <summary>
			/// An answer that a status follows. BootCommander takes a status that comes before it
			/// has woken up on the answer for a failure (both signal one AutoResetEvent): give it time.
			/// </summary>
			void Answer(params byte[] data)
			{
				Send(0xD6, data);
				Thread.Sleep(20);
			}

			void DM15(int status, int length, int seed)
			{
				// The length's low byte goes in byte 0 and its bits 8-10 in the top three bits of
				// byte 1, together with status<<1 and bit 0 set; the seed goes little-endian into
				// bytes 6-7. For example, length 500 with status 0 gives 0xF4 and 0x21.
				Send(0xD8, (byte)length, (byte)(((length >> 3) & 0xE0) | (status << 1) | 1), 0xFF, 0xFF, 0xFF, 0xFF, (byte)seed, (byte)(seed >> 8));
			}

			void Run()
			{
				byte[] d = new byte[8];
				while (true)
				{
					int id, dlc, flag;
					long time;
					// A failed read means the queue is empty; stop is checked only then, so frames
					// already queued are handled first.
					if (Canlib.canRead(h, out id, d, out dlc, out flag, out time) != Canlib.canStatus.canOK)
					{
						if (stop)
							break;
						Thread.Sleep(1);
						continue;
					}
					// Only frames from source 0xFA are handled, and their PF and PS are passed on.
					if ((id & 0xFF) == 0xFA)
						Handle((id >> 16) & 0xFF, (id >> 8) & 0xFF, d, dlc);
				}
			}

			void Handle(int pf, int ps, byte[] d, int dlc)
			{
				if (pf == 0xDF)
					DM13.Add(d.Take(dlc).ToArray());
				else if (pf == 0xEA && ps == 0 && (d[0] | d[1] << 8) == 0xD300 && DM19 != null)
				{
					// Answers a request for PGN 0xD300 with a BAM announcement: control 32, 20
					// bytes, 3 packets and the PGN in the last three bytes.
					Canlib.canWrite(h, Id(7, 0xEC, 0xFF, 0), new byte[] { 32, 20, 0, 3, 0xFF, 0x00, 0xD3, 0x00 }, 8, Canlib.canMSG_EXT);
					// Packets 1 to 3 each carry the next seven bytes of DM19 plus the pad byte,
					// behind their sequence number.
					for (int i = 0; i < 3; i++)
						Canlib.canWrite(h, Id(7, 0xEB, 0xFF, 0), new[] { (byte)(i + 1) }.Concat(DM19.Concat(new byte[] { 0xFF }).Skip(7 * i).Take(7)).ToArray(), 8, Canlib.canMSG_EXT);
				}
				else if (pf == 0xEC && ps == 0 && d[0] == 16)
				{
					// RTS: clear to send all the packets, from 1
					tp = new byte[d[3] * 7];
					// Clears all the announced packets, starting at 1, and echoes the PGN bytes of
					// the RTS.
					Canlib.canWrite(h, Id(7, 0xEC, 0xFA, 0), new byte[] { 17, d[3], 1, 0xFF, 0xFF, d[5], d[6], d[7] }, 8, Canlib.canMSG_EXT);
					Array.Copy(d, tpCM, 8);
				}
				else if (pf == 0xEB && ps == 0)
				{
					// Each packet's seven bytes go to the slot given by its sequence number.
					Array.Copy(d, 1, tp, (d[0] - 1) * 7, 7);
					if (d[0] == tpCM[3])
					{
						// After the last packet it sends the end-of-message acknowledgement, then
						// handles the reassembled data as a frame with PF tpCM[6] and the
						// announced size's low byte as its length.
						Canlib.canWrite(h, Id(7, 0xEC, 0xFA, 0), new byte[] { 19, tpCM[1], tpCM[2], tpCM[3], 0xFF, tpCM[5], tpCM[6], tpCM[7] }, 8, Canlib.canMSG_EXT);
						Handle(tpCM[6], 0, tp, tpCM[1]);
					}
				}
				else if (pf == 0xD9 && ps == 0 && ((d[1] >> 1) & 7) == 6)
				{
					// boot load request: two seeds, then proceed for the whole stage
					Keys.Add(d[6] | d[7] << 8);
					// A DM14 with command 6 is a boot load request; its key from bytes 6-7 is
					// recorded and its length is decoded just as DM15 encodes it.
					bootLength = d[0] | ((d[1] & 0xE0) << 3);
					// After Add, a Count below 3 means the first two requests, which get seed
					// 0x1234; later requests get 0xFFFF.
					DM15(0, bootLength, Keys.Count < 3 ? 0x1234 : 0xFFFF);
				}
				else if (pf == 0xD7 && ps == 0)
				{
					// Byte 0 of each DM16 counts its data bytes; the reply asks for the rest until
					// all have arrived, then sends status 4 with length 0.
					bootReceived += d[0];
					if (bootReceived < bootLength)
						DM15(0, bootLength - bootReceived, 0xFFFF);
					else
					{
						stage = 1;
						DM15(4, 0, 0xFFFF);
					}
				}
				else if (pf == 0xD6 && ps == 0)
					Boot(d, dlc);
			}

			void Boot(byte[] d, int dlc)
			{
				switch (d[0])
				{
					case 16:
						// Command 16 is answered Invalid until the boot has been loaded.
						Status(stage > 0 ? BootStatus.OK : BootStatus.Invalid);
						break;
					case 17:
						if (stage > 0)
							Answer(new byte[] { 17 }.Concat(System.Text.Encoding.ASCII.GetBytes("stage" + stage)).ToArray());
						Status(stage > 0 ? BootStatus.OK : BootStatus.Invalid);
						break;
					case 3:
						stage = 2;
						Status(BootStatus.OK);
						break;
					case 5:
						if (d[1] == 1)
						{
							// The log keeps bytes 2 and 3 as they are; byte 3 sets how many OpOK
							// statuses come before the final OK.
							Log.Add(string.Format("erase {0} {1}", d[2], d[3]));
							for (int i = 0; i < d[3]; i++)
								Status(BootStatus.OpOK);
						}
						Status(BootStatus.OK);
						break;
					case 6:
						// Sets the base address of the next data blocks from bytes 2-5.
						record = BitConverter.ToUInt32(d, 2);
						Log.Add(string.Format("start {0:X}", record));
						Status(BootStatus.OK);
						break;
					case 7:
						for (int i = 2; i < dlc; i++)
							Flash[(uint)(record + d[1] * 6 + i - 2)] = d[i];
						break;
					case 9:
						// The flag is 1 whenever byte 1 is 1, so only the other checksum kind can
						// fail through CodeChecksumOK.
						Answer(9, 0x78, 0x56, 0x34, 0x12, (byte)(d[1] == 1 || CodeChecksumOK ? 1 : 0));
						Status(BootStatus.OK);
						break;
					case 4:
						Log.Add("reset");
						Status(BootStatus.OK);
						break;
					default:    // SetMTA, Write, PrgmExec, SetEtatUCE
						Status(BootStatus.OK);
						break;
				}
			}

			public byte[] Read(S3KSection section)
			{
				byte b;
				// Addresses never written read as 0xFF, so skipped runs of 0xFF compare equal to
				// the image.
				return Enumerable.Range(0, section.Length).Select(i => Flash.TryGetValue((uint)(section.Address + i), out b) ? b : (byte)0xFF).ToArray();
			}

			/// <summary>Stops after the frames on their way are handled.</summary>
			public void Dispose()
			{
				// Gives frames still in transit time to be handled before the reader thread sees
				// stop.
				Thread.Sleep(100);
				stop = true;
				thread.Join();
				Canlib.canBusOff(h);
				Canlib.canClose(h);
			}
		}

		/// <summary>
		/// An image of two sections (with runs of 0xFF inside) and one blank section, written and
		/// read back with SelleZo.S3000 like the wizard does.
		/// </summary>
		internal static S3KImage Image(double engineSize)
		{
			// Seed 5 makes every call produce the same bytes; positions where (i/6)%9 == 4 are
			// 0xFF, for example 24-29 and 78-83.
			Random rnd = new Random(5);
			Func<int, byte[]> data = n => Enumerable.Range(0, n).Select(i => (i / 6) % 9 == 4 ? (byte)0xFF : (byte)rnd.Next(255)).ToArray();
			S3KImage img = new S3KImage();
			img.ImageInfo.SoftwareName = "S3K-TEST";
			img.ImageInfo.CalComments = "";
			img.ImageInfo.EngineSize = engineSize;
			img.ImageInfo.FuelType = S3KFuelType.LPG;
			img.ImageInfo.HardwareFlag = 3;
			img.ImageInfo.CertType = 2;
			img.Sections.Add(new S3KSection(0x10000, 1100, data(1100)));
			img.Sections.Add(new S3KSection(0x40000, 200, Enumerable.Repeat((byte)0xFF, 200).ToArray()));
			img.Sections.Add(new S3KSection(0x70000, 300, data(300)));
			string file = Path.GetTempFileName();
			// Writing and reading back puts the image through the file format, as the wizard's
			// image goes.
			img.WriteFile(file, "");
			S3KImage read = new S3KImage();
			read.ReadFile(file, "");
			File.Delete(file);
			return read;
		}

		static Exception Flash(S3000 ecu, S3KImage image)
		{
			// Uses the same virtual channel the played controller opened.
			CANChannelManager channel = new CANChannelManager();
			channel.Device = "Kvaser";
			channel.Channel = "0";
			using (Connection conn = new Connection())
			{
				conn.Channel = channel;
				// 0xFA is the source address the controller's reader filters on.
				conn.Address = 0xFA;
				conn.Connect();
				Exception e = Record.Exception(() => new S3KFlashLoader().FlashImage(image, false, conn, false));
				conn.Disconnect();
				return e;
			}
		}

		[Fact]
		public void FlashImage_LoadsTheBoot_ErasesAndProgramsEachSection_ThenResets()
		{
			// Created outside the using statement so its records can be read after Dispose.
			S3000 ecu = new S3000();
			S3KImage image = Image(5.7);
			using (ecu)
				Assert.Null(Flash(ecu, image));

			// keys from DM19: 0 with the request, then 57+2+3+2 and that plus the serial 9
			Assert.Equal(new[] { 0, 64, 73 }, ecu.Keys);
			Assert.Equal(new[] { "erase 15 1", "erase 6 2", "erase 9 6" }, ecu.Log.Where(l => l.StartsWith("erase")));
			// records of 1 KB; the blank section is skipped whole
			Assert.Equal(new[] { "start 10000", "start 10400", "start 70000" }, ecu.Log.Where(l => l.StartsWith("start")));
			// The blank section also matches, because nothing was written to its addresses.
			foreach (S3KSection section in image.Sections)
				Assert.Equal(section.GetData(), ecu.Read(section));
			Assert.Equal("reset", ecu.Log.Last());
			Assert.Equal(new byte[] { 0x3F, 0xFF, 0xFF, 0xF0 }, ecu.DM13.First().Take(4));
			Assert.Equal(0x7F, ecu.DM13.Last()[0]);
		}

		[Fact]
		public void FlashImage_Fails_WithoutDM19_OnAnImageThatDoesNotMatchIt_AndOnAWrongChecksum()
		{
			using (S3000 ecu = new S3000())
			{
				ecu.DM19 = null;
				Assert.Equal(RES.ERR_DM19RETREIVAL, Flash(ecu, Image(5.7)).Message);
				ecu.DM19 = Dm19();
				// An image of 4.3 l does not match DM19's 5.7 l, so the load stops before any boot
				// request, and Keys stays empty.
				Assert.Equal(RES.ERR_OVERRIDEREQUIRED, Flash(ecu, Image(4.3)).Message);
				Assert.Empty(ecu.Keys);

				ecu.CodeChecksumOK = false;
				Assert.Equal(RES.ERR_CHECKSUM_CODE, Flash(ecu, Image(5.7)).Message);
				// The failed code checksum ends the run before any reset command.
				Assert.DoesNotContain("reset", ecu.Log);
			}
		}
	}
}
