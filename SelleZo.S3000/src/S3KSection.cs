using System;

namespace SelleZo.S3000
{
    /// <summary>
    /// Defines a section of the k-image.
    /// </summary>
    public class S3KSection
    {
        /// <summary>
        /// Section bytes are big-endian. The two data-taking constructors allocate 4 spare bytes
        /// past length. Data exposes that full array, while GetData returns exactly Length bytes.
        /// </summary>
        private int address;
        private int length;
        private byte[] data;

        /// <summary>
        /// Creates a new section with the specified address and length.
        /// </summary>
        public S3KSection(int address, int length)
        {
            this.address = address;
            this.length = length;
            // This constructor adds no spare bytes, so Data.Length equals length.
            this.data = new byte[length];
        }

        /// <summary>
        /// Creates a new section with the specified address and data.
        /// </summary>
        /// <param name="address">Address within ECU.</param>
        /// <param name="length">Length of section in bytes.</param>
        /// <param name="data">Byte array of data.</param>
        /// <exception cref="ArgumentException">Raised it the length does not match
        /// the length of the data.</exception>
        /// <example>
        /// <code>
        /// S3KSection sec;
        /// using (System.IO.FileStream fin = new System.IO.FileStream("test.bin", System.IO.FileMode.Open))
        /// {
        ///     sec = new S3KSection(0, (int)fin.Length, fin);
        ///     fin.Close();
        /// }
        /// </code>
        /// </example>
        public S3KSection(int address, int length, System.IO.Stream data)
        {
            // Counts the bytes left from the current position, which needs a seekable stream.
            // Anything other than exactly length bytes, whether too few or too many, throws.
            int dataSize = (int)(data.Length - data.Position);
            if (dataSize != length) throw new ArgumentException("Not enough data.", "data");
            this.address = address;
            this.length = length;
            // The 4 spare bytes let a 4-byte read that starts in the last 3 bytes of the section
            // stay inside the array.
            this.data = new byte[dataSize + 4];

            int i;
            // Reads in 4-, 2- and 1-byte chunks: 11 bytes take two 4-byte reads, one 2-byte read
            // and one 1-byte read.
            int dwordCount = dataSize / 4;
            for (i = 0; i < dwordCount; i++) data.Read(this.data, i * 4, 4);

            int wordCount = (dataSize - dwordCount * 4) / 2;
            for (i = 0; i < wordCount; i++) data.Read(this.data, dwordCount * 4 + i * 2, 2);

            int byteCount = (dataSize - dwordCount * 4 - wordCount * 2);
            for (i = 0; i < byteCount; i++) data.Read(this.data, dwordCount * 4 + wordCount * 2 + i, 1);
        }

        /// <summary>
        /// Creates a new section with the specified address and data.
        /// </summary>
        /// <param name="address">Address within ECU.</param>
        /// <param name="length">Length of section in bytes.</param>
        /// <param name="data">Byte array of data.</param>
        /// <exception cref="ArgumentException">Raised it the length does not match
        /// the length of the data.</exception>
        public S3KSection(int address, int length, byte[] data)
        {
            if (data.Length != length) throw new ArgumentException("Not enough data.", "data");
            this.address = address;
            this.length = length;
            this.data = new byte[length + 4];
            // Copies length bytes; the 4 spare bytes stay zero.
            Array.Copy(data, this.data, this.Length);
        }

        /// <summary>
        /// Gets the address with in the ECU that this section operates on.
        /// </summary>
        public int Address
        {
            get { return address; }
        }

        /// <summary>
        /// Gets the length of the section.
        /// </summary>
        public int Length
        {
            get { return length; }
        }

        /// <summary>
        /// Gets the data within this section.
        /// </summary>
        public byte[] Data
        {
            get { return data; }
        }

        /// <summary>
        /// Returns a copy of exactly Length bytes, without the spare bytes.
        /// </summary>
        public byte[] GetData()
        {
            byte[] rslt = new byte[Length];
            Array.Copy(this.data, rslt, this.Length);
            return rslt;
        }

        /// <summary>
        /// offset is relative to the section start, not an ECU address. The result has 4 zero bytes
        /// after the count bytes, e.g. count 8 gives 12 bytes.
        /// </summary>
        public byte[] GetChecksumData(int offset, int count)
        {
            if (offset < 0) throw new ArgumentOutOfRangeException("offset", "Invalid offset.");
            if (count <= 0) throw new ArgumentOutOfRangeException("count", "Invalid count.");
            if ((offset + count) > Length) throw new ArgumentOutOfRangeException("count", "Section of data lies outside section space.");
            byte[] rslt = new byte[count + 4];
            Array.Copy(Data, offset, rslt, 0, count);
            return rslt;
        }

