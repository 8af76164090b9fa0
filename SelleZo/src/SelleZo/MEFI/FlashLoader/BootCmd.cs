using System;

namespace SelleZo.MEFI.FlashLoader
{
    /// <summary>
    /// A command to the boot loader. Its message data is the command byte followed by the
    /// arguments in order, addresses little-endian.
    /// </summary>
    internal abstract class BootCmd
    {
        private BootCommands _command;

        protected BootCmd(BootCommands command)
        {
            _command = command;
        }

        /// <summary>
        /// The arguments that follow the command byte.
        /// </summary>
        protected virtual byte[] GetArguments()
        {
            return new byte[0];
        }

        /// <summary>
        /// The command byte always comes first, then the arguments.
        /// </summary>
        public byte[] GetMessageData()
        {
            byte[] args = GetArguments();
            byte[] data = new byte[1 + args.Length];
            data[0] = (byte)_command;
            Array.Copy(args, 0, data, 1, args.Length);
            return data;
        }

        /// <summary>
        /// Little-endian: 0x00012345 gives 45 23 01 00.
        /// </summary>
        protected static byte[] Address(uint address)
        {
            return new byte[] { (byte)address, (byte)(address >> 8), (byte)(address >> 16), (byte)(address >> 24) };
        }
    }

    internal class BootCmdSetMTA : BootCmd
    {
        private uint _mta;

        public BootCmdSetMTA(uint mta) : base(BootCommands.SetMTA)
        {
            _mta = mta;
        }

        protected override byte[] GetArguments()
        {
            return Address(_mta);
        }
    }

    /// <summary>
    /// Writes up to 6 bytes at the current address.
    /// </summary>
    internal class BootCmdWrite : BootCmd
    {
        private byte[] _data;

        /// <summary>
        /// The data is sent as given; keeping it to 6 bytes is left to the caller.
        /// </summary>
        public BootCmdWrite(byte[] data) : base(BootCommands.Write)
        {
            _data = data;
        }

        protected override byte[] GetArguments()
        {
            return _data;
        }
    }

    internal class BootCmdRead : BootCmd
    {
        private byte _count;

        public BootCmdRead(byte count) : base(BootCommands.Read)
        {
            _count = count;
        }

        /// <summary>
        /// The count is one byte, so at most 255 per read.
        /// </summary>
        protected override byte[] GetArguments()
        {
            return new byte[] { _count };
        }
    }

    internal class BootCmdJump : BootCmd
    {
        public BootCmdJump() : base(BootCommands.Jump)
        {
        }
    }

    internal class BootCmdReset : BootCmd
    {
        public BootCmdReset() : base(BootCommands.Reset)
        {
        }
    }

    internal class BootCmdErase : BootCmd
    {
        public enum BootParamEraseAction : byte
        {
            Unlock = 0,
            Execute = 1
        }

        private BootParamEraseAction _action;
        private byte _blockStart;
        private byte _blockCount;

        /// <summary>
        /// The arguments go out as action, first block, then block count, one byte each, so block
        /// numbers run from 0 to 255.
        /// </summary>
        public BootCmdErase(BootParamEraseAction action, byte blockStart, byte blockCount) : base(BootCommands.Erase)
        {
            _action = action;
            _blockStart = blockStart;
            _blockCount = blockCount;
        }

        protected override byte[] GetArguments()
        {
            return new byte[] { (byte)_action, _blockStart, _blockCount };
        }
    }

    internal class BootCmdPrgmStart : BootCmd
    {
        private byte _blockCount;
        private uint _address;

        public BootCmdPrgmStart(byte blockCount, uint address) : base(BootCommands.PrgmStrt)
        {
            _blockCount = blockCount;
            _address = address;
        }

        /// <summary>
        /// The message is 6 bytes: the command, the block count, then the address low byte first.
        /// </summary>
        protected override byte[] GetArguments()
        {
            byte[] args = new byte[5];
            args[0] = _blockCount;
            Array.Copy(Address(_address), 0, args, 1, 4);
            return args;
        }
    }

    /// <summary>
    /// One packet of up to 6 bytes of a programming record.
    /// </summary>
    internal class BootCmdPrgmData : BootCmd
    {
        private byte _sequence;
        private byte[] _data;

        public BootCmdPrgmData(byte sequence, byte[] data) : base(BootCommands.PrgmData)
        {
            _sequence = sequence;
            _data = data;
        }

        /// <summary>
        /// The sequence byte precedes the data, so 6 data bytes make an 8-byte message. A null data
        /// array throws only here, when the message is built, not in the constructor.
        /// </summary>
        protected override byte[] GetArguments()
        {
            byte[] args = new byte[1 + _data.Length];
            args[0] = _sequence;
            Array.Copy(_data, 0, args, 1, _data.Length);
            return args;
        }
    }

    internal class BootCmdPrgmExec : BootCmd
    {
        public BootCmdPrgmExec() : base(BootCommands.PrgmExec)
        {
        }
    }

    internal class BootCmdChecksum : BootCmd
    {
        public enum BootParamChecksumZone : byte
        {
            Code = 0,
            Calibration = 1
        }

        private BootParamChecksumZone _zone;

        public BootCmdChecksum(BootParamChecksumZone zone) : base(BootCommands.Checksum)
        {
            _zone = zone;
        }

        protected override byte[] GetArguments()
        {
            return new byte[] { (byte)_zone };
        }
    }

    internal class BootCmdSetEtatUCE : BootCmd
    {
        public BootCmdSetEtatUCE() : base(BootCommands.SetEtatUCE)
        {
        }
    }

    internal class BootCmdStatusRqst : BootCmd
    {
        public BootCmdStatusRqst() : base(BootCommands.Status)
        {
        }
    }

    internal class BootCmdGetID : BootCmd
    {
        public BootCmdGetID() : base(BootCommands.GetID)
        {
        }
    }
}
