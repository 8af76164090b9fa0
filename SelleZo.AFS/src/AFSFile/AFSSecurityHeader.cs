using System;

namespace SelleZo.AFS.AFSFile {
    /// <summary>
    /// Security header of an AFS Image
    /// </summary>
    internal struct AFSSecurityHeader {
        // Type (SecureType)                    // 0x00 - 4 bytes.
        // Flags (SecureFlags)                  // 0x04 - 4 bytes.
        public ushort ImagePasswdSalt;          // 0x08 - 2 bytes.
        public byte[] ImagePasswdHash;          // 0x0A - 16 bytes / End @ 0x1A.
        public ushort OverridePasswdSalt;       // 0x1A - 2 bytes.
        public byte[] OverridePasswdHash;       // 0x1C - 16 bytes / End @ 0x2C.
        public byte[] CheckSum;                 // 0x2C - 4 bytes / End @ 0x30.
        // Reserved                             // 0x30 - 16 bytes.
        // Header Length = 0x40 - 64 Bytes.

        public const int Length = 0x40;

        public static AFSSecurityHeader FromBytes(byte[] data, int offset, int count) {
            AFSSecurityHeader rslt = new AFSSecurityHeader();
            rslt.ImagePasswdSalt = BitConverter.ToUInt16(data, offset + 0x08);
            rslt.ImagePasswdHash = new byte[16];
            Array.Copy(data, offset + 0x0A, rslt.ImagePasswdHash, 0, rslt.ImagePasswdHash.Length);
            rslt.OverridePasswdSalt = BitConverter.ToUInt16(data, offset + 0x1A);
            rslt.OverridePasswdHash = new byte[16];
            Array.Copy(data, offset + 0x1C, rslt.OverridePasswdHash, 0, rslt.OverridePasswdHash.Length);
            rslt.CheckSum = new byte[4];
            Array.Copy(data, offset + 0x2C, rslt.CheckSum, 0, rslt.CheckSum.Length);
            return rslt;
        }
    }
}
