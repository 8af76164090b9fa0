/*
 * Reads and writes S3K image files. Each file holds a 60-byte header, an optional software name
 * and comment string, a 64-byte security header, a table of section headers and the RLE-encoded
 * section data, with every part starting on an 8-byte boundary. ReadFile parses the headers,
 * checks the password, decrypts from SectionPtr onward when needed, decodes each section into
 * Sections and then checks an MD5 digest. WriteFile computes every offset first, builds the plain
 * image with MakeImage, stores its MD5 in the security header, then encrypts from SectionPtr
 * onward. Both directions build the image with MakeImage, so the digest check passes only when
 * re-encoding reproduces the stored bytes.
 */
using System;
using System.Text;

namespace SelleZo.S3000
{
    /// <summary>
    /// Defines a S3000 k-Image.
    /// </summary>
    public class S3KImage
    {
        /// <summary>
        /// Settings and password hashes, filled from the headers on read and turned back into
        /// header fields on write.
        /// </summary>
        private S3KImageInfo info;
        /// <summary>
        /// Its Add method keeps the collection sorted by address and free of overlaps, so index
        /// order is address order.
        /// </summary>
        private S3KSectionCollection sections;
        
        /// <summary>
        /// Gets information about the k-image.
        /// </summary>
        public S3KImageInfo ImageInfo
        {
            get { return info; }
        }

        /// <summary>
        /// Gets the individual sections in the k-image.
        /// </summary>
        public S3KSectionCollection Sections
        {
            get { return sections; }
        }

        /// <summary>
        /// Creates a new, empty k-image.
        /// </summary>
        public S3KImage()
        {
            info = new S3KImageInfo();
            sections = new S3KSectionCollection();
        }
        
        /// <summary>
        /// Loads a k-image from the specified file, using the specified password
        /// to unencrypt it if neccessary.
        /// </summary>
        /// <param name="file">Name of the file on disk.</param>
        /// <param name="password">Password to unencrypt image with.</param>
        /// <exception cref="Exception">Raised if invalid file format or bad password.</exception>
        public void ReadFile(string file, string password)
        {
            ReadFile(System.IO.File.ReadAllBytes(file), password);
        }

        /// <summary>
        /// Loads a k-image from the specified stream, using the specified password
        /// to unencrypt it if neccessary.
        /// </summary>
        /// <param name="file">Stream to read file from.</param>
        /// <param name="password">Password to unencrypt image with.</param>
        /// <exception cref="Exception">Raised if invalid file format or bad password.</exception>
        public void ReadFile(System.IO.Stream file, string password)
        {
            // Takes the bytes from the stream's current position to its end.
            byte[] dataIn = new byte[file.Length - file.Position];
            file.Read(dataIn, 0, dataIn.Length);
            ReadFile(dataIn, password);
        }

        /// <summary>
        /// Loads a k-image from the specified byte array, using the specified password
        /// to unencrypt it if neccessary.
        /// </summary>
        /// <param name="file">Byte array to read file from.</param>
        /// <param name="password">Password to unencrypt image with.</param>
        /// <exception cref="Exception">Raised if invalid file format or bad password.</exception>
        public void ReadFile(byte[] file, string password)
        {
            S3KFile.S3KImageHeader fileHdr;
            S3KFile.S3KSecurityHeader secHdr;

            // Header parsing and validation are shared with S3KImageInfo.ReadFile.
            GetFileHeaders(file, out fileHdr, out secHdr);
            info.ReadFromHeaders(file, fileHdr, secHdr);
            
            byte[] dataIn;
            if (secHdr.Type == S3KFile.SecureType.DESEncrypted)
            {
                // The password is checked against the stored hash only when the image-password
                // flag is set. Otherwise the given password goes straight to decryption.
                if ((fileHdr.Flags & S3KFile.FileFlags.UseImagePassword) != S3KFile.FileFlags.None)            
                {
                    if (!PasswordManager.CheckPassword(secHdr.ImagePasswdHash, secHdr.ImagePasswdSalt, password))
                        throw new Exception("Invalid password.");
                }
                // The decrypted buffer starts at SectionPtr, so every file offset below is reduced
                // by SectionPtr to index into it.
                dataIn = DESEncrypter.Decrypt(password, file, (int)fileHdr.SectionPtr, file.Length - (int)fileHdr.SectionPtr);
            }
            else
            {
                dataIn = new byte[file.Length - (int)fileHdr.SectionPtr];
                Array.Copy(file, fileHdr.SectionPtr, dataIn, 0, dataIn.Length);
            }

            S3KFile.S3KSectionHeader[] sectHdr = new S3KFile.S3KSectionHeader[fileHdr.SectionCount];
            byte[][] sectData = new byte[fileHdr.SectionCount][];
            // The section table sits at the start of that buffer, one 24-byte entry per section.
            for (int i = 0; i < fileHdr.SectionCount; i++)
            {
                int sOffs = i * 24;
                sectHdr[i] = S3KFile.S3KSectionHeader.FromBytes(dataIn, sOffs, 24);
                // An RLE section must decode to exactly Length bytes. A plain section must be
                // stored at its full length.
                if ((sectHdr[i].Flags & S3KFile.SectionFlags.RLEReduced) != S3KFile.SectionFlags.None)
                {
                    sectData[i] = RLEncoder.Decode(dataIn, (int)(sectHdr[i].FileOffset - fileHdr.SectionPtr), (int)sectHdr[i].FileLength);
                    if (sectData[i].Length != sectHdr[i].Length)
                        throw new Exception("Section in S3K image has invalid compressed data.");
                }
                else
                {
                    if (sectHdr[i].FileLength != sectHdr[i].Length)
                        throw new Exception("Found a compressed section in S3K image with unknown compression method.");
                    sectData[i] = new byte[sectHdr[i].Length];
                    Array.Copy(dataIn, sectHdr[i].FileOffset - fileHdr.SectionPtr, sectData[i], 0, sectData[i].Length);
                }

                // Sections are added to the existing collection, so reading into an image that
                // already holds an overlapping address range throws.
                Sections.Add(new S3KSection((int)sectHdr[i].Address, (int)sectHdr[i].Length, sectData[i]));
            }

            // The digest is recomputed by rebuilding the plain image from the parsed parts, then
            // compared byte by byte with the stored FileHash.
            byte[] digest = ComputeDigest(fileHdr, secHdr, info, sectHdr, sectData);

            if (digest.Length != secHdr.FileHash.Length) throw new Exception("Image checksum error.");
            for (int i = 0; i < digest.Length; i++)
                if (!digest[i].Equals(secHdr.FileHash[i])) throw new Exception("Image checksum error.");
        }

