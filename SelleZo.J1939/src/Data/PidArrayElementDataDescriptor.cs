/*
 * Describes one element inside a shared byte buffer by a start offset and a length in bits, and
 * copies that element out as its own byte array.
 */
using System;

namespace SelleZo.J1939.Data
{
    public class PidArrayElementDataDescriptor
    {
        private byte[] data;
        private int position;
        private int bitLength;

        public PidArrayElementDataDescriptor()
        {
        }

        public PidArrayElementDataDescriptor(byte[] data, int position, int length)
        {
            this.Data = data;
            this.Position = position;
            this.BitLength = length;
        }

        public byte[] Data
        {
            get { return this.data; }
            set { this.data = value; }
        }

        public int Position
        {
            get { return this.position; }
            set { this.position = value; }
        }

        public int BitLength
        {
            get { return this.bitLength; }
            set { this.bitLength = value; }
        }

        /// <summary>
        /// Copies BitLength / 8 whole bytes starting at Position, which is used as a byte index.
        /// Any leftover bits are dropped: with BitLength 20, two bytes are copied.
        /// </summary>
        public byte[] GetElementByteArray()
        {
            byte[] data = new byte[BitLength / 8];
            Array.Copy(this.Data, this.Position, data, 0, (this.BitLength / 8));
            return data;
        }
    }

}
