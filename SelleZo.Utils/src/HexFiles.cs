using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Globalization;

namespace SelleZo.Utils
{
	/// <summary>
	/// Represents a line in an Intel Hex file.
	/// </summary>
	public class HexLine
	{
		/// <summary>
		/// Represents the record type in an Intel Hex file.
		/// </summary>
		public enum RecordType : byte
		{
			/// <summary>
			/// Represents a block of data.
			/// </summary>
			Data = 0,
			/// <summary>
			/// Represents the end of file in a block of data.
			/// </summary>
			EOF = 1,
			/// <summary>
			/// Represents an extended segment address in the data block.
			/// </summary>
			ExtendedSegmentAddress = 2,
			/// <summary>
			/// Represents a segment address in the data block.
			/// </summary>
			SegmentAddress = 3,
			/// <summary>
			/// Represents an extended linear address in the data block.
			/// </summary>
			ExtendedLinerAddress = 4,
			/// <summary>
			/// Represents a linear address in the data block.
			/// </summary>
			LinearAddress = 5
		}

		private RecordType type;
		private byte length;
		private ushort offset;
		private byte[] data;

		/// <summary>
		/// Represents a line in an Intel Hex file.
		/// </summary>
		public HexLine()
		{
			type = RecordType.EOF;
			length = 0;
			offset = 0;
			data = null;
		}

		/// <summary>
		/// Gets or sets the type of the line.
		/// </summary>
		public RecordType Type
		{
			get { return type; }
			set { type = value; }
		}

		/// <summary>
		/// Gets or sets the number of bytes within the data.
		/// </summary>
		public byte Length
		{
			get { return length; }
			set { length = value; }
		}

		/// <summary>
		/// Gets or sets the offset the data is at relative to the containing data block.
		/// </summary>
		public int Offset
		{
			get { return offset; }
			// Values above 0xFFFF are truncated to the low 16 bits by the cast, matching the
			// two-byte offset field.
			set { offset = (ushort)value; }
		}

		/// <summary>
		/// Gets or sets the data within the line.
		/// </summary>
		public byte[] Data
		{
			get { return data; }
			set { data = value; }
		}

		/// <summary>
		/// Calculates the checksum of the line.
		/// </summary>
		private byte Checksum
		{
			get
			{
				byte checksum = 0;

				checksum += length;
				checksum += (byte)(offset & 0xFF);
				checksum += (byte)((offset >> 8) & 0xFF);
				checksum += (byte)type;
				for (int i = 0; i < length; ++i)
					checksum += data[i];

				// Two's complement of the byte sum, so adding every byte of the record including
				// this one gives zero mod 256. Example: sum 0x42 yields 0xBE.
				return (byte)(-checksum & 0xFF);
			}
		}

		/// <summary>
		/// Parses a line from an Intel Hex file.
		/// </summary>
		/// <param name="line">The line text.</param>
		public void ParseLine(string line)
		{
			if (line == null)
				throw new ArgumentNullException("line");

			if ((line.Length < 5) || (line[0] != ':'))
				throw new Exception("Invalid format.");

			// Read header
			length = (byte)HEXCharsToInt(line, 1, 1);
			// Offset is two bytes at chars 3..6, so a single "byte" count of 2 reads four hex
			// digits; the type byte then starts at char 7.
			offset = (ushort)HEXCharsToInt(line, 3, 2);
			type = (RecordType)HEXCharsToInt(line, 7, 1);

			// Read data
			data = new byte[length];
			for (int i = 0; i < length; ++i)
				data[i] = (byte)HEXCharsToInt(line, 9 + (i * 2), 1);

			// Read checksum
			if ((byte)HEXCharsToInt(line, 9 + (length * 2), 1) != Checksum)
				throw new Exception("Incorrect checksum.");
		}

		/// <summary>
		/// Converts an ASCII HEX string into integer.
		/// </summary>
		/// <param name="line">The line containing the hex digits.</param>
		/// <param name="pos">The position in the line for the start of the conversion.</param>
		/// <param name="bytes">The number of "bytes" (not chars) to convert. Max 4.</param>
		/// <returns>The integer value of the specified string digits.</returns>
		private uint HEXCharsToInt(string line, int pos, int bytes)
		{
			uint val = 0;
			// Two hex chars per byte; a count of 2 bytes reads four characters.
			uint count = (uint)(bytes << 1);

			// Checked before parsing so a short line fails with a length message rather than a
			// Substring exception.
			if (line.Length - pos < count)
				throw new Exception("Invaid hex format: Invalid line length.");

			if (bytes > 4)
				throw new NotSupportedException("Cannot read more than 4 bytes at a time.");

			for (int i = pos; count != 0; i += 2, count -= 2)
			{
				try
				{
					// Shifting first builds the value big-endian, most significant pair first;
					// with 4 bytes the first byte ends in the top 8 bits of the uint.
					val <<= 8;
					val += byte.Parse(line.Substring(i, 2), NumberStyles.HexNumber);
				}
				catch (Exception ex)
				{
					throw new Exception("Invalid hex format: " + ex.Message);
				}
			}
			return val;
		}

