using System;
using System.Linq;
using System.Collections.Generic;

namespace SelleZo.MEFI.FlashLoader
{
    /// <summary>
    /// Contains all the information from the MEFIBoot.ROM file and allows for it to be used to flash the ECU.
    /// </summary>
    public class MEFIBoot
    {
        /// <summary>
        /// Once the constructor returns, this holds exactly two stages, so Stage1 and Stage2 can
        /// index it directly.
        /// </summary>
        private MEFIBootStage[] _stages;

        /// <summary>
        /// Gets the first staging section of the boot loader.
        /// </summary>
        public MEFIBootStage Stage1 { get { return _stages[0]; } }

        /// <summary>
        /// Gets the second staging section of the boot loader.
        /// </summary>
        public MEFIBootStage Stage2 { get { return _stages[1]; } }

        /// <summary>
        /// Constructs a new BootLoader object from the specified byte array containing the contents of the boot file.
        /// </summary>
        /// <param name="fileData">A byte array containing the boot file contents.</param>
        public MEFIBoot(byte[] fileData)
        {
            // Any failure below is rethrown as ERR_FLASH_INVALIDBOOT with the original as inner
            // exception. This includes a read past the end of a short array.
            try
            {
                BootFileHeader fh = BootFileHeader.FromBytes(fileData);

                // Only two stages are accepted, matching the Stage1 and Stage2 accessors.
                if (fh.BootFileID != 0x544F4F42u || fh.NumberOfStages != 2)
                    throw new Exception(RES.ERR_FLASH_INVALIDBOOT);

                List<MEFIBootStage> stages = new List<MEFIBootStage>();
                // Parsing starts right after the 8-byte file header. Each stage is a 12-byte
                // section header followed by its data.
                uint offset = 8;
                for (int i = 0; i < fh.NumberOfStages; i++)
                {
                    BootFileSectionHeader sh = BootFileSectionHeader.FromBytes(fileData, offset);
                    // Example: stage 1 header at 8 puts its data at 20. With a length of 256, the
                    // stage 2 header is at 276 and its data at 288.
                    offset += 12;

                    byte[] stageData = new byte[sh.BootLength];
                    // A length running past the end of fileData throws here. The data is copied
                    // into a new array, so each stage is independent of fileData.
                    Array.Copy(fileData, (int)offset, stageData, 0, (int)sh.BootLength);

                    stages.Add(new MEFIBootStage(sh, stageData));
                    offset += sh.BootLength;
                }

                _stages = stages.ToArray();
            }
            catch (Exception ex)
            {
                throw new Exception(RES.ERR_FLASH_INVALIDBOOT, ex);
            }
        }

        /// <summary>
        /// Internal representation of the file section header of a boot file stage (all integers little-endian).
        /// </summary>
        internal struct BootFileSectionHeader
        {
            public const int HeaderByteLength = 12;

            /// <summary>
            /// Address at which the bootload section is loaded into target memory
            /// </summary>
            public uint LoadAddress;

            /// <summary>
            /// Length of the bootload section in bytes.
            /// </summary>
            public uint BootLength;

            /// <summary>
            /// Specifies the nature of commands used to load the bootloader.
            /// </summary>
            public BootLoadMethod LoadMethod;

            /// <summary>
            /// Reads three little-endian uint fields, so the caller must leave 12 bytes available
            /// from offset.
            /// </summary>
            public static BootFileSectionHeader FromBytes(byte[] boot, uint offset)
            {
                BootFileSectionHeader fs;

                // Little-endian: bytes 00 10 00 00 give 0x1000.
                fs.LoadAddress = (uint)((boot[offset]) | (boot[offset + 1] << 8) | (boot[offset + 2] << 16) | (boot[offset + 3] << 24));
                fs.BootLength = (uint)((boot[offset + 4]) | (boot[offset + 5] << 8) | (boot[offset + 6] << 16) | (boot[offset + 7] << 24));

                uint method = (uint)((boot[offset + 8]) | (boot[offset + 9] << 8) | (boot[offset + 10] << 16) | (boot[offset + 11] << 24));
                // The raw value is cast without a range check. Since BootLoadMethod has no
                // explicit values, 0 gives MemoryAccessCommands and 1 CustomBootLoadCommand, and
                // reordering that enum changes the meaning.
                fs.LoadMethod = (BootLoadMethod)method;

                return fs;
            }
        }

        /// <summary>
        /// Internal representation of the file header of a boot file (all integers little-endian).
        /// </summary>
        internal struct BootFileHeader
        {
            public const int HeaderByteLength = 8;

            /// <summary>
            /// A constant value to confirm this is a MEFI bootloader file. Should be 'BOOT'.
            /// </summary>
            public uint BootFileID;

            /// <summary>
            /// Specifies the number of stages contained in the bootload.
            /// </summary>
            public uint NumberOfStages;

            /// <summary>
            /// Needs at least 8 bytes and rejects any file ID other than the expected constant.
            /// </summary>
            public static BootFileHeader FromBytes(byte[] boot)
            {
                BootFileHeader fh;

                fh.BootFileID = (uint)((boot[0]) | (boot[1] << 8) | (boot[2] << 16) | (boot[3] << 24));
                fh.NumberOfStages = (uint)((boot[4]) | (boot[5] << 8) | (boot[6] << 16) | (boot[7] << 24));

                if (fh.BootFileID != 0x544F4F42u)
                    throw new Exception(RES.ERR_FLASH_INVALIDBOOT);

                return fh;
            }
        }

        /// <summary>
        /// Specifies the load method of the boot to be used when flashing.
        /// </summary>
        public enum BootLoadMethod
        {
            /// <summary>
            /// Use the standard commands.
            /// </summary>
            MemoryAccessCommands,

            /// <summary>
            /// Use the custom boot load command.
            /// </summary>
            CustomBootLoadCommand
        }

        /// <summary>
        /// Represents a single stage of boot loading on the MEFI ECU.
        /// </summary>
        public class MEFIBootStage
        {
            private BootFileSectionHeader _hdr;
            private byte[] _stageData;

            internal MEFIBootStage(BootFileSectionHeader hdr, byte[] stageData)
            {
                _hdr = hdr;
                // The array is stored as given and SectionData returns it, so changes by a caller
                // alter this stage.
                _stageData = stageData;

                if(_hdr.BootLength != stageData.Length)
                    throw new Exception(RES.ERR_FLASH_INVALIDBOOT);
            }

            /// <summary>
            /// Gets an integer representing the memory location to write data to.
            /// </summary>
            public int LoadAddress { get { return (int)_hdr.LoadAddress; } }

            /// <summary>
            /// Gets a byte array containing the flash data for this stage.
            /// </summary>
            public byte[] SectionData { get { return _stageData; } }

            /// <summary>
            /// Gets the load method for the bootloader.
            /// </summary>
            public BootLoadMethod LoadMethod { get { return _hdr.LoadMethod; } }
        }

        /// <summary>
        /// Constructs a new BootLoader object from the MEFIBoot.ROM file in the resources.
        /// </summary>
        public static MEFIBoot LoadFromResources()
        {
            // A missing or malformed MEFI_BOOT resource ends in the same ERR_FLASH_INVALIDBOOT
            // exception as bad file data.
            return new MEFIBoot(RES.MEFI_BOOT);
        }
    }
}
