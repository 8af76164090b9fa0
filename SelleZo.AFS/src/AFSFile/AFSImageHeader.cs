/*
 * Decodes the fixed 48-byte header at the start of an AFS image into a struct whose fields follow
 * the file's layout. FromBytes reads each field at a fixed offset from the given start. Multi-byte
 * values go through BitConverter, so they come out in the machine's byte order. The four
 * CalVersion bytes are copied into a new array, so the struct keeps no reference to the caller's
 * buffer. AFSImage.GetFileHeaders checks the pointer fields and uses SecurePtr to find the
 * security header.
 */
using System;

namespace SelleZo.AFS.AFSFile {
    /// <summary>
    /// File header at the start of an AFS Image
    /// </summary>
    internal struct AFSImageHeader {
        public FileIdent ID;                    // 0x00 - 4 bytes.
        public FileFlags Flags;                 // 0x04 - 4 bytes.
        public SoftwareFlags SoftwareFlags;     // 0x08 - 4 bytes.
        public uint SoftwareVersion;            // 0x0C - 4 bytes.
        public uint SoftwareNamePtr;            // 0x10 - 4 bytes.
        public ushort SoftwareNameLen;          // 0x14 - 2 bytes.
        public byte CalEngSize;                 // 0x16 - 1 byte.
        public byte CalEngFuel;                 // 0x17 - 1 byte.
        public byte CalHwVersion;               // 0x18 - 1 byte.
        public byte CalCertType;                // 0x19 - 1 byte.
        public ushort CalComentsLen;            // 0x1A - 2 bytes.
        public uint CalComentsPtr;              // 0x1C - 4 bytes.
        public byte[] CalVersion;               // 0x20 - 4 bytes.
        public uint SecurePtr;                  // 0x24 - 4 bytes.
        public uint SecureLen;                  // 0x28 - 4 bytes.
        public uint SectionPtr;                 // 0x2C - 4 bytes.
        // Header Length = 0x30 - 48 Bytes.

        public const int Length = 0x30;

        /// <summary>
        /// The caller must supply at least Length bytes from offset; with fewer, BitConverter or
        /// Array.Copy throws before a struct is returned.
        /// </summary>
        public static AFSImageHeader FromBytes(byte[] data, int offset, int count) {
            AFSImageHeader rslt = new AFSImageHeader();
            // The ID is cast without checking that it is a known FileIdent value; GetFileHeaders
            // compares it against FileIdent.AFSImage afterwards.
            rslt.ID = (FileIdent)BitConverter.ToUInt32(data, offset + 0x00);
            rslt.Flags = (FileFlags)BitConverter.ToUInt32(data, offset + 0x04);
            rslt.SoftwareFlags = (SoftwareFlags)BitConverter.ToUInt32(data, offset + 0x08);
            rslt.SoftwareVersion = BitConverter.ToUInt32(data, offset + 0x0C);
            rslt.SoftwareNamePtr = BitConverter.ToUInt32(data, offset + 0x10);
            rslt.SoftwareNameLen = BitConverter.ToUInt16(data, offset + 0x14);
            rslt.CalEngSize = data[offset + 0x16];
            rslt.CalEngFuel = data[offset + 0x17];
            rslt.CalHwVersion = data[offset + 0x18];
            rslt.CalCertType = data[offset + 0x19];
            rslt.CalComentsLen = BitConverter.ToUInt16(data, offset + 0x1A);
            rslt.CalComentsPtr = BitConverter.ToUInt32(data, offset + 0x1C);
            rslt.CalVersion = new byte[4];
            Array.Copy(data, offset + 0x20, rslt.CalVersion, 0, rslt.CalVersion.Length);
            rslt.SecurePtr = BitConverter.ToUInt32(data, offset + 0x24);
            rslt.SecureLen = BitConverter.ToUInt32(data, offset + 0x28);
            rslt.SectionPtr = BitConverter.ToUInt32(data, offset + 0x2C);
            return rslt;
        }
    }
}