        /// <summary>
        /// Hashes the image the way WriteFile hashed it: same layout, a zeroed FileHash in the
        /// security header, and no encryption.
        /// </summary>
        private byte[] ComputeDigest(S3KFile.S3KImageHeader fileHdr, S3KFile.S3KSecurityHeader secHdr, S3KImageInfo info, S3KFile.S3KSectionHeader[] sect, byte[][] sectData)
        {
            System.IO.MemoryStream mem = new System.IO.MemoryStream();

            // Clone supplies a zeroed FileHash and leaves the header passed in unchanged.
            S3KFile.S3KSecurityHeader sectHdr = (S3KFile.S3KSecurityHeader)secHdr.Clone();
            sectHdr.FileHash = new byte[16];

            MakeImage(mem, fileHdr, sectHdr, info, sect, sectData);
            
            byte[] dataIn = new byte[mem.Length];
            mem.Seek(0, System.IO.SeekOrigin.Begin);
            mem.Read(dataIn, 0, dataIn.Length);
            
            mem.Close();
            return System.Security.Cryptography.MD5.Create().ComputeHash(dataIn);
        }

        /// <summary>
        /// Saves the current image to the specified file.
        /// </summary>
        /// <param name="fileName">The file to save to.</param>
        /// <param name="password">The password to encrypt the image with (if encryption is required).</param>
        /// <exception cref="Exception">Raised if the password is invalid.</exception>
        public void WriteFile(string fileName, string password)
        {
            // Writing needs the image password even when UseImagePassword is off. A new
            // S3KImageInfo holds the hash of an empty string.
            if (!info.CheckImagePassword(password)) throw new Exception("Invalid password.");

            System.IO.MemoryStream file = new System.IO.MemoryStream();

            S3KFile.S3KImageHeader fileHdr = new S3KFile.S3KImageHeader();
            S3KFile.S3KSecurityHeader secHdr = new S3KFile.S3KSecurityHeader();
            S3KFile.S3KSectionHeader[] sect = new S3KFile.S3KSectionHeader[Sections.Count];
            byte[][] sectData = new byte[Sections.Count][];

            fileHdr.ID = S3KFile.FileIdent.S3KImage;
            fileHdr.Flags = S3KFile.FileFlags.None;
            if (info.UseImagePassword) fileHdr.Flags |= S3KFile.FileFlags.UseImagePassword;
            if (info.UseOverridePassword) fileHdr.Flags |= S3KFile.FileFlags.UseOverridePassword;
            if (info.Encrypted) fileHdr.Flags |= S3KFile.FileFlags.Encrypted;
            
            fileHdr.SoftwareFlags = S3KFile.SoftwareFlags.None;
            if (info.AllowCalOnly) fileHdr.SoftwareFlags |= S3KFile.SoftwareFlags.AllowCalOnly;
            // SoftwareVersion is stored only when AllowCalOnly is set.
            fileHdr.SoftwareVersion = (uint)(info.AllowCalOnly ? info.SoftwareVersion : 0);
            fileHdr.SoftwareNamePtr = 64;
            // String lengths count a terminating zero, so a 3-character name gives 4.
            fileHdr.SoftwareNameLen = (ushort)(info.SoftwareName.Length > 0 ? (info.SoftwareName.Length + 1) : 0);
            
            fileHdr.CalFlags = 0;
            fileHdr.CalVersion = (uint)(info.CalVersion * 10);
            fileHdr.CalEngSize = (byte)(info.EngineSize * 10);
            fileHdr.CalEngFuel = (byte)info.FuelType;
            fileHdr.CalCertType = info.CertType;
            fileHdr.CalHwFlag = info.HardwareFlag;
            // Each region starts at the next multiple of 8 after the previous one. With a
            // 3-character name and no comments, CalComentsPtr = 8*((64+4+7)/8) = 72, SecurePtr =
            // 72, and SectionPtr = 8*((72+64+7)/8) = 136.
            fileHdr.CalComentsPtr = (uint)(8 * ((ulong)(fileHdr.SoftwareNamePtr + fileHdr.SoftwareNameLen + 7) / 8));
            fileHdr.CalComentsLen = (ushort)(info.CalComments.Length > 0 ? (info.CalComments.Length + 1) : 0);

            fileHdr.SecurePtr = (uint)(8 * ((ulong)(fileHdr.CalComentsPtr + fileHdr.CalComentsLen + 7) / 8));
            fileHdr.SecureLen = 64;

            fileHdr.SectionCount = (uint)Sections.Count;
            fileHdr.SectionPtr = (uint)(8 * ((ulong)(fileHdr.SecurePtr + fileHdr.SecureLen + 7) / 8));

            // Encryption happens only when both UseImagePassword and Encrypted are set. Encrypted
            // alone sets the flag without encrypting.
            secHdr.Type = (info.UseImagePassword && info.Encrypted ? S3KFile.SecureType.DESEncrypted : S3KFile.SecureType.None);
            secHdr.Flags = S3KFile.SecureFlags.None;
            secHdr.ImagePasswdSalt = (ushort)info.ImagePasswordSalt;
            secHdr.ImagePasswdHash = info.ImagePasswordHash;
            secHdr.OverridePasswdSalt = (ushort)info.OverridePasswordSalt;
            secHdr.OverridePasswdHash = info.OverridePasswordHash;
            secHdr.FileHash = new byte[16];
            
            // Section data begins after the table, rounded up to a multiple of 8: with two
            // sections, 8*((136+48+7)/8) = 184.
            uint datOffs = (uint)(8 * ((ulong)(fileHdr.SectionPtr + 24 * fileHdr.SectionCount + 7) / 8));
            for (int i = 0; i < Sections.Count; i++)
            {
                sectData[i] = Sections[i].GetData();
                // Every section is stored RLE-encoded. FileLength must equal the size
                // RLEncoder.Encode later produces in MakeImage, because the offsets of later
                // sections are derived from it.
                sect[i].Flags = S3KFile.SectionFlags.RLEReduced;
                sect[i].Address = (uint)Sections[i].Address;
                sect[i].Length = (uint)Sections[i].Length;
                sect[i].FileLength = (uint)RLEncoder.GetReducedDataLen(sectData[i], 0, Sections[i].Length);
                sect[i].FileOffset = datOffs;
                // Each section's data starts on an 8-byte boundary.
                datOffs += (uint)(8 * ((ulong)(sect[i].FileLength + 7) / 8));
            }

            // The image is first built with an all-zero FileHash. Its MD5 is then written into the
            // security header in place, and readers recompute it the same way.
            MakeImage(file, fileHdr, secHdr, info, sect, sectData);

            byte[] dataIn = new byte[file.Length];
            file.Seek(0, System.IO.SeekOrigin.Begin);
            file.Read(dataIn, 0, dataIn.Length);
            secHdr.FileHash = System.Security.Cryptography.MD5.Create().ComputeHash(dataIn);

            file.Seek(fileHdr.SecurePtr, System.IO.SeekOrigin.Begin);
            file.Write(secHdr.ToByteArray(), 0, 64);
            file.Seek(0, System.IO.SeekOrigin.Begin);
            // Reloads the buffer so that it includes the header carrying the hash.
            file.Read(dataIn, 0, dataIn.Length);

            file.Close();

            // Encryption covers the section table and data. SectionPtr and the padded total length
            // are multiples of 8, so the DES output keeps the same size.
            if (secHdr.Type == S3KFile.SecureType.DESEncrypted)
            {
                int offset = (int)fileHdr.SectionPtr;
                int count = (int)(dataIn.Length - fileHdr.SectionPtr);
                byte[] dataOut = DESEncrypter.Encrypt(password, dataIn, offset, count);
                if (count != dataOut.Length)
                    throw new Exception ("Incorrect data size encountered after encrcyption.");
                Array.Copy(dataOut, 0, dataIn, offset, count);
            }

            using (System.IO.FileStream fileOut = new System.IO.FileStream(fileName, System.IO.FileMode.Create))
            {
                fileOut.Write(dataIn, 0, dataIn.Length);
                fileOut.Close();
            }
        }

