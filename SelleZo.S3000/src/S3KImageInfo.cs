using System;
using System.Text;

namespace SelleZo.S3000
{
    /// <summary>
    /// Defines the available fuel types.
    /// </summary>
    public enum S3KFuelType : byte
    {
        /// <summary>
        /// Unknown fuel type.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Gasoline (petroleum) fuel type.
        /// </summary>
        GAS = 1,
        /// <summary>
        /// Liquid propane fuel type.
        /// </summary>
        LPG = 2,
        /// <summary>
        /// Compressed natural gas fuel type.
        /// </summary>
        CNG = 3 
    };

    /// <summary>
    /// Defines information about a k-image.
    /// </summary>
    public class S3KImageInfo
    {
        private string softwareName, calComments;
        private bool allowCalOnly;
        private uint softwareVersion;
        private bool encrypted;
        private bool useImagePassword, useOverridePassword;
        private ushort overridePasswordSalt;
        private byte[] overridePasswordHash;
        private ushort imagePasswordSalt;
        private byte[] imagePasswordHash;
        private S3KFuelType calEngFuel;
        private double calEngSize;
        private byte calHwFlag, calCertType;
        private double calVersion;

        private Random rnd = new Random();

        /// <summary>
        /// Creates a new, empty k-image object.
        /// </summary>
        public S3KImageInfo()
        {
            ImagePassword = String.Empty;
            OverridePassword = String.Empty;
        }

        /// <summary>
        /// Gets or sets the name of the target software (optional).
        /// </summary>
        public string SoftwareName
        {
            get { return softwareName; }
            set { softwareName = value; }
        }

        /// <summary>
        /// Gets or sets the comments in the image (optional).
        /// </summary>
        public string CalComments
        {
            get { return calComments; }
            set { calComments = value; }
        }

        /// <summary>
        /// Gets or sets the calibration version.
        /// </summary>
        public double CalVersion
        {
            get { return calVersion; }
            set { calVersion = value; }
        }

        /// <summary>
        /// Gets or sets the allow-calibration-only flag of the image.
        /// </summary>
        public bool AllowCalOnly
        {
            get { return allowCalOnly; }
            set { allowCalOnly = value; }
        }

        /// <summary>
        /// Gets or sets the software version (if CalOnly used).
        /// </summary>
        public int SoftwareVersion
        {
            // The bit pattern is the same either way: 0xFFFFFFFF from the header reads back as -1.
            get { return (int)softwareVersion; }
            set { softwareVersion = (uint)value; }
        }

