using System;

/* Enum for AFS-Image file Headers Structure */
namespace SelleZo.AFS.AFSFile {
    /// <summary>
    /// Ident number for the AFS Image
    /// </summary>
    internal enum FileIdent: uint {
        /// <summary>
        /// AFSI
        /// </summary>
        AFSImage = 0x49534641
    }

    /// <summary>
    /// Members of Flags enums are tested bit by bit, so every new value must be a distinct single
    /// bit.
    /// </summary>
    [Flags]
    internal enum SecureFlags : uint {
        None = 0x00
    }

    [Flags]
    internal enum SectionFlags : uint {
        None = 0x00,
        /// <summary>
        /// Marks a section whose data went through RLEncoder.
        /// </summary>
        RLEReduced = 0x01,
    }

    [Flags]
    internal enum FileFlags : uint {
        /// <summary>
        /// AFSImageInfo.ReadFromHeaders tests each of these bits on its own, so they may be set in
        /// any combination.
        /// </summary>
        None = 0x00,
        UseImagePassword = 0x01,
        UseOverridePassword = 0x02,
        Encrypted = 0x04
    }

    [Flags]
    internal enum SoftwareFlags : uint {
        None = 0x00,
        AllowCalOnly = 0x01,
    }

    /// <summary>
    /// A plain selector rather than flags: exactly one value applies at a time.
    /// </summary>
    internal enum SecureType : uint {
        None = 0,
        DESEncrypted = 1
    }
}
