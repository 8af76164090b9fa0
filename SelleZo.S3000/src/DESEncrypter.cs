/*
 * Encrypts and decrypts byte buffers with single DES in ECB mode, run once for each
 * eight-character slice of a password. GetKeys cuts the password into slices, and GetKey turns
 * each slice into an 8-byte key. The password overload of Encrypt runs every key in turn over a
 * zero-padded buffer. Decrypt runs the keys in reverse order, so each pass undoes the matching
 * encryption pass. The password overloads work in whole 8-byte blocks, which is why Encrypt pads
 * its input and Decrypt rejects other lengths.
 */
using System;
using System.Text;

namespace SelleZo.S3000
{
    internal static class DESEncrypter
    {
        private static byte[][] GetKeys(string password)
        {
            // There is one key for each started group of eight characters. A 10-character password
            // gives (10+7)/8 = 2 keys, from characters 0-7 and 8-9. An empty password gives no
            // keys, so the password overloads then make no cipher pass at all.
            int keyCount = (password.Length + 7) / 8;
            byte[][] keys = new byte[keyCount][];
            for (int i = 0; i < keyCount; i++)
            {
                int pp = i * 8;
                int len = Math.Min(8, password.Length - pp);
                keys[i] = GetKey(password.Substring(pp, len));
            }

            return keys;
        }

        /// <summary>
        /// Each character's low 7 bits become the top 7 bits of one key byte, and the low bit is
        /// left 0, so 'A' (0x41) gives 0x82. A slice shorter than 8 characters leaves the remaining
        /// key bytes zero.
        /// </summary>
        private static byte[] GetKey(string password8)
        {
            byte[] pass = System.Text.Encoding.ASCII.GetBytes(password8);

            // Bit buffer of 64 bits: the low 7 bits of each password character,
            // one byte per character.
            byte[] imKey = new byte[64];

            int keyOffset = 0;
            int passOffset = 0;

            for (int i = 0; i < 64 && passOffset < pass.Length; i++)
            {
                byte t = pass[passOffset++];
                // keyOffset moves to the end of this character's 7-bit field, and the field is
                // filled backwards, so bit 6 lands first in the group. The later +8 steps to the
                // next 8-entry group, which leaves each group's eighth entry zero.
                keyOffset += 7;
                for (int j = 0; j < 7; j++)
                {
                    imKey[--keyOffset] = (byte)(t & 1);
                    t >>= 1;
                }
                keyOffset += 8;
            }

            byte[] key = new byte[8];

            // Packs the bit buffer into bytes, eight entries per byte, most significant first.
            for (int i = 0; i < 8; i++)
            {
                byte t = 0;
                for (int j = 0; j < 8; j++)
                {
                    t <<= 1;
                    t |= imKey[8 * i + j];
                }

                key[i] = t;
            }

            return key;
        }

        private static System.Security.Cryptography.DES GetDES(byte[] key)
        {
            System.Security.Cryptography.DES des = new System.Security.Cryptography.DESCryptoServiceProvider();
            des.Key = key;
            // ECB mode does not use the IV. Zero padding adds no extra block when the input is
            // already a multiple of 8 bytes.
            des.IV = new byte[8];
            des.Mode = System.Security.Cryptography.CipherMode.ECB;
            des.Padding = System.Security.Cryptography.PaddingMode.Zeros;
            return des;
        }

        private static byte[] Encrypt(byte[] data, int offset, int count, System.Security.Cryptography.ICryptoTransform transform)
        {
            byte[] padd = new byte[8];

            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                using (System.Security.Cryptography.CryptoStream cr = new System.Security.Cryptography.CryptoStream(ms, transform, System.Security.Cryptography.CryptoStreamMode.Write))
                {
                    cr.Write(data, offset, count);
                    cr.Write(padd, 0, 8 * ((data.Length + 7) / 8) - data.Length); // Padding to make an even 8.
                    cr.FlushFinalBlock();
                    cr.Close();
                    // ToArray is taken after FlushFinalBlock, so the last block is already in the
                    // memory stream.
                    return ms.ToArray();
                }
            }
        }

        public static byte[] Encrypt(byte[] key, byte[] data, int offset, int count)
        {
            System.Security.Cryptography.ICryptoTransform et = GetDES(key).CreateEncryptor();
            byte[] dataOut = Encrypt(data, offset, count, et);
            return dataOut;
        }

        public static byte[] Encrypt(string password, byte[] dataIn, int offset, int count)
        {
            byte[] rslt = dataIn;

            // A copy is made whenever the range does not start at 0 or is not a multiple of 8. The
            // copy is zero-filled up to whole blocks: count 13 gives count8 2 and a 16-byte
            // buffer.
            int count8 = (count + 7) / 8;
            if (offset != 0 || 8 * ((count + 7) / 8) != count)
            {
                byte[] newDat = new byte[8 * count8];
                Array.Copy(rslt, offset, newDat, 0, count);
                rslt = newDat;
            }

            byte[][] keys = GetKeys(password);
            // Keys are applied first slice first, and each pass's output feeds the next pass.
            for (int i = 0; i < keys.Length; i++)
            {
                rslt = Encrypt(keys[i], rslt, 0, 8 * count8);
            }

            return rslt;
        }

        private static byte[] Decrypt(byte[] data, int offset, int count, System.Security.Cryptography.ICryptoTransform transform)
        {
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(data, offset, count))
            {
                using (System.Security.Cryptography.CryptoStream cr = new System.Security.Cryptography.CryptoStream(ms, transform, System.Security.Cryptography.CryptoStreamMode.Read))
                {
                    // The output buffer is as long as the whole input array. When only part of the
                    // array is decrypted, the bytes after count stay zero.
                    byte[] dataOut = new byte[data.Length];
                    cr.Read(dataOut, 0, dataOut.Length);
                    cr.Close();
                    return dataOut;
                }
            }
        }

        public static byte[] Decrypt(byte[] key, byte[] data, int offset, int count)
        {
            System.Security.Cryptography.ICryptoTransform dt = GetDES(key).CreateDecryptor();
            return Decrypt(data, offset, count, dt);
        }

        public static byte[] Decrypt(string password, byte[] dataIn, int offset, int count)
        {
            byte[] rslt = dataIn;

            int count8 = (count + 7) / 8;
            // Anything other than whole 8-byte blocks is rejected before any decryption.
            if (8 * ((count + 7) / 8) != count)
            {
                throw new DataMisalignedException("Data length should be a multiple of 64 bits.");
            }
            
            byte[][] keys = GetKeys(password);
            // Walks the keys from last to first. Only the first pass reads at the caller's offset;
            // later passes read the previous output from index 0.
            for (int i = keys.Length; i > 0; i--)
            {
                rslt = Decrypt(keys[i - 1], rslt, offset, 8 * count8);
                offset = 0;
            }

            return rslt;
        }
    }
}
