/*
 * One 24-byte section table entry and its conversion to and from bytes, using BitConverter at
 * fixed offsets and leaving the last four bytes zero.
 */
using System;
using System.Text;

namespace SelleZo.S3000.S3KFile
{
    [Flags]
    internal enum SectionFlags : uint
    {
        None = 0x00000000,
        /// <summary>
        /// Set when the stored bytes are RLEncoder output; FileLength is then the encoded size and
        /// Length the decoded size.
        /// </summary>
        RLEReduced = 0x00000001,
    }

    internal struct S3KSectionHeader
    {
        public SectionFlags Flags;          // 0x00 - 4 bytes.
        public uint Address;                // 0x04 - 4 bytes.
        public uint Length;                 // 0x08 - 4 bytes.
        /// <summary>
        /// Absolute file offset of the stored bytes. The reader subtracts SectionPtr because it
        /// works on a buffer that starts there.
        /// </summary>
        public uint FileOffset;             // 0x0C - 4 bytes.
        public uint FileLength;             // 0x10 - 4 bytes.
        // Reserved                         // 0x14 - 4 bytes.
        // Length = 24 - 0x18

        public byte[] ToByteArray()
        {
            byte[] rslt = new byte[24];
            Array.Copy(BitConverter.GetBytes((uint)Flags), 0, rslt, 0x00, 4);
            Array.Copy(BitConverter.GetBytes(Address), 0, rslt, 0x04, 4);
            Array.Copy(BitConverter.GetBytes(Length), 0, rslt, 0x08, 4);
            Array.Copy(BitConverter.GetBytes(FileOffset), 0, rslt, 0x0C, 4);
            Array.Copy(BitConverter.GetBytes(FileLength), 0, rslt, 0x10, 4);
            return rslt;
        }

        public static S3KSectionHeader FromBytes(byte[] data, int offset, int count)
        {
            S3KSectionHeader rslt = new S3KSectionHeader();
            rslt.Flags = (SectionFlags)BitConverter.ToUInt32(data, offset + 0x00);
            rslt.Address = BitConverter.ToUInt32(data, offset + 0x04);
            rslt.Length = BitConverter.ToUInt32(data, offset + 0x08);
            rslt.FileOffset = BitConverter.ToUInt32(data, offset + 0x0C);
            rslt.FileLength = BitConverter.ToUInt32(data, offset + 0x10);
            return rslt;
        }
    }
}
