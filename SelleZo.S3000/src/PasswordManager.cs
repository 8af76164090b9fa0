/*
 * Salted MD5 password hashing. HashPassword puts the 16-bit salt, low byte first, in front of the
 * ASCII password and hashes the result. CheckPassword recomputes that hash for a candidate
 * password and compares it byte by byte with the stored one.
 */
using System;
using System.Text;

namespace SelleZo.S3000
{
    internal static class PasswordManager
    {
        public static bool CheckPassword(byte[] hash, ushort salt, string pass)
        {
            byte[] computedHash;
            HashPassword(pass, salt, out computedHash);

            if (hash.Length != computedHash.Length) return false;
            for (int i = 0; i < hash.Length; i++)
                if (!hash[i].Equals(computedHash[i])) return false;

            return true;
        }

        public static void HashPassword(string password, ushort salt, out byte[] hash)
        {
            byte[] passWithSalt = new byte[2 + Encoding.ASCII.GetByteCount(password)];
            // A salt of 0x1234 gives the prefix bytes 0x34, 0x12.
            passWithSalt[0] = (byte)(salt & 255);
            passWithSalt[1] = (byte)((salt>>8) & 255);
            Encoding.ASCII.GetBytes(password, 0, password.Length, passWithSalt, 2);
            hash = System.Security.Cryptography.MD5.Create().ComputeHash(passWithSalt);
        }
    }
}
