/*
 * Describes the 60-byte header at the start of an S3K image file and converts it to and from
 * bytes. Multi-byte fields go through BitConverter, so they use the host byte order. ToByteArray
 * fills a new array, so the reserved words stay zero. The pointer fields are absolute file offsets
 * that S3KImage computes when writing and follows when reading. FromBytes reads at fixed offsets
 * from its offset argument and ignores count, so the caller must make sure 60 bytes are present.
 */
using System;

namespace SelleZo.S3000.S3KFile
{
    /// <summary>
    /// Value of the first header word that marks a file as an S3K image; the reader rejects any
    /// other value.
    /// </summary>
    internal enum FileIdent : uint { S3KImage = 0x494B3353 /* S3KI */ };

    /// <summary>
    /// Software bits. AllowCalOnly decides whether a non-zero SoftwareVersion is written.
    /// </summary>
    [Flags]
    internal enum SoftwareFlags : uint
    {
        None = 0x00000000,
        AllowCalOnly = 0x00000001,
    };

    /// <summary>
    /// Bits of the header's Flags word, mirroring the image info's UseImagePassword,
    /// UseOverridePassword and Encrypted settings. The writer encrypts only when both
    /// UseImagePassword and Encrypted are set.
    /// </summary>
    [Flags]
    internal enum FileFlags : uint
    {
        None = 0x00000000,
        UseImagePassword = 0x00000001,
        UseOverridePassword = 0x00000002,
        Encrypted = 0x00000004
    }

    internal struct S3KImageHeader
    {
        public FileIdent ID;                // 0x00 - 4 bytes.
        public FileFlags Flags;             // 0x04 - 4 bytes.
        public SoftwareFlags SoftwareFlags; // 0x08 - 4 bytes.
        public uint SoftwareVersion;        // 0x0C - 4 bytes.
        /// <summary>
        /// Offset of the ASCII software name. The length that follows counts one terminating zero
        /// byte when a name is present, and is 0 otherwise.
        /// </summary>
        public uint SoftwareNamePtr;        // 0x10 - 4 bytes.
        public ushort SoftwareNameLen;      // 0x14 - 2 bytes.
        // Reserved                         // 0x16 - 2 bytes.
        public uint CalFlags;               // 0x18 - 4 bytes.
        /// <summary>
        /// Calibration version times ten, truncated: 1.5 is stored as 15.
        /// </summary>
        public uint CalVersion;             // 0x1C - 4 bytes.
        /// <summary>
        /// Engine size times ten in one byte: 2.5 is stored as 25.
        /// </summary>
        public byte CalEngSize;             // 0x20 - 1 byte.
        public byte CalEngFuel;             // 0x21 - 1 byte.
        public byte CalCertType;            // 0x22 - 1 byte.
        public byte CalHwFlag;              // 0x23 - 1 byte.
        public uint CalComentsPtr;          // 0x24 - 4 bytes.
        public ushort CalComentsLen;        // 0x28 - 2 bytes.
        // Reserved                         // 0x2A - 2 bytes.
        public uint SecurePtr;              // 0x2C - 4 bytes.
        /// <summary>
        /// The reader accepts only 64, the size of the security header.
        /// </summary>
        public uint SecureLen;              // 0x30 - 4 bytes.
        /// <summary>
        /// A table of SectionCount 24-byte entries starts at SectionPtr. Everything from SectionPtr
        /// to the end of the file is the region that gets encrypted.
        /// </summary>
        public uint SectionCount;           // 0x34 - 4 bytes.
        public uint SectionPtr;             // 0x38 - 4 bytes.
        // Length = 60 - 0x3C

        public byte[] ToByteArray()
        {
            byte[] rslt = new byte[60];
            Array.Copy(BitConverter.GetBytes((uint)ID), 0, rslt, 0x00, 4);
            Array.Copy(BitConverter.GetBytes((uint)Flags), 0, rslt, 0x04, 4);
            Array.Copy(BitConverter.GetBytes((uint)SoftwareFlags), 0, rslt, 0x08, 4);
            Array.Copy(BitConverter.GetBytes(SoftwareVersion), 0, rslt, 0x0C, 4);
            Array.Copy(BitConverter.GetBytes(SoftwareNamePtr), 0, rslt, 0x10, 4);
            Array.Copy(BitConverter.GetBytes(SoftwareNameLen), 0, rslt, 0x14, 2);
            Array.Copy(BitConverter.GetBytes(CalFlags), 0, rslt, 0x18, 4);
            Array.Copy(BitConverter.GetBytes(CalVersion), 0, rslt, 0x1C, 4);
            rslt[0x20] = CalEngSize;
            rslt[0x21] = CalEngFuel;
            rslt[0x22] = CalCertType;
            rslt[0x23] = CalHwFlag;
            Array.Copy(BitConverter.GetBytes(CalComentsPtr), 0, rslt, 0x24, 4);
            Array.Copy(BitConverter.GetBytes(CalComentsLen), 0, rslt, 0x28, 2);
            Array.Copy(BitConverter.GetBytes(SecurePtr), 0, rslt, 0x2C, 4);
            Array.Copy(BitConverter.GetBytes(SecureLen), 0, rslt, 0x30, 4);
            Array.Copy(BitConverter.GetBytes(SectionCount), 0, rslt, 0x34, 4);
            Array.Copy(BitConverter.GetBytes(SectionPtr), 0, rslt, 0x38, 4);
            return rslt;
        }

        public static S3KImageHeader FromBytes(byte[] data, int offset, int count)
        {
            S3KImageHeader rslt = new S3KImageHeader();
            rslt.ID = (FileIdent)BitConverter.ToUInt32(data, offset + 0x00);
            rslt.Flags = (FileFlags)BitConverter.ToUInt32(data, offset + 0x04);
            rslt.SoftwareFlags = (SoftwareFlags)BitConverter.ToUInt32(data, offset + 0x08);
            rslt.SoftwareVersion = BitConverter.ToUInt32(data, offset + 0x0C);
            rslt.SoftwareNamePtr = BitConverter.ToUInt32(data, offset + 0x10);
            rslt.SoftwareNameLen = BitConverter.ToUInt16(data, offset + 0x14);
            rslt.CalFlags = BitConverter.ToUInt32(data, offset + 0x18);
            rslt.CalVersion = BitConverter.ToUInt32(data, offset + 0x1C);
            rslt.CalEngSize = data[offset + 0x20];
            rslt.CalEngFuel = data[offset + 0x21];
            rslt.CalCertType = data[offset + 0x22];
            rslt.CalHwFlag = data[offset + 0x23];
            rslt.CalComentsPtr = BitConverter.ToUInt32(data, offset + 0x24);
            rslt.CalComentsLen = BitConverter.ToUInt16(data, offset + 0x28);
            rslt.SecurePtr = BitConverter.ToUInt32(data, offset + 0x2C);
            rslt.SecureLen = BitConverter.ToUInt32(data, offset + 0x30);
            rslt.SectionCount = BitConverter.ToUInt32(data, offset + 0x34);
            rslt.SectionPtr = BitConverter.ToUInt32(data, offset + 0x38);
            return rslt;
        }
    }
}
