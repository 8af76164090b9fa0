using System;

namespace SelleZo.S3000.S3KFile
{
    internal enum FileIdent : uint { S3KImage = 0x494B3353 /* S3KI */ };

    [Flags]
    internal enum SoftwareFlags : uint
    {
        None = 0x00000000,
        AllowCalOnly = 0x00000001,
    };

    [Flags]
    internal enum FileFlags : uint
    {
        None = 0x00000000,
        UseImagePassword = 0x00000001,
        UseOverridePassword = 0x00000002,
        Encrypted = 0x00000004
    }
}
