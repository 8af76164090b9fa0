using System;
using System.Text;
using System.Security.Cryptography;
using SelleZo.AFS.AFSFile;

namespace SelleZo.AFS {

    /// <summary>
    /// Information about an AFS Image file
    /// </summary>
    public class AFSImageInfo {

        // Binary information
        private string softwareName;
        private string calComments;
        private string ecmType;
        private bool allowCalOnly;
        private uint softwareVersion;
        private bool encrypted;

        private bool useImagePassword;
        private bool useOverridePassword;

        private UInt16 overridePasswordSalt;
        private byte[] overridePasswordHash;
        private UInt16 imagePasswordSalt;
        private byte[] imagePasswordHash;

        // Basic info required to build info block
        private AFSFuelType calEngFuel;
        private double calEngSize;
        private byte CalHwVersion;
        private byte calCertType;
        private byte[] calVersion;
        private byte[] checkSum;

        /// <summary>
        /// One generator per instance, used only to draw password salts.
        /// </summary>
        private RandomNumberGenerator rnd = RandomNumberGenerator.Create();

        /// <summary>
        /// Returns two random bytes as a little-endian value. For example, bytes {0x34, 0x12} give
        /// 0x1234.
        /// </summary>
        private ushort NewSalt() {
            byte[] b = new byte[2];
            rnd.GetBytes(b);
            return (ushort)(b[0] | (b[1] << 8));
        }

        #region Constructors