        /// <summary>
        /// Writes the parts in file order, filling each gap up to the next pointer with zero bytes.
        /// The padding array holds 8 bytes, so every gap must be 0 to 8 bytes; a larger or negative
        /// gap makes Write throw. Offsets laid out by WriteFile keep to this.
        /// </summary>
        private void MakeImage(System.IO.Stream file, S3KFile.S3KImageHeader fileHdr, S3KFile.S3KSecurityHeader secHdr, S3KImageInfo info, S3KFile.S3KSectionHeader[] sect, byte[][] sectData)
        {
            byte[] padding = new byte[8];
            
            byte[] fh = fileHdr.ToByteArray();
            byte[] sh = secHdr.ToByteArray();

            file.Write(fh, 0, fh.Length);

            // With the writer's SoftwareNamePtr of 64, this is 4 zero bytes after the 60-byte
            // header.
            file.Write(padding, 0, (int)(fileHdr.SoftwareNamePtr - file.Position));
            if (info.SoftwareName.Length > 0) file.Write(Encoding.ASCII.GetBytes(info.SoftwareName), 0, Encoding.ASCII.GetByteCount(info.SoftwareName));
            // This zero fill also supplies the terminating zero counted in SoftwareNameLen.
            file.Write(padding, 0, (int)(fileHdr.CalComentsPtr - file.Position));
            if (info.CalComments.Length > 0) file.Write(Encoding.ASCII.GetBytes(info.CalComments), 0, Encoding.ASCII.GetByteCount(info.CalComments));
            file.Write(padding, 0, (int)(fileHdr.SecurePtr - file.Position));
            file.Write(sh, 0, sh.Length);
            file.Write(padding, 0, (int)(fileHdr.SectionPtr - file.Position));

            for (int i = 0; i < sect.Length; i++)
            {
                byte[] sh2 = sect[i].ToByteArray();
                file.Write(sh2, 0, sh2.Length);
            }

            for (int i = 0; i < sect.Length; i++)
            {
                byte[] dataIn = sectData[i];
                if ((sect[i].Flags & S3KFile.SectionFlags.RLEReduced) != S3KFile.SectionFlags.None)
                {
                    // RLE sections are encoded here rather than stored pre-encoded, so the written
                    // size is Encode's output length.
                    dataIn = RLEncoder.Encode(sectData[i], 0, sectData[i].Length);
                }

                file.Write(padding, 0, (int)(sect[i].FileOffset - file.Position));
                file.Write(dataIn, 0, dataIn.Length);
            }

            // Pads the total length to a multiple of 8, so the region from SectionPtr onward is
            // whole DES blocks.
            file.Write(padding, 0, (int)(8*((file.Position + 7) / 8) - file.Position));
        }

