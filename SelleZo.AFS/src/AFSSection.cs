using System;

namespace SelleZo.AFS {
    /// <summary>
    /// Defines a section of the AFS Image
    /// </summary>
    public class AFSSection {
        private int address;
        private int length;
        private byte[] data;

        /// <summary>
        /// Creates a new section with the specified address and data
        /// </summary>
        /// <param name="address">Address within ECU</param>
        /// <param name="length">Length of section in bytes</param>
        /// <param name="data">Byte array of data</param>
        public AFSSection(int address, int length, byte[] data) {
            if (data.Length != length) throw new ArgumentException("Not enough data.", "data");
            this.address = address;
            this.length = length;
            this.data = new byte[length];
            Array.Copy(data, this.data, length);
        }

        /// <summary>
        /// Address within the ECU of the section
        /// </summary>
        public int Address {
            get {
                return address;
            }
        }
        /// <summary>
        /// Length of the section in bytes
        /// </summary>
        public int Length {
            get {
                return length;
            }
        }
        /// <summary>
        /// Data of the section
        /// </summary>
        public byte[] Data {
            get {
                return data;
            }
        }
    }
}