        /// <summary>
        /// Hashing the empty string fills both hash fields with a fresh salt, so the Check methods
        /// never see a null hash. Until another password is set or headers are read, an empty
        /// password checks as true.
        /// </summary>
        public AFSImageInfo() {
            // Make sure they are NOT null.
            ImagePassword = string.Empty;
            OverridePassword = string.Empty;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Software Name
        /// </summary>
        public string SoftwareName {
            get {
                return softwareName;
            }
            set {
                softwareName = value;
            }
        }
        /// <summary>
        /// Calibration Comments
        /// </summary>
        public string CalComments {
            get {
                return calComments;
            }
            set {
                calComments = value;
            }
        }
        /// <summary>
        /// Calibration Version
        /// </summary>
        public byte[] CalVersion {
            get {
                return calVersion;
            }
            set { calVersion = value; }
        }
        /// <summary>
        /// If the Calibration can be program by itself
        /// </summary>
        public bool AllowCalOnly {
            get {
                return allowCalOnly;
            }
            set {
                allowCalOnly = value;
            }
        }
        /// <summary>
        /// Software version
        /// </summary>
        public int SoftwareVersion {
            // The uint is exposed as int, so versions above int.MaxValue read as negative. The
            // setter casts back to the same bits.
            get {
                return (int)softwareVersion;
            }
            set {
                softwareVersion = (uint)value;
            }
        }
        /// <summary>
        /// If the Image is Encrypted
        /// </summary>
        public bool Encrypted {
            get {
                return encrypted;
            }
            set {
                encrypted = value;
            }
        }
        /// <summary>
        /// If the Image has password check enabled
        /// </summary>
        public bool UseImagePassword {
            get {
                return useImagePassword;
            }
            set {
                useImagePassword = value;
            }
        }
        /// <summary>
        /// If Image has override password check enabled
        /// </summary>
        public bool UseOverridePassword {
            get {
                return useOverridePassword;
            }
            set {
                useOverridePassword = value;
            }
        }
        /// <summary>
        /// Set Image password
        /// </summary>
        public string ImagePassword {
            // Write-only. Every set draws a new salt and replaces both salt and hash, so setting
            // the same password twice gives different hashes.
            set {
                imagePasswordSalt = NewSalt();
                PasswordManager.HashPassword(value, imagePasswordSalt, out imagePasswordHash);
            }
        }
        /// <summary>
        /// Image password salt
        /// </summary>
        public Int16 ImagePasswordSalt {
            // Int16 view of the stored UInt16 salt. For example, 0xFFFF reads as -1, and setting
            // -1 stores 0xFFFF again.
            get {
                return (Int16)imagePasswordSalt;
            }
            set {
                imagePasswordSalt = (UInt16)value;
            }
        }
        /// <summary>
        /// Image password hash
        /// </summary>
        public byte[] ImagePasswordHash {
            // The caller gets the stored array itself, so changing its bytes changes the hash used
            // by CheckImagePassword.
            get {
                return imagePasswordHash;
            }
            set {
                imagePasswordHash = value;
            }
        }
        /// <summary>
        /// Set image override password
        /// </summary>
        public string OverridePassword {
            set {
                overridePasswordSalt = NewSalt();
                PasswordManager.HashPassword(value, overridePasswordSalt, out overridePasswordHash);
            }
        }
        /// <summary>
        /// ECM Type
        /// </summary>
        public string ECMType {
            get {
                return ecmType;
            }
            set {
                ecmType = value;
            }
        }
        /// <summary>
        /// Image override password salt
        /// </summary>
        public Int16 OverridePasswordSalt {
            get {
                return (Int16)overridePasswordSalt;
            }
            set {
                overridePasswordSalt = (UInt16)value;
            }
        }
        /// <summary>
        /// Image override password hash
        /// </summary>
        public byte[] OverridePasswordHash {
            get {
                return overridePasswordHash;
            }
            set {
                overridePasswordHash = value;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Check if the given password match the Image password
        /// </summary>
        public bool CheckImagePassword(string password) {
            // Uses whichever salt and hash are current: from the constructor, the ImagePassword
            // setter, explicit property sets, or ReadFromHeaders.
            return PasswordManager.CheckPassword(imagePasswordHash, imagePasswordSalt, password);
        }

        /// <summary>
        /// Check if the given password match the override password
        /// </summary>
        public bool CheckOverridePassword(string password) {
            return PasswordManager.CheckPassword(overridePasswordHash, overridePasswordSalt, password);
        }

        #region AFS Ident related members

        /// <summary>
        /// The fuel used by the ECM
        /// </summary>
        public AFSFuelType FuelType {
            get {
                return calEngFuel;
            }
            set {
                calEngFuel = value;
            }
        }
        /// <summary>
        /// Engine size used by the ECM
        /// </summary>
        public double EngineSize {
            get {
                return calEngSize;
            }
            set {
                calEngSize = value;
            }
        }
        /// <summary>
        /// Hardware version for the image
        /// </summary>
        public byte HardwareVersion {
            get {
                return CalHwVersion;
            }
            set {
                CalHwVersion = value;
            }
        }
        /// <summary>
        /// Type of Certification used
        /// </summary>
        public byte CertType {
            get {
                return calCertType;
            }
            set {
                calCertType = value;
            }
        }
        /// <summary>
        /// Checksum applied to Af Image
        /// </summary>
        public byte[] CheckSum {
            get {
                return checkSum;
            }
            set {
                checkSum = value;
            }
        }
        /// <summary>
        /// Build an AFS calibration ident from this image information
        /// </summary>
        /// <returns>A AFSIdent (cal_ident) structure with information of calibration, for faster recognition of ECU and his capabilities.</returns>
        public AFSCalibrationIdent GetAFSIdent() {
            // Engine size is packed in tenths of a unit into one byte. For example, 1.6 becomes
            // 16, and the cast truncates toward zero. Only sizes from 0 to 25.5 fit. chksum and
            // ecuver are always fixed at -1 and 0xFF.
            AFSCalibrationIdent ident;
            ident.chksum = -1;
            ident.calid = CalVersion;
            ident.softid = (int)SoftwareVersion;
            ident.engsize = (byte)(EngineSize * 10);
            ident.fueltype = (byte)FuelType;
            ident.hardware = HardwareVersion;
            ident.cert = CertType;
            ident.ecuver = 0xFF;
            return ident;
        }
        #endregion

        public void ReadFile(string file) {
            ReadFile(System.IO.File.ReadAllBytes(file));
        }

        public void ReadFile(byte[] file) {
            AFSImageHeader fileHdr;
            AFSSecurityHeader secHdr;

            // Headers are parsed first, because the name and comment fields are read from the same
            // buffer at offsets taken from the header.
            AFSImage.GetFileHeaders(file, out fileHdr, out secHdr);

            ReadFromHeaders(file, fileHdr, secHdr);
        }

        #endregion

        internal void ReadFromHeaders(byte[] file, AFSImageHeader fileHdr, AFSSecurityHeader secHdr) {
            // Only the known flag bits are decoded; any other bits in the header are ignored.
            this.allowCalOnly = ((fileHdr.SoftwareFlags & SoftwareFlags.AllowCalOnly) != 0);
            this.softwareVersion = fileHdr.SoftwareVersion;
            this.encrypted = ((fileHdr.Flags & FileFlags.Encrypted) != 0);
            this.useImagePassword = ((fileHdr.Flags & FileFlags.UseImagePassword) != 0);
            this.useOverridePassword = ((fileHdr.Flags & FileFlags.UseOverridePassword) != 0);

            // Raw byte cast: codes not listed in AFSFuelType are kept as numeric values.
            this.calEngFuel = (AFSFuelType)fileHdr.CalEngFuel;
            // Inverse of the packing in GetAFSIdent. For example, a stored 16 gives 1.6.
            this.calEngSize = fileHdr.CalEngSize / 10.0;
            this.CalHwVersion = fileHdr.CalHwVersion;
            this.calCertType = fileHdr.CalCertType;
            this.calVersion = fileHdr.CalVersion;

            // Overwrites the salts and hashes made in the constructor, so later checks compare
            // against the file's passwords.
            this.imagePasswordSalt = secHdr.ImagePasswdSalt;
            this.imagePasswordHash = secHdr.ImagePasswdHash;
            this.overridePasswordSalt = secHdr.OverridePasswdSalt;
            this.overridePasswordHash = secHdr.OverridePasswdHash;
            this.checkSum = secHdr.CheckSum;

            // The name is detected by its length but the comments by their pointer. Offset and
            // length must lie inside the buffer or GetString throws. Trailing NULs are stripped so
            // zero-padded fields become plain text.
            if (fileHdr.SoftwareNameLen > 0)
                softwareName = Encoding.ASCII.GetString(file, (int)fileHdr.SoftwareNamePtr, (int)fileHdr.SoftwareNameLen).TrimEnd('\0');
            else
                softwareName = "";

            if (fileHdr.CalComentsPtr != 0)
                calComments = Encoding.ASCII.GetString(file, (int)fileHdr.CalComentsPtr, (int)fileHdr.CalComentsLen).TrimEnd('\0');
            else
                calComments = "";
        }
    }
}
