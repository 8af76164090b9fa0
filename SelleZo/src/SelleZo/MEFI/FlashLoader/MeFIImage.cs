using System;
using System.Collections.Generic;

namespace SelleZo.MEFI.FlashLoader
{
    /// <summary>
    /// The memory image of a MEFI image file, as BootCommander.ProgramFlash writes it.
    /// </summary>
    public class MeFIImage
    {
        private string _fileStart;
        private string _fileEnd;
        private byte[] _calData;

        /// <summary>
        /// The first address of the image, as 8 hex characters.
        /// </summary>
        public string FileStart
        {
            get { return _fileStart; }
        }

        /// <summary>
        /// The last address of the image, as 8 hex characters.
        /// </summary>
        public string FileEnd
        {
            get { return _fileEnd; }
        }

        /// <summary>
        /// The bytes from FileStart on; addresses no record fills are 0xFF. Padded with 0xFF to
        /// whole 6-byte blocks, since the last block written may pass FileEnd.
        /// </summary>
        public byte[] CalData
        {
            get { return _calData; }
        }

        /// <summary>
        /// Reads the image. The file itself is not protected: the password is the controller's
        /// unlock key, which FlashImage sends.
        /// </summary>
        public void ReadFile(string file, string pw)
        {
            MeFIImageInfo info = new MeFIImageInfo();
            info.ReadFile(file);

            uint start = uint.MaxValue;
            uint end = 0;
            foreach (KeyValuePair<uint, byte[]> record in info.Records)
            {
                if (record.Value.Length == 0)
                    continue;
                start = Math.Min(start, record.Key);
                end = Math.Max(end, record.Key + (uint)record.Value.Length - 1);
            }

            byte[] data = new byte[(end - start + 6) / 6 * 6];
            for (int i = 0; i < data.Length; i++)
                data[i] = 0xFF;
            foreach (KeyValuePair<uint, byte[]> record in info.Records)
                Array.Copy(record.Value, 0, data, record.Key - start, record.Value.Length);

            _fileStart = start.ToString("X8");
            _fileEnd = end.ToString("X8");
            _calData = data;
        }
    }
}
