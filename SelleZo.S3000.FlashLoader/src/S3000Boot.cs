using System;
using System.IO;

using SelleZo.MEFI.FlashLoader;

namespace SelleZo.S3000.FlashLoader
{
    /// <summary>
    /// Contains all the information from the S3000Boot.ROM file and allows for it to be used to flash the ECU.
    /// The file has MEFIBoot's format: a "BOOT" header with the number of stages, then each stage as a
    /// 12-byte header (load address, length, load method; little-endian) followed by its data.
    /// </summary>
    public class S3000Boot
    {
        private S3000BootStage[] _stages;

        /// <summary>
        /// Gets the first staging section of the boot loader.
        /// </summary>
        public S3000BootStage Stage1 { get { return _stages[0]; } }

        /// <summary>
        /// Gets the second staging section of the boot loader.
        /// </summary>
        public S3000BootStage Stage2 { get { return _stages[1]; } }

        /// <summary>
        /// Constructs a new boot loader object from the specified byte array containing the contents of the boot file.
        /// </summary>
        /// <param name="fileData">A byte array containing the boot file contents.</param>
        public S3000Boot(byte[] fileData)
        {
            try
            {
                // The same file format as MEFIBoot's, read with its header structs.
                MEFIBoot.BootFileHeader fh = MEFIBoot.BootFileHeader.FromBytes(fileData);
                if (fh.NumberOfStages != 2)
                    throw new Exception(RES.ERR_FLASH_INVALIDBOOT);

                _stages = new S3000BootStage[fh.NumberOfStages];
                uint offset = MEFIBoot.BootFileHeader.HeaderByteLength;
                for (int i = 0; i < fh.NumberOfStages; i++)
                {
                    MEFIBoot.BootFileSectionHeader sh = MEFIBoot.BootFileSectionHeader.FromBytes(fileData, offset);
                    offset += MEFIBoot.BootFileSectionHeader.HeaderByteLength;

                    byte[] stageData = new byte[sh.BootLength];
                    Array.Copy(fileData, (int)offset, stageData, 0, stageData.Length);
                    _stages[i] = new S3000BootStage((int)sh.LoadAddress, stageData, (BootLoadMethod)sh.LoadMethod);
                    offset += sh.BootLength;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(RES.ERR_FLASH_INVALIDBOOT, ex);
            }
        }

        /// <summary>
        /// Specifies the load method of the boot to be used when flashing.
        /// </summary>
        public enum BootLoadMethod
        {
            /// <summary>
            /// Use the J1939 memory access commands (DM14/DM15/DM16).
            /// </summary>
            MemoryAccess,

            /// <summary>
            /// Use the custom boot load command.
            /// </summary>
            CustomBootLoadCommand
        }

        /// <summary>
        /// Represents a single stage of boot loading on the S3000 ECU.
        /// </summary>
        public class S3000BootStage
        {
            private int _loadAddress;
            private byte[] _stageData;
            private BootLoadMethod _loadMethod;

            internal S3000BootStage(int loadAddress, byte[] stageData, BootLoadMethod loadMethod)
            {
                _loadAddress = loadAddress;
                _stageData = stageData;
                _loadMethod = loadMethod;
            }

            /// <summary>
            /// Gets an integer representing the memory location to write data to.
            /// </summary>
            public int LoadAddress { get { return _loadAddress; } }

            /// <summary>
            /// Gets a byte array containing the flash data for this stage.
            /// </summary>
            public byte[] SectionData { get { return _stageData; } }

            /// <summary>
            /// Gets the load method for the bootloader.
            /// </summary>
            public BootLoadMethod LoadMethod { get { return _loadMethod; } }
        }

        /// <summary>
        /// Constructs a new boot loader object from the S3000Boot.ROM file in the resources.
        /// </summary>
        public static S3000Boot LoadFromResources()
        {
            using (Stream rom = typeof(S3000Boot).Assembly.GetManifestResourceStream("SelleZo.S3000.FlashLoader.S3000Boot.ROM"))
            {
                byte[] fileData = new byte[rom.Length];
                rom.Read(fileData, 0, fileData.Length);
                return new S3000Boot(fileData);
            }
        }
    }
}
