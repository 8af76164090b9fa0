/*
 * Checks HexFile and HexLine against Intel HEX text built by Record. Data must land at full
 * addresses set through type-4 records, and a record with a bad checksum must be refused.
 */
using System;
using System.IO;
using System.Linq;
using SelleZo.Utils;
using Xunit;

namespace PIDMonitor.Tests
{
	public class HexFileTests
	{
		static string Record(byte type, int offset, byte[] data)
		{
			// The checksum is the two's complement of the byte sum of the count, both offset
			// bytes, the type and the data. For example, Record(4, 0, {0x00, 0x01}) sums to 7 and
			// gives ":020000040001F9".
			byte sum = (byte)(data.Length + (offset >> 8) + (offset & 0xFF) + type);
			foreach (byte b in data) sum += b;
			return string.Format(":{0:X2}{1:X4}{2:X2}{3}{4:X2}", data.Length, offset, type,
				string.Concat(data.Select(b => b.ToString("X2"))), (byte)(0x100 - sum));
		}

		[Fact]
		public void ReadsDataInEachSegmentAtItsAddress_AlsoFrom0x80000000()
		{
			byte[] low = Enumerable.Range(0, 32).Select(i => (byte)i).ToArray();
			byte[] high = Enumerable.Range(0, 16).Select(i => (byte)(0xA0 + i)).ToArray();
			string file = Path.GetTempFileName();
			File.WriteAllLines(file, new[] {
				Record(0, 0x1000, low.Take(16).ToArray()),
				Record(0, 0x1010, low.Skip(16).ToArray()),
				Record(4, 0, new byte[] { 0x00, 0x01 }),
				Record(0, 0x0200, high),
				Record(4, 0, new byte[] { 0x80, 0x00 }),
				Record(0, 0x0010, high),
				":00000001FF" });

			var hex = new HexFile();
			hex.ReadFile(file);

			// The records at 0x1000 and 0x1010 are contiguous, so they join into one 32-byte
			// section.
			Assert.Equal(3, hex.Sections.Count);
			HexSection first = hex.Sections.Single(x => x.BaseAddress == 0x1000);
			Assert.Equal(low, first.Data.Take(first.Length).ToArray());
			// The type-4 value 0x0001 supplies the upper 16 bits, so offset 0x0200 lands at
			// 0x10200.
			HexSection second = hex.Sections.Single(x => x.BaseAddress == 0x10200);
			Assert.Equal(high, second.Data.Take(second.Length).ToArray());
			// 0x80000010 is beyond int's range, so it is cast unchecked to a negative value.
			HexSection third = hex.Sections.Single(x => x.BaseAddress == unchecked((int)0x80000010));
			Assert.Equal(high, third.Data.Take(third.Length).ToArray());
		}

		[Fact]
		public void RefusesARecordWithAWrongChecksum()
		{
			var line = new HexLine();
			string good = Record(0, 0x0010, new byte[] { 1, 2, 3 });
			line.ParseLine(good);
			// The good record's checksum is E7 (sum 0x19), so "00" is wrong.
			string bad = good.Substring(0, good.Length - 2) + "00";
			var e = Assert.Throws<Exception>(() => line.ParseLine(bad));
			Assert.Equal("Incorrect checksum.", e.Message);
		}
	}
}