		/// <summary>
		/// Returns a string representation of this line.
		/// </summary>
		/// <returns>Intel Hex line</returns>
		public override string ToString()
		{
			StringBuilder builder = new StringBuilder();
			// Same field order ParseLine reads: length, 16-bit offset, type, then data and
			// checksum.
			builder.AppendFormat(":{0:X02}{1:X04}{2:X02}", length, offset, (byte)type);
			for (int i = 0; i < length; ++i)
				builder.AppendFormat("{0:X02}", data[i]);
			builder.AppendFormat("{0:X02}", Checksum);
			return builder.ToString();
		}
	}

	/// <summary>
	/// Represents a continuous block of data.
	/// </summary>
	public class HexSection
	{
		private byte fillByte;
		private uint baseAddress;
		private MemoryStream dataStream;

		/// <summary>
		/// Represents a contiguous block of data.
		/// </summary>
		public HexSection()
		{
			dataStream = new MemoryStream();
			baseAddress = 0;
			fillByte = 0xFF;
		}

		/// <summary>
		/// Gets or sets the value to use when filling blank spaces.
		/// </summary>
		public byte FillByte
		{
			get { return fillByte; }
			set { fillByte = value; }
		}

		/// <summary>
		/// Gets or sets the base data on the chip this block starts at.
		/// </summary>
		public int BaseAddress
		{
			get { return (int)baseAddress; }
			set { baseAddress = (uint)value; }
		}

		/// <summary>
		/// Gets the raw data stored within this block.
		/// </summary>
		public byte[] Data
		{
			get { return dataStream.ToArray(); }
		}

		/// <summary>
		/// Gets the number of bytes currently used in this block.
		/// </summary>
		public int Length
		{
			get { return (int)dataStream.Length; }
		}

		/// <summary>
		/// Adds data to the block.
		/// </summary>
		/// <param name="address">The address where the data should be placed.</param>
		/// <param name="data">The data to copy.</param>
		/// <param name="offset">The starting offset where to start copying from in the data set.</param>
		/// <param name="count">The number of bytes to copy starting at the offset position.</param>
		public void AddData(int address, byte[] data, int offset, int count)
		{
			// Gap between the current end of the block and the new address; positive means the
			// hole is padded with FillByte so later bytes stay at address - baseAddress.
			long space = (long)(uint)address - baseAddress - dataStream.Length;
			if (space > 0)
			{
				dataStream.Seek(0, SeekOrigin.End);
				for (long i = 0; i < space; ++i)
					dataStream.WriteByte(FillByte);
			}

			// Seeking inside existing data overwrites it; seeking to the end appends. Stream
			// length grows only when writing past the end.
			dataStream.Seek((long)(uint)address - baseAddress, SeekOrigin.Begin);
			dataStream.Write(data, offset, count);
		}

		/// <summary>
		/// Fills a section of memory with the fill byte.
		/// </summary>
		/// <param name="address">Address to start filling at in the section.</param>
		/// <param name="length">Number of bytes to fill.</param>
		/// <param name="fill">Value to fill said area with.</param>
		public void Fill(int address, int length, byte fill)
		{
			// Assumes address is at or above baseAddress; bytes past the current end extend the
			// stream.
			dataStream.Seek((long)(uint)address - baseAddress, SeekOrigin.Begin);
			for (uint i = 0; i < length; i++)
				dataStream.WriteByte(fill);
		}
	}

	/// <summary>
	/// Represents an Intel Hex File.
	/// </summary>
	public class HexFile
	{
		// start with a cache of the list of sections
		private List<HexSection> sections = new List<HexSection>();
		private HexSection section_cache = null;

		/// <summary>
		/// Gets the list of sections defined in this hex file.
		/// </summary>
		public List<HexSection> Sections
		{
			get { return sections; }
		}

