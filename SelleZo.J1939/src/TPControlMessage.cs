/*
 * Wraps an 8-byte TP.CM PGN so that each connection-management field reads and writes the PGN's
 * data bytes in place. FromPGN checks the number and length, then uses byte 0 to pick the
 * subclass. The send constructors fill a fresh zeroed buffer through the property setters. The
 * parsing constructors only assert the layout in debug builds.
 */
using System;
using System.Diagnostics;

namespace SelleZo.J1939
{
     abstract class TPControlMessage
    {
        /// <summary>
        /// The wrapped PGN's data is the message itself, so every setter changes the PGN that will
        /// be sent.
        /// </summary>
        protected IPGN pgn;

        /// <summary>
        /// TPManager.SendPGN calls this before transmitting, so that padding bytes get their fixed
        /// values.
        /// </summary>
        public abstract void FillReservedBytes();

        protected TPControlMessage(IPGN pgn)
        {
            this.pgn = pgn;
            if (pgn.Data.Length != 8)
            {
                throw new ArgumentException("PGN data length must be 8", "pgn");
            }
        }

        public IPGN PGN
        {
            get { return this.pgn; }
        }

        public TPControlByte ControlByte
        {
            get { return (TPControlByte)pgn.Data[0]; }
            set { pgn.Data[0] = (byte)value; }
        }

        public int PGNumber
        {
            // A 24-bit little-endian number in bytes 5 to 7: 0x012345 is stored as 0x45, 0x23,
            // 0x01.
            get { return pgn.Data[5] | (pgn.Data[6] << 8) | (pgn.Data[7] << 16); }
            set
            {
                if (value < 0 || value > 0xFFFFFF) throw new ArgumentException("Invalid PGN number.", "PGNumber");
                pgn.Data[5] = (byte)(value & 0xFF);
                pgn.Data[6] = (byte)((value >> 8) & 0xFF);
                pgn.Data[7] = (byte)((value >> 16) & 0xFF);
            }
        }

        /// <summary>
        /// Rejects null, the wrong PGN number, a length other than 8, and any control byte without
        /// a case below, each with an exception.
        /// </summary>
        public static TPControlMessage FromPGN(IPGN pgn)
        {
            if (pgn == null) throw new ArgumentNullException("pgn");
            if (pgn.Number != SelleZo.J1939.PGN.TP_CM)
            {
                throw new ArgumentException("Invalid parameter group number.", "pgn");
            }
            if (pgn.Data.Length != 8)
            {
                throw new ArgumentException("Invalid data length.", "pgn");
            }
            TPControlMessage msg = null;
            switch ((TPControlByte)pgn.Data[0])
            {
                case TPControlByte.RTS:
                    msg = new TPCMRequestToSend(pgn);
                    break;
                case TPControlByte.CTS:
                    msg = new TPCMClearToSend(pgn);
                    break;
                case TPControlByte.EndOfMsgACK:
                    msg = new TPCMEndOfMsgACK(pgn);
                    break;
                case TPControlByte.Abort:
                    msg = new TPCMAbort(pgn);
                    break;
                case TPControlByte.BAM:
                    msg = new TPCMBroadcastAnnounce(pgn);
                    break;
                default:
                    break;
            }
            if (msg == null)
            {
                throw new ArgumentException("Invalid control byte in connection management message.", "pgn");
            }
            return msg;
        }
    }

    class TPCMRequestToSend : TPControlMessage
    {
        /// <summary>
        /// The destination must be below the null address. MaxCTS defaults to 255, leaving the
        /// per-CTS limit to the receiver.
        /// </summary>
        public TPCMRequestToSend(byte Src, byte Dest, int PGNumber, short DataLen)
            : base(new PGN((byte)7, SelleZo.J1939.PGN.TP_CM, Src, Dest, new byte[8]))
        {
            if (Dest >= Address.NullAddress) throw new ArgumentException("Invalid destination address.", "Dest");
            this.ControlByte = TPControlByte.RTS;
            this.DataLength = DataLen;
            this.MaxCTS = 0xFF;
            this.PGNumber = PGNumber;
        }

        /// <summary>
        /// Sends from the null address.
        /// </summary>
        public TPCMRequestToSend(byte Dest, int PGNumber, short DataLen)
            : this(Address.NullAddress, Dest, PGNumber, DataLen) { }

        /// <summary>
        /// Used for incoming frames; the checks are assertions only, so release builds accept any
        /// contents.
        /// </summary>
        internal TPCMRequestToSend(IPGN pgn)
            : base(pgn)
        {
            Debug.Assert(this.ControlByte == TPControlByte.RTS);
            Debug.Assert(this.DataLength <= 1785);
            Debug.Assert(this.NumberOfPackets == (this.DataLength + 6) / 7);
        }

        public short DataLength
        {
            get { return (short)(pgn.Data[1] | (pgn.Data[2] << 8)); }
            // Setting the length also writes the packet count into byte 3: 20 (bytes 0x14, 0x00)
            // gives 3 packets.
            set
            {
                if (value < 0 || value > 1785) throw new ArgumentException("Data length cannot exceed 1785 bytes.", "DataLength");
                pgn.Data[1] = (byte)(value & 0xFF);
                pgn.Data[2] = (byte)((value >> 8) & 0xFF);
                pgn.Data[3] = (byte)((value + 6) / 7);
            }
        }

        public byte NumberOfPackets
        {
            get { return pgn.Data[3]; }
        }

        public byte MaxCTS
        {
            get { return pgn.Data[4]; }
            set { pgn.Data[4] = value; }
        }

        public override void FillReservedBytes()
        { 
            // No reserved bytes in RTS
        }
    }

    /// <summary>
    /// Byte 1 is the number of packets granted and byte 2 the one-based packet to resume from.
    /// Bytes 3 and 4 are padded with 0xFF.
    /// </summary>
    class TPCMClearToSend : TPControlMessage
    {
        public TPCMClearToSend(byte Src, byte Dest, int PGNumber, byte NextPacket, byte NumberToSend)
            : base(new PGN((byte)7, SelleZo.J1939.PGN.TP_CM, Src, Dest, new byte[8]))
        {
            if (Dest >= Address.NullAddress) throw new ArgumentException("Invalid destination address.", "Dest");
            this.ControlByte = TPControlByte.CTS;
            this.NextPacket = NextPacket;
            this.NumberOfPacketsToSend = NumberToSend;
            this.PGNumber = PGNumber;
        }

        public TPCMClearToSend(byte Dest, int PGNumber, byte NextPacket, byte NumberToSend)
            : this(Address.NullAddress, Dest, PGNumber, NextPacket, NumberToSend) { }

        internal TPCMClearToSend(IPGN pgn)
            : base(pgn)
        {
            Debug.Assert(this.ControlByte == TPControlByte.CTS);
            Debug.Assert(pgn.Data[3] == 0xFF);
            Debug.Assert(pgn.Data[4] == 0xFF);
        }

        public byte NumberOfPacketsToSend
        {
            get { return pgn.Data[1]; }
            set { pgn.Data[1] = value; }
        }

        public byte NextPacket
        {
            get { return pgn.Data[2]; }
            set { pgn.Data[2] = value; }
        }

        public override void FillReservedBytes()
        {
            pgn.Data[3] = 0xFF;
            pgn.Data[4] = 0xFF;
        }
    }
}
