using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace SelleZo.MEFI.FlashLoader
{
    /// <summary>
    /// Reads and checks a MEFI image file (.s37): Motorola S-records, S3 data records with 32-bit
    /// addresses and an S7 end record, each line with its checksum.
    /// </summary>
    public class MeFIImageInfo
    {
        private List<KeyValuePair<uint, byte[]>> _records = new List<KeyValuePair<uint, byte[]>>();

        /// <summary>
        /// The S3 data records of the file read last, as (address, bytes) in file order.
        /// </summary>
        internal List<KeyValuePair<uint, byte[]>> Records
        {
            get { return _records; }
        }

        /// <summary>
        /// Reads the file, throwing on any line that is not a well formed S0, S3, S5 or S7 record
        /// with a right checksum, and on a file without data or end record.
        /// </summary>
        public void ReadFile(string file)
        {
            List<KeyValuePair<uint, byte[]>> records = new List<KeyValuePair<uint, byte[]>>();
            bool endRecord = false;
            int lineNumber = 0;

            foreach (string text in File.ReadAllLines(file))
            {
                lineNumber++;
                string line = text.Trim();
                if (line.Length == 0)
                    continue;

                byte[] bytes = ParseRecord(line, lineNumber);
                switch (line[1])
                {
                    case '0':
                    case '5':
                        break;
                    case '3':
                        byte[] data = new byte[bytes.Length - 6];
                        Array.Copy(bytes, 5, data, 0, data.Length);
                        uint address = (uint)((bytes[1] << 24) | (bytes[2] << 16) | (bytes[3] << 8) | bytes[4]);
                        records.Add(new KeyValuePair<uint, byte[]>(address, data));
                        break;
                    case '7':
                        endRecord = true;
                        break;
                    default:
                        throw new Exception(string.Format(RES.ERR_FILEFORMAT, lineNumber));
                }
            }

            if (records.Count == 0 || !endRecord)
                throw new Exception(string.Format(RES.ERR_FILEFORMAT, lineNumber));
            _records = records;
        }

        /// <summary>
        /// Returns the bytes of one record line from its count byte to its checksum byte, after
        /// checking the length and that the checksum is the ones' complement of the low byte of
        /// the sum of the others.
        /// </summary>
        private static byte[] ParseRecord(string line, int lineNumber)
        {
            try
            {
                if (line[0] != 'S' || (line.Length % 2) != 0)
                    throw new FormatException();

                byte[] bytes = new byte[(line.Length - 2) / 2];
                for (int i = 0; i < bytes.Length; i++)
                    bytes[i] = Byte.Parse(line.Substring(2 + 2 * i, 2), NumberStyles.HexNumber);

                int sum = 0;
                for (int i = 0; i < bytes.Length - 1; i++)
                    sum += bytes[i];
                if (bytes[0] != bytes.Length - 1 || (byte)~sum != bytes[bytes.Length - 1])
                    throw new FormatException();
                if ((line[1] == '3' || line[1] == '7') && bytes.Length < 6)
                    throw new FormatException();
                return bytes;
            }
            catch (Exception)
            {
                throw new Exception(string.Format(RES.ERR_FILEFORMAT, lineNumber));
            }
        }

        /// <summary>
        /// An S-record image holds no calibration type override password, so none matches.
        /// </summary>
        public bool CheckOverridePassword(string password)
        {
            return false;
        }
    }
}