		/// <summary>
		/// Reads an Intel Hex file.
		/// </summary>
		/// <param name="file">The file to read.</param>
		public void ReadFile(string file)
		{
			try
			{
				int address = 0;
				int baseAddress = 0;
				string[] lines = File.ReadAllLines(file);

				// validate the file before reading
				if (lines.Length == 0)
					throw new Exception("Invalid Hex file.");

				for (int i = 0; i < lines.Length; ++i)
				{
					// parse the line
					HexLine line = new HexLine();
					try
					{
						// First parse the line
						line.ParseLine(lines[i]);
						switch (line.Type)
						{
							case HexLine.RecordType.Data:
								// Offset is added to the last extended base; with no base record
								// seen the base stays 0.
								address = baseAddress + (int)line.Offset;
								AddData(address, line.Length, line.Data);
								break;
							case HexLine.RecordType.EOF:
								// Now we can normalize the data
								Normalize();
								return;
							case HexLine.RecordType.ExtendedSegmentAddress:
								if (line.Length != 2)
									throw new Exception("Invalid length in hex record.");
								// Segment base is the 16-bit value times 16, e.g. 0x1200 gives
								// 0x12000.
								baseAddress = line.Data[0] << 8;
								baseAddress |= line.Data[1];
								baseAddress <<= 4;
								break;
							case HexLine.RecordType.ExtendedLinerAddress:
								if (line.Length != 2)
									throw new Exception("Invalid length in hex record.");
								// Linear base is the 16-bit value shifted into the upper half,
								// e.g. 0x0800 gives 0x08000000.
								baseAddress = line.Data[0] << 8;
								baseAddress |= line.Data[1];
								baseAddress <<= 16;
								break;
							case HexLine.RecordType.SegmentAddress:
							case HexLine.RecordType.LinearAddress:
								if (line.Length != 4)
									throw new Exception("Invalid length in hex record.");
								break;
							default:
								throw new Exception("Unknown Hex record type.");
						}
					}
					catch (Exception e)
					{
						throw new Exception("Error reading Hex file line at line " + i + ".", e);
					}
				}

				// Reached only when no EOF record was found in any line.
				throw new Exception("Hex file is missing the EOF record.");
			}
			catch (Exception e)
			{
				throw new Exception("Error processing Hex file " + file + ".", e);
			}
		}

		/// <summary>
		/// Adds data to the appropriate section.
		/// </summary>
		/// <param name="address">The address of the data.</param>
		/// <param name="len">The length of the data.</param>
		/// <param name="data">The data to copy.</param>
		private void AddData(int address, byte len, byte[] data)
		{
			HexSection section = null;

			// start by checking the cache
			if (section_cache != null)
			{
				// see if this data would be stored in the cache
				if (address >= section_cache.BaseAddress && (
					(address + len) <= (section_cache.BaseAddress + section_cache.Length) ||
					(address == (section_cache.BaseAddress + section_cache.Length))))
					section = section_cache;
			}

			// not suitable for cache so look for overlapping sections
			if (section == null)
			{
				// Without a break, the last matching section in list order wins.
				foreach (HexSection t in sections)
				{
					if (address >= t.BaseAddress && ((address + len) <= (t.BaseAddress + t.Length) ||
						(address == t.BaseAddress + t.Length)))
						section = t;
				}

				// can't find a suitable spot for this data
				if (section == null)
				{
					section = new HexSection();
					section.BaseAddress = address;
					sections.Add(section);
				}
			}

			section.AddData(address, data, 0, (int)len);
			// Consecutive records usually continue the same block, so the next lookup tries this
			// section first.
			section_cache = section;
		}

		/// <summary>
		/// Normalizes our sections into a nice uniform structure.
		/// </summary>
		public void Normalize()
		{
			// For normalizing we will sort out sections by their base address
			HexSection[] sectionList = Sections.ToArray();
			// Sorting by base address lets each section absorb only later ones that start inside
			// it or right at its end.
			Array.Sort(sectionList, CompareSectionAddresses);

			// Next we will go over sections that are next to one another in space and bundle them.
			List<int> removed = new List<int>();
			// Sections is rebuilt from the sorted array, so the result is ordered by base address.
			Sections.Clear();
			for (int i = 0; i < sectionList.Length; ++i)
			{
				// this section already removed
				if (removed.Contains(i))
					continue;

				// go the rest of the collection and 'move' them in
				for (int j = i + 1; j < sectionList.Length; ++j)
				{
					// already removed
					if (removed.Contains(j))
						continue;

					// should never be a case where the sections overlap, but in here for troubleshooting
					if (sectionList[j].BaseAddress >= sectionList[i].BaseAddress &&
						sectionList[j].BaseAddress <= (sectionList[i].BaseAddress + sectionList[i].Length))
					{
						// The later section's bytes are copied into the earlier one, overwriting
						// any overlap.
						sectionList[i].AddData(sectionList[j].BaseAddress, sectionList[j].Data, 0, sectionList[j].Length);
						removed.Add(j);
					}
				}
			}

			// now add back everything that wasn't combined
			for (int i = 0; i < sectionList.Length; ++i)
			{
				if (!removed.Contains(i))
					Sections.Add(sectionList[i]);
			}
		}

