/*
 * The 64-byte security header holds the cipher type, the salts and MD5 hashes of the image and
 * override passwords, and the MD5 hash of the whole image. ToByteArray needs all three hash arrays
 * set, each with at least 16 bytes. FromBytes fills a hash only when count reaches its size and
 * otherwise leaves it null. Clone gives a copy whose FileHash is a fresh zeroed array, which is
 * how the file hash gets computed over an image whose hash field is zero.
 */
using System;
using System.Text;

namespace SelleZo.S3000.S3KFile
{
    internal enum SecureType : uint
    {
        None = 0x00000000,
        /// <summary>
        /// The section table and data from SectionPtr onward are DES-encrypted with the image
        /// password.
        /// </summary>
        DESEncrypted = 0x00000001,
    }

    [Flags]
    internal enum SecureFlags : uint
    {
        None = 0x00000000,
    }

    internal struct S3KSecurityHeader : ICloneable
    {
        public SecureType Type;                 // 0x00 - 4 Bytes.
        public SecureFlags Flags;               // 0x04 - 4 Bytes.
        public ushort ImagePasswdSalt;          // 0x08 - 2 Bytes.
        public byte[] ImagePasswdHash;          // 0x0A - 16 Bytes / End @ 0x1A.
        public ushort OverridePasswdSalt;       // 0x1A - 2 Bytes.
        public byte[] OverridePasswdHash;       // 0x1C - 16 Bytes / End @ 0x2C.
        public byte[] FileHash;                 // 0x2C - 16 Bytes / End @ 0x3C
        // Reserved - 4 Bytes

        // Header Length = 0x40 - 64 Bytes.

        public byte[] ToByteArray()
        {
            byte[] rslt = new byte[64];
            Array.Copy(BitConverter.GetBytes((uint)Type), 0, rslt, 0x00, 4);
            Array.Copy(BitConverter.GetBytes((uint)Flags), 0, rslt, 0x04, 4);
            Array.Copy(BitConverter.GetBytes((ushort)ImagePasswdSalt), 0, rslt, 0x08, 2);
            Array.Copy(ImagePasswdHash, 0, rslt, 0x0A, 16);
            Array.Copy(BitConverter.GetBytes((ushort)OverridePasswdSalt), 0, rslt, 0x1A, 2);
            Array.Copy(OverridePasswdHash, 0, rslt, 0x1C, 16);
            Array.Copy(FileHash, 0, rslt, 0x2C, 16);
            return rslt;
        }

        public static S3KSecurityHeader FromBytes(byte[] data, int offset, int count)
        {
            S3KSecurityHeader rslt = new S3KSecurityHeader();
            rslt.Type = (SecureType)BitConverter.ToUInt32(data, offset + 0x00);
            rslt.Flags = (SecureFlags)BitConverter.ToUInt32(data, offset + 0x04);
            rslt.ImagePasswdSalt = BitConverter.ToUInt16(data, offset + 0x08);
            // Hash fields are read only when count is large enough. With the count of 64 the image
            // reader passes, all three are filled.
            if (count >= 0x20)
            {
                rslt.ImagePasswdHash = new byte[16];
                Array.Copy(data, offset + 0x0A, rslt.ImagePasswdHash, 0, rslt.ImagePasswdHash.Length);
            }
            if (count >= 0x2C)
            {
                rslt.OverridePasswdSalt = BitConverter.ToUInt16(data, offset + 0x1A);
                rslt.OverridePasswdHash = new byte[16];
                Array.Copy(data, offset + 0x1C, rslt.OverridePasswdHash, 0, rslt.OverridePasswdHash.Length);
            }
            if (count >= 0x3C)
            {
                rslt.FileHash = new byte[16];
                Array.Copy(data, offset + 0x2C, rslt.FileHash, 0, rslt.FileHash.Length);
            }

            return rslt;
        }

        #region ICloneable Members

        public object Clone()
        {
            // MemberwiseClone copies the array references, so both password hash arrays stay
            // shared with the original; only FileHash is replaced.
            S3KSecurityHeader rslt = (S3KSecurityHeader)MemberwiseClone();
            rslt.FileHash = new byte[16];
            return rslt;
        }

        #endregion
    }
}