        /// <summary>
        /// Checks, in order, the minimum header size, the file ID, that the section table pointer
        /// lies inside the file, and a 64-byte security header, which is then read at SecurePtr.
        /// </summary>
        internal static void GetFileHeaders(byte[] file, out S3KFile.S3KImageHeader fileHdr, out S3KFile.S3KSecurityHeader secHdr)
        {
            if (file.Length < 60) throw new Exception("Not an S3K image: Invalid length.");
            fileHdr = S3KFile.S3KImageHeader.FromBytes(file, 0, 60);
            if (fileHdr.ID != S3KFile.FileIdent.S3KImage) throw new Exception("Not an S3K image: Invalid ID.");
            if (file.Length < fileHdr.SectionPtr) throw new Exception("Invalid S3K image length.");
            if (fileHdr.SecureLen != 64) throw new Exception("Invalid security header in S3K image.");
            secHdr = S3KFile.S3KSecurityHeader.FromBytes(file, (int)fileHdr.SecurePtr, (int)fileHdr.SecureLen);
        }
        
        public int GetSoftwareChecksum()
        {
            // Sections are sorted by address, so this is the second-highest section. With fewer
            // than two sections, the indexer throws.
            S3KSection section = sections[sections.Count-2];

            // The fixed ECU address becomes an index within that section. The range check keeps
            // both bytes inside the section's Length.
            int index = 456702 - section.Address;
            if (index < 0 || (index + 2) > section.Length)
                throw new Exception("Invalid S3K Image.");

            // The value is read big-endian: bytes 0x12, 0x34 give 0x1234.
            int chkSum = ((section.Data[index] << 8) + section.Data[index + 1]);
            return chkSum;
        }
    }
}
