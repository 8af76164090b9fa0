using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace SelleZo.AFS {
    /// <summary>
    /// Encoder using RLE algorithm with run length of 65535
    /// </summary>
    internal static class RLEncoder {
        /// <summary>
        /// Must stay in step with Encode. Each 0xFF run of up to 65535 bytes costs 3 output bytes,
        /// and every other byte costs 1. For example, {01, FF, FF, FF, 02} gives 5.
        /// </summary>
        public static int GetReducedDataLen(byte[] data, int offset, int length) {
            int i = 0, newLen = 0;

            while (i < length) {

                if (data[offset + i] == 0xFF) {
                    int start = i;

                    // The run is capped so its count fits the two-byte field. A run of 70000 bytes
                    // becomes two triples, counting 65535 and 4465.
                    while (i - start < ushort.MaxValue && i < length && data[offset + i] == 0xFF)
                        i++;

                    newLen += 3;
                } else {
                    i++;
                    newLen++;
                }
            }
            return newLen;
        }

        /// <summary>
        /// Encode raw data
        /// </summary>
        public static byte[] Encode(byte[] data, int offset, int length) {
            using (MemoryStream outStream = new MemoryStream()) {

                int i = 0;
                while (i < length) {

                    if (data[offset + i] == 0xFF) {
                        int start = i;

                        while (i - start < ushort.MaxValue && i < length && data[offset + i] == 0xFF)
                            i++;

                        ushort rle = (ushort)(i - start);
                        // Marker byte, then the run count low byte first. For example, a run of
                        // 300 is written as FF 2C 01.
                        outStream.WriteByte(0xFF);
                        outStream.WriteByte((byte)(rle & 0xFF));
                        outStream.WriteByte((byte)((rle >> 8) & 0xFF));
                    } else {
                        int start = i;

                        // Literal runs stop at every 0xFF, so 0xFF never appears as a literal and
                        // Decode can treat each 0xFF as a marker.
                        while (i < length && data[offset + i] != 0xFF)
                            i++;

                        outStream.Write(data, offset + start, i - start);
                    }
                }

                return outStream.ToArray();
            }
        }

        /// <summary>
        /// Reverse the RL Encoding of data
        /// </summary>
        public static byte[] Decode(byte[] data, int offset, int length) {
            using (MemoryStream outStream = new MemoryStream()) {

                int i = 0;
                while (i < length) {

                    if (data[offset + i] != 0xFF) {
                        int start = i;

                        while (i < length && data[offset + i] != 0xFF)
                            i++;

                        outStream.Write(data, offset + start, i - start);
                    } else {
                        // A marker needs its two count bytes. Input cut short after a marker
                        // throws.
                        if (length - i < 3)
                            throw new Exception("Unexpected end of file found.");

                        ushort runLength = (ushort)(data[offset + i + 1] + (data[offset + i + 2] << 8));
                        for (int n = 0; n < runLength; n++)
                            outStream.WriteByte(0xFF);

                        i += 3;
                    }
                }
                return outStream.ToArray();
            }
        }
    }

    internal static class DESEncrypter {

        /// <summary>
        /// Divide the password into 8-Character keys.
        /// </summary>
        /// <param name="password"></param>
        /// <returns>An array of 8-Byte long keys.</returns>
        private static byte[][] GetKeys(string password) {
            // One key per 8 characters, rounded up. For example, "ABCDEFGHIJ" gives keys from
            // "ABCDEFGH" and "IJ". An empty password gives no keys, so Encrypt and Decrypt then do
            // no DES pass.
            int keyCount = (password.Length + 7) / 8;
            byte[][] keys = new byte[keyCount][];

            for (int i = 0; i < keyCount; i++) {
                int start = i * 8;
                int len = Math.Min(8, password.Length - start);

                keys[i] = GetKey(password.Substring(start, len));
            }

            return keys;
        }

        /// <summary>
        /// Convert an 8-character string (ASCII) into an 8-byte key (56 bits, with padding).
        /// </summary>
        /// <returns>8-byte key</returns>
        private static byte[] GetKey(string password8) {

            // Places the low 7 bits of each character in the top 7 bits of one key byte, leaving
            // the lowest bit 0. For example, 'A' (0x41) becomes 0x82. Missing characters leave
            // their key bytes 0.
            byte[] data = ASCIIEncoding.ASCII.GetBytes(password8);
            byte[] bits = new byte[64];

            int b = 0;
            int i = 0;
            int k = 0;

            while (k < 64 && i < data.Length) {
                byte ch = data[i++];

                b += 7;
                for (int c = 0; c < 7; c++) {
                    bits[--b] = (byte)(ch & 1);
                    ch >>= 1;
                    k++;
                }

                b += 8;
                k++;
            }

            byte[] key = new byte[8];
            for (i = 0; i < 8; i++) {

                byte k8 = 0;

                for (int n = 0; n < 8; n++) {
                    k8 <<= 1;
                    k8 |= bits[8 * i + n];
                }

                key[i] = k8;
            }

            return key;
        }

        /// <summary>
        /// Create a new DES Service Provider.
        /// </summary>
        /// <param name="key">64 bits Key (8-bytes)</param>
        private static DES GetDES(byte[] key) {
            DES des = new DESCryptoServiceProvider();

            des.Key = key;
            des.IV = new byte[8];
            // ECB mode does not use the IV, and each 8-byte block is enciphered independently.
            des.Mode = CipherMode.ECB;
            des.Padding = PaddingMode.Zeros;

            return des;
        }

        private static byte[] Encrypt(byte[] data, int offset, int count, ICryptoTransform transform) {
            byte[] padding = new byte[8];

            using (MemoryStream outStream = new MemoryStream())
            using (CryptoStream cryptoStream = new CryptoStream(outStream, transform, CryptoStreamMode.Write)) {

                cryptoStream.Write(data, offset, count);
                cryptoStream.Write(padding, 0, 8 * ((data.Length + 7) / 8) - data.Length);
                cryptoStream.FlushFinalBlock();
                cryptoStream.Close();

                return outStream.ToArray();
            }
        }

        /// <summary>
        /// Encrypt data array using the 8-bytes keys provided
        /// </summary>
        /// <param name="key">A 64bits (8-bytes) key for encryption</param>
        /// <param name="data">Data array to Encrypt</param>
        /// <param name="offset">Offset in data array</param>
        /// <param name="count">Length to Encrypt</param>
        /// <returns>A byte array containing the encrypted data.</returns>
        public static byte[] Encrypt(byte[] key, byte[] data, int offset, int count) {
            ICryptoTransform transform = GetDES(key).CreateEncryptor();

            byte[] encrypted = Encrypt(data, offset, count, transform);

            return encrypted;
        }

        /// <summary>
        /// Encrypt a byte array using a password or pin.
        /// </summary>
        /// <param name="password">Password (<=16-characters long ASCII string)</param>
        /// <param name="dataIn">Raw data to encrypt</param>
        /// <param name="offset">Offset in "data" to start encrypting.</param>
        /// <param name="count">length to encrypt</param>
        /// <returns>A new memory byte array containing the encrypted data</returns>
        public static byte[] Encrypt(string password, byte[] dataIn, int offset, int count) {

            // Encrypt input data.
            byte[] data = dataIn;
            // Copies into a buffer rounded up to a multiple of 8 when the data is offset or
            // unaligned. For example, count 13 gives 16 bytes, the last 3 zero.
            int dataLength = (count + 7) / 8;

            if (offset != 0 || 8 * ((count + 7) / 8) != count) {
                data = new byte[8 * dataLength];
                Array.Copy(dataIn, offset, data, 0, count);
            }

            byte[][] keys = GetKeys(password);

            // Keys are applied first to last, so Decrypt must apply them last to first.
            for (int i = 0; i < keys.Length; i++) {
                data = Encrypt(keys[i], data, 0, 8 * dataLength);
            }

            return data;
        }

        /// <summary>
        /// Decrypt a byte array using the given 64bits (8-bytes) key.
        /// </summary>
        /// <param name="data">memory mapping of data to decrypt.</param>
        /// <param name="offset">offset to start decryption.</param>
        /// <param name="count">length to decrypt.</param>
        /// <param name="transform">Crypto Service transformation.</param>
        /// <returns>A byte array containing the decrypted data.</returns>
        private static byte[] Decrypt(byte[] data, int offset, int count, ICryptoTransform transform) {
            using (MemoryStream inStream = new MemoryStream(data, offset, count))
            using (CryptoStream cryptoStream = new CryptoStream(inStream, transform, CryptoStreamMode.Read))  {

                byte[] decrypted = new byte[data.Length];
                cryptoStream.Read(decrypted, 0, decrypted.Length);
                cryptoStream.Close();

                return decrypted;
            }
        }
        /// <summary>
        /// Decrypt a byte array using the given 64bits (8-bytes) key.
        /// </summary>
        /// <param name="key">64-bits (8-bytes) key.</param>
        /// <param name="data">memory mapping of data to decrypt.</param>
        /// <param name="offset">offset to start decryption.</param>
        /// <param name="count">length to decrypt.</param>
        /// <returns>A byte array containing the decrypted data.</returns>
        public static byte[] Decrypt(byte[] key, byte[] data, int offset, int count) {
            ICryptoTransform transform = GetDES(key).CreateDecryptor();

            return Decrypt(data, offset, count, transform);
        }

        /// <summary>
        /// Decrypt data using the given password.
        /// </summary>
        /// <param name="password">Password with less than 16-characters in ASCII.</param>
        /// <param name="dataIn">Data to decrypt.</param>
        /// <param name="offset">offset to start decryption.</param>
        /// <param name="count">length to decrypt.</param>
        public static byte[] Decrypt(string password, byte[] dataIn, int offset, int count) {
            byte[] data = dataIn;
            int len8 = (count + 7) / 8;

            // Encrypted output always comes in 8-byte blocks, so a count that is not a multiple of
            // 8 is rejected.
            if (8 * ((count + 7) / 8) != count) {
                throw new System.DataMisalignedException("Data length should be a multiple of 64 bits.");
            }

            byte[][] keys = GetKeys(password);

            for (int i = keys.Length; i > 0; --i) {
                data = Decrypt(keys[i - 1], data, offset, 8 * len8);
                // The offset applies only to the first pass; later passes read the previous pass's
                // output from its start.
                offset = 0;
            }

            return data;
        }
    }

    /// <summary>
    /// The hash is MD5 over the salt (low byte, then high byte) followed by the ASCII password
    /// bytes. For example, salt 0x1234 and "ab" hash the bytes 34 12 61 62.
    /// </summary>
    internal static class PasswordManager {

        /// <summary>
        /// Check password hash.
        /// </summary>
        public static bool CheckPassword(byte[] hash, UInt16 salt, string pass) {
            byte[] hash2;
            HashPassword(pass, salt, out hash2);

            // A length mismatch is rejected before the byte-by-byte compare, so the indexing stays
            // within both arrays.
            if (hash.Length != hash2.Length) return false;

            for (int i = 0; i < hash.Length; i++)
                if (!hash[i].Equals(hash2[i])) return false;

            return true;
        }

        public static void HashPassword(string password, UInt16 salt, out byte[] hash) {
            // Make HashData
            byte[] hashData = new byte[2 + System.Text.Encoding.ASCII.GetByteCount(password)];
            hashData[0] = (byte)(salt & 0xFF);
            hashData[1] = (byte)((salt >> 8) & 0xFF);
            // Non-ASCII characters are encoded as '?' before hashing.
            System.Text.Encoding.ASCII.GetBytes(password, 0, password.Length, hashData, 2);
            hash = System.Security.Cryptography.MD5.Create().ComputeHash(hashData);
        }
    }
}
