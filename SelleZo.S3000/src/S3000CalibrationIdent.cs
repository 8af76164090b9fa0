using System;

namespace SelleZo.S3000
{
    /// <summary>
    /// Defines a S3000 Calibration Identification object for a specific ECU.
    /// </summary>
    public struct S3000CalibrationIdent
    {
        /// <summary>
        /// Defines the length (in bytes) the encoded object should be.
        /// </summary>
        public const int MessageLength = 20;

        public int chksum;
        public int calid;
        public int softid;
        public byte engsize;
        public byte fueltype;
        public byte hwflag;
        public byte cert;
        public byte ecuver;
        public byte reserved1;
        public byte reserved2;
        public byte reserved3;

        /// <summary>
        /// Decodes a S3000 message into a S3000CalibrationIdent object.
        /// </summary>
        /// <param name="data">Byte array of the message.</param>
        /// <returns>A S3000CalibrationIdent object contain the decoded message.</returns>
        /// <exception cref="System.ArgumentException">Raised if the array is not 20 bytes in lenth.</exception>
        public static S3000CalibrationIdent Decode(byte[] data)
        {
            // Every field must be assigned before return, or this struct local does not compile. A
            // new field needs a line here and in S3KImageInfo.GetS3000Ident.
            S3000CalibrationIdent rslt;
            if (data == null) throw new ArgumentNullException("data");
            if (data.Length != MessageLength) throw new ArgumentException("Invalid length.", "data");

            // These are little-endian 32-bit fields: bytes 01 02 00 00 give 0x0201 (513). A top
            // byte of 0x80 or more gives a negative int.
            rslt.chksum = data[0] + (data[1] << 8) + (data[2] << 16) + (data[3] << 24);
            rslt.calid = data[4] + (data[5] << 8) + (data[6] << 16) + (data[7] << 24);
            rslt.softid = data[8] + (data[9] << 8) + (data[10] << 16) + (data[11] << 24);
            // Bytes 12 to 19 map one to one onto the single-byte fields.
            rslt.engsize = data[12];
            rslt.fueltype = data[13];
            rslt.hwflag = data[14];
            rslt.cert = data[15];
            rslt.ecuver = data[16];
            rslt.reserved1 = data[17];
            rslt.reserved2 = data[18];
            rslt.reserved3 = data[19];
            return rslt;
        }

        /// <summary>
        /// This method is used to determine if two different message are
        /// compatible in regards to down-load. The checksum and the CALID are
        /// ignored, so a check summed image is compatible with its non-check summed
        /// versions and version loops are considered valid calibrations.
        /// </summary>
        /// <param name="other">A S3000CalibrationIdent object of the test image to compare against.</param>
        /// <param name="ignoreECUType">Used to optionally ignore the ECU Type during the comparison.</param>
        /// <returns>True if intended use is the same for both objects, otherwise false.</returns>
        public bool DownloadCompatible(S3000CalibrationIdent other, bool ignoreECUType)
        {
            // softid and the reserved bytes are also left out of this comparison.
            bool rslt = (this.engsize == other.engsize) &&
                        (this.fueltype == other.fueltype) &&
                        (this.hwflag == other.hwflag) &&
                        (this.cert == other.cert) &&
                        (ignoreECUType || (this.ecuver == other.ecuver));
            return rslt;
        }
    }
}
