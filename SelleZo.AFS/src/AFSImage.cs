/*
 * Holds an AFS image as its info and its address-sorted section list, which the constructor
 * creates empty, and checks and decodes the headers at the start of an image file.
 */
using System;
using SelleZo.AFS.AFSFile;

namespace SelleZo.AFS {
    /// <summary>
    /// Defines an AFS Image
    /// </summary>
    public class AFSImage {
        private AFSImageInfo info;
        private AFSSectionCollection sections;

        /// <summary>
        /// Information about the Image
        /// </summary>
        public AFSImageInfo ImageInfo {
            get {
                return info;
            }
        }
        /// <summary>
        /// Sections of the Image
        /// </summary>
        public AFSSectionCollection Sections {
            get {
                return sections;
            }
        }

        /// <summary>
        /// Creates a new, empty Image
        /// </summary>
        public AFSImage() {
            info = new AFSImageInfo();
            sections = new AFSSectionCollection();
        }

        /// <summary>
        /// Checks in order that the file covers the main header, that the ID matches, that the file
        /// reaches SectionPtr and that the security header is exactly 64 bytes, then decodes the
        /// security header at SecurePtr. Each failure throws a plain Exception; for example, a
        /// 40-byte file fails the first check before any field is read.
        /// </summary>
        internal static void GetFileHeaders(byte[] file, out AFSImageHeader fileHdr, out AFSSecurityHeader secHdr) {
            if (file.Length < AFSImageHeader.Length) throw new Exception("Not an AFS image: Invalid length.");
            fileHdr = AFSImageHeader.FromBytes(file, 0, AFSImageHeader.Length);
            if (fileHdr.ID != FileIdent.AFSImage) throw new Exception("Not an AFS image: Invalid ID.");
            if (file.Length < fileHdr.SectionPtr) throw new Exception("Invalid AFS image length.");
            if (fileHdr.SecureLen != AFSSecurityHeader.Length) throw new Exception("Invalid security header in AFS image.");
            secHdr = AFSSecurityHeader.FromBytes(file, (int)fileHdr.SecurePtr, (int)fileHdr.SecureLen);
        }
    }
}