        /// <summary>
        /// Gets or sets a value indicating if the image is encrypted.
        /// </summary>
        public bool Encrypted
        {
            get { return encrypted; }
            set { encrypted = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating if the image has a password
        /// to prevent reading.
        /// </summary>
        public bool UseImagePassword
        {
            get { return useImagePassword; }
            set { useImagePassword = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating if the image has a password
        /// to allow an overwrite of an already programmed image.
        /// </summary>
        public bool UseOverridePassword
        {
            get { return useOverridePassword; }
            set { useOverridePassword = value; }
        }

        /// <summary>
        /// Sets the image password (sets both the password and hash of a given password).
        /// </summary>
        public string ImagePassword
        {
            set
            {
                // Next(65535) yields 0 to 65534. Each set draws a new salt, so setting the same
                // password twice stores different hashes. Checks pair the stored salt with the
                // stored hash, so both must change together.
                imagePasswordSalt = (ushort)rnd.Next(65535);
                PasswordManager.HashPassword(value, imagePasswordSalt, out imagePasswordHash);
            }
        }
        
        /// <summary>
        /// Gets or sets the password salt for the image password.
        /// </summary>
        public short ImagePasswordSalt
        {
            // The short cast keeps all 16 bits: salt 40000 reads back as -25536 and writes back as
            // 40000.
            get { return (short)imagePasswordSalt; }
            set { imagePasswordSalt = (ushort)value; }
        }

        /// <summary>
        /// Gets or sets the hash of the image password.
        /// </summary>
        public byte[] ImagePasswordHash
        {
            get { return imagePasswordHash; }
            set { imagePasswordHash = value; }
        }

        /// <summary>
        /// Sets the override password (sets both the password and hash of a given password).
        /// </summary>
        public string OverridePassword
        {
            set
            {
                overridePasswordSalt = (ushort)rnd.Next(65535);
                PasswordManager.HashPassword(value, overridePasswordSalt, out overridePasswordHash);
            }
        }
        
        /// <summary>
        /// Gets or sets the password salt for the override password.
        /// </summary>
        public short OverridePasswordSalt
        {
            get { return (short)overridePasswordSalt; }
            set { overridePasswordSalt = (ushort)value; }
        }
        
        /// <summary>
        /// Gets or sets the hash of the override password.
        /// </summary>
        public byte[] OverridePasswordHash
        {
            get { return overridePasswordHash; }
            set { overridePasswordHash = value; }
        }

        /// <summary>
        /// Tests a raw password agains the hashed image password.
        /// </summary>
        public bool CheckImagePassword(string password)
        {
            return PasswordManager.CheckPassword(imagePasswordHash, imagePasswordSalt, password);
        }

        /// <summary>
        /// Tests a raw password agains the hashed override password.
        /// </summary>
        public bool CheckOverridePassword(string password)
        {
            return PasswordManager.CheckPassword(overridePasswordHash, overridePasswordSalt, password);
        }

        /// <summary>
        /// Gets or sets the target fuel type alowed to use this image.
        /// </summary>
        public S3KFuelType FuelType
        {
            get { return calEngFuel; }
            set { calEngFuel = value; }
        }

        /// <summary>
        /// Gets or sets the target engine size allowed to use this image.
        /// </summary>
        public double EngineSize
        {
            get { return calEngSize; }
            set { calEngSize = value; }
        }

        /// <summary>
        /// Gets or sets the hardware flag.
        /// </summary>
        public byte HardwareFlag
        {
            get { return calHwFlag; }
            set { calHwFlag = value; }
        }

        /// <summary>
        /// Gets or sets the certificate type.
        /// </summary>
        public byte CertType
        {
            get { return calCertType; }
            set { calCertType = value; }
        }

        /// <summary>
        /// Converts the information in this object to a S3000 calibration identification object.
        /// </summary>
        public S3000CalibrationIdent GetS3000Ident()
        {
            S3000CalibrationIdent rslt;
            // DownloadCompatible ignores chksum and calid, so these values have no effect on
            // compatibility.
            rslt.chksum = -1;
            // Stored in tenths and truncated toward zero: 1.57 becomes 15, which ReadFromHeaders
            // turns back into 1.5.
            rslt.calid = (int)(CalVersion * 10);
            rslt.softid = SoftwareVersion;
            // Tenths in one byte: 1.6 becomes 16, and sizes above 25.5 do not fit.
            rslt.engsize = (byte)(EngineSize * 10);
            rslt.fueltype = (byte)FuelType;
            rslt.hwflag = HardwareFlag;
            rslt.cert = CertType;
            // An ident built here matches another on ecuver only when that one is also 255 or
            // ignoreECUType is true.
            rslt.ecuver = 255;
            rslt.reserved1 = 0;
            rslt.reserved2 = 0;
            rslt.reserved3 = 0;
            return rslt;
        }
        
        /// <summary>
        /// Reads the contents of the specified file and saves the info contained within.
        /// </summary>
        public void ReadFile(string file)
        {
            // The whole file is read into memory before parsing.
            ReadFile(System.IO.File.ReadAllBytes(file));
        }

        /// <summary>
        /// Reads the contents of the specified file and saves the info contained within.
        /// </summary>
        public void ReadFile(byte[] file)
        {
            S3KFile.S3KImageHeader fileHdr;
            S3KFile.S3KSecurityHeader secHdr;

            // GetFileHeaders parses both headers; ReadFromHeaders only copies values out of them.
            S3KImage.GetFileHeaders(file, out fileHdr, out secHdr);
            ReadFromHeaders(file, fileHdr, secHdr);
        }

        /// <summary>
        /// Precondition: the name and comment pointers and lengths in fileHdr must lie within file,
        /// or GetString throws.
        /// </summary>
        internal void ReadFromHeaders(byte[] file, S3KFile.S3KImageHeader fileHdr, S3KFile.S3KSecurityHeader secHdr)
        {
            allowCalOnly = ((fileHdr.SoftwareFlags & S3KFile.SoftwareFlags.AllowCalOnly) != S3KFile.SoftwareFlags.None);
            softwareVersion = fileHdr.SoftwareVersion;

            encrypted = ((fileHdr.Flags & S3KFile.FileFlags.Encrypted) != S3KFile.FileFlags.None);
            useImagePassword = ((fileHdr.Flags & S3KFile.FileFlags.UseImagePassword) != S3KFile.FileFlags.None);
            useOverridePassword = ((fileHdr.Flags & S3KFile.FileFlags.UseOverridePassword) != S3KFile.FileFlags.None);

            calEngFuel = (S3KFuelType)fileHdr.CalEngFuel;
            // The header holds tenths, so 16 gives 1.6; GetS3000Ident reverses this.
            calEngSize = fileHdr.CalEngSize / 10.0;
            calHwFlag = fileHdr.CalHwFlag;
            calCertType = fileHdr.CalCertType;
            calVersion = fileHdr.CalVersion / 10.0;

            // The hash arrays are taken by reference, not copied.
            imagePasswordSalt = secHdr.ImagePasswdSalt;
            imagePasswordHash = secHdr.ImagePasswdHash;
            overridePasswordSalt = secHdr.OverridePasswdSalt;
            overridePasswordHash = secHdr.OverridePasswdHash;

            // Name fields are zero-padded to their stored length, so trailing NULs are trimmed. A
            // zero length gives an empty name.
            if (fileHdr.SoftwareNameLen > 0)
                softwareName = System.Text.Encoding.ASCII.GetString(file, (int)fileHdr.SoftwareNamePtr, (int)fileHdr.SoftwareNameLen).TrimEnd(new char[] { '\0' });
            else
                softwareName = "";

            // Comments are tested on the pointer, not the length: a pointer of 0 means there are
            // no comments.
            if (fileHdr.CalComentsPtr != 0)
                calComments = System.Text.Encoding.ASCII.GetString(file, (int)fileHdr.CalComentsPtr, (int)fileHdr.CalComentsLen).TrimEnd(new char[] { '\0' });
            else
                calComments = "";
        }
    }
}