		/// <summary>
		/// Compares two sections to see which one has a higher base address.
		/// </summary>
		/// <param name="x">Section to check if before y.</param>
		/// <param name="y">Section to check if after x.</param>
		/// <returns>-1, 0, 1 depending on if x base address is lower, equal, greater than the y base address.</returns>
		private int CompareSectionAddresses(HexSection x, HexSection y)
		{
			if (x.BaseAddress < y.BaseAddress)
				return -1;
			if (x.BaseAddress > y.BaseAddress)
				return 1;
			return 0;
		}

		/// <summary>
		/// Writes a block of data to the hex file.
		/// </summary>
		/// <param name="address">Address to start writing at. Will overwrite any existing data.</param>
		/// <param name="data">The bytes of data to write.</param>
		public void WriteData(int address, byte[] data)
		{
			foreach (HexSection section in Sections)
			{
				// verify the section
				if (address >= section.BaseAddress && address <= (section.BaseAddress + section.Length))
				{
					section.AddData(address, data, 0, data.Length);
					return;
				}
			}

			// create a new section
			HexSection newSection = new HexSection();
			newSection.BaseAddress = address;
			newSection.AddData(address, data, 0, data.Length);
			Sections.Add(newSection);
		}

		/// <summary>
		/// Gets the raw hex lines within this file.
		/// </summary>
		/// <remarks>
		/// Does not modify the sections in any way. Meaning if you add data to a section
		/// that has a 65k limit, it will generate an invalid hex file.
		/// </remarks>
		/// <param name="bytesPerLine">The number of bytes to list on each line.</param>
		/// <returns>Array of hex lines making up this file.</returns>
		public string[] GetHexLines(byte bytesPerLine)
		{
			List<string> lines = new List<string>();

			// create our lines
			HexLine dataLine = new HexLine();
			HexLine extendedLinear = new HexLine();

			// set up our lines
			dataLine.Type = HexLine.RecordType.Data;
			dataLine.Length = bytesPerLine;
			dataLine.Data = new byte[bytesPerLine];

			extendedLinear.Type = HexLine.RecordType.ExtendedLinerAddress;
			extendedLinear.Length = 2;
			extendedLinear.Offset = 0;
			extendedLinear.Data = new byte[2];
      
			// go over all sections in the file and write their hex lines
			for (int i = 0; i < sections.Count; ++i)
			{
				HexSection section = sections[i];
				byte[] secData = section.Data;
				byte[] lineData = dataLine.Data;
				bool writeBaseAddress = true;
				int secLen = section.Length;         // Number of bytes to write from section
				int secAddr = section.BaseAddress;   // Current address we are writing to
				int secPos = 0;                      // Position to get data out of section

				while (secLen > 0)
				{
					// figure out our length
					byte tempLength = (byte)Math.Min(secLen, bytesPerLine);
					// Data records carry only the low 16 bits of the address; the upper 16 come
					// from the extended linear record.
					int tempOffset = (secAddr + secPos) & 0xFFFF;
					dataLine.Length = tempLength;
					dataLine.Offset = tempOffset;

					// if we are to write the base address, do so
					if (writeBaseAddress == true)
					{
						// Upper 16 bits of the address go out big-endian; e.g. 0x08010000 gives
						// 0x08, 0x01.
						extendedLinear.Data[0] = (byte)((secAddr >> 24) & 0xFF);
						extendedLinear.Data[1] = (byte)((secAddr >> 16) & 0xFF);
						lines.Add(extendedLinear.ToString());
					}

					// copy the data over to our lineData
					Array.Copy(secData, secPos, lineData, 0, tempLength);

					// now add the actual data
					lines.Add(dataLine.ToString());

					// and update for next loop
					secLen -= tempLength;
					secPos += tempLength;
					// When a record reaches the 64 KB boundary the next record needs a new
					// extended linear address. secAddr gains 0x10000 while secPos keeps counting,
					// so secAddr + secPos runs past the real address by that amount.
					if ((tempOffset + tempLength) >= 0x10000)
					{
						writeBaseAddress = true;
						secAddr += 0x10000;
					}
					else
					{
						writeBaseAddress = false;
					}
				}
			}

			// now add our EOF line
			lines.Add(":00000001FF");

			return lines.ToArray();
		}

		/// <summary>
		/// Writes the sections out to the specified file.
		/// </summary>
		/// <param name="file">Name of the file to save as.</param>
		/// <param name="bytesPerLine">Number of bytes to write on each line.</param>
		public void WriteFile(string file, byte bytesPerLine)
		{
			File.WriteAllLines(file, GetHexLines(bytesPerLine), Encoding.ASCII);
		}

		/// <summary>
		/// Writes the hex file to the disk.
		/// </summary>
		/// <param name="file">File to save as.</param>
		public void WriteFile(string file)
		{
			// Default of 16 data bytes per record.
			WriteFile(file, 0x10);
		}
	}
}