        /// <summary>
        /// Gets a byte value at a specified address; where the address is the real address within the given section.
        /// </summary>
        /// <param name="address">Address of byte in ECU.</param>
        /// <returns>The value of the byte.</returns>
        public byte GetByte(int address)
        {
            // address is an ECU address, so it must be at least Address; the difference indexes
            // Data.
            return Data[address - Address];
        }

        /// <summary>
        /// Gets a 16-bit word value at a specified address; where the address is the real address within the given section.
        /// </summary>
        /// <param name="address">Address of word in ECU.</param>
        /// <returns>The value of the word.</returns>
        public int GetWordU(int address)
        {
            int index = address - Address;
            // Big-endian: bytes 0x12, 0x34 give 0x1234.
            int rslt = (Data[index] << 8) + (Data[index + 1]);
            return rslt;
        }

        /// <summary>
        /// Gets a 16-bit word value at a specified address; where the address is the real address within the given section.
        /// </summary>
        /// <param name="address">Address of word in ECU.</param>
        /// <returns>The value of the word.</returns>
        public int GetWord(int address)
        {
            int index = address - Address;
            int rslt = (Data[index] << 8) + (Data[index + 1]);
            // Sign-extends the value: 0xFFFE gives -2.
            if ((rslt & 32768) != 0) rslt += -65536;
            return rslt;
        }

        /// <summary>
        /// Gets a 32-bit word value at a specified address; where the address is the real address within the given section.
        /// </summary>
        /// <param name="address">Address of long word in ECU.</param>
        /// <returns>The value of the long word.</returns>
        public long GetLongWordU(int address)
        {
            int index = address - Address;
            // The long cast on the top byte keeps 0x80 << 24 from overflowing int into a negative
            // value. The lower shifts fit in an int.
            long rslt = ((long)Data[index] << 24) +
                               (Data[index + 1] << 16) +
                               (Data[index + 2] << 8) +
                               (Data[index + 3]);
            return rslt;
        }

        /// <summary>
        /// Gets a 32-bit word value at a specified address; where the address is the real address within the given section.
        /// </summary>
        /// <param name="address">Address of long word in ECU.</param>
        /// <returns>The value of the long word.</returns>
        public long GetLongWord(int address)
        {
            int index = address - Address;
            long rslt = ((long)Data[index] << 24) +
                               (Data[index + 1] << 16) +
                               (Data[index + 2] << 8) +
                               (Data[index + 3]);
            // Sign-extends the value: 0xFFFFFFFE gives -2.
            if ((rslt & 2147483648L) != 0) rslt += -4294967296L;
            return rslt;
        }

        /// <summary>
        /// Sets a 16-bit value to the specified buffer address.
        /// </summary>
        /// <param name="address">Address in ECU.</param>
        /// <param name="value">Value to set.</param>
        public void SetWord(int address, ushort value)
        {
            int index = address - Address;
            // Big-endian, the inverse of GetWordU.
            Data[index] = (byte)(value >> 8);
            Data[index + 1] = (byte)(value & 255);
        }

        /// <summary>
        /// Sets a 32-bit value to the specified buffer address.
        /// </summary>
        /// <param name="address">Address in ECU.</param>
        /// <param name="value">Value to set.</param>
        public void SetLongWord(int address, uint value)
        {
            int index = address - Address;
            // Big-endian, the inverse of GetLongWordU.
            Data[index] = (byte)((value >> 24) & 0xff);
            Data[index + 1] = (byte)((value >> 16) & 0xff);
            Data[index + 2] = (byte)((value >> 8) & 0xff);
            Data[index + 3] = (byte)(value & 0xff);
        }

        /// <summary>
        /// Copies the data from the specified byte array into this section.
        /// </summary>
        public void SetData(byte[] data)
        {
            // data must hold at least Length bytes.
            SetData(data, 0, this.Length);
        }

        /// <summary>
        /// Copies a number of bytes from a specified source into this section.
        /// </summary>
        public void SetData(byte[] data, int offset, int count)
        {
            if (offset < 0) throw new ArgumentOutOfRangeException("offset", "Invalid offset.");
            if (count <= 0) throw new ArgumentOutOfRangeException("count", "Invalid count.");
            if ((offset + count) > data.Length) throw new ArgumentOutOfRangeException("count", "Not enough data is specified.");

            // Always copies to the start of the section. Bytes from count up to Length are
            // cleared, but the spare bytes are not.
            Array.Copy(data, offset, this.data, 0, count);
            for (int i = count; i < length; i++) this.data[i] = 0;
        }
    }
}
