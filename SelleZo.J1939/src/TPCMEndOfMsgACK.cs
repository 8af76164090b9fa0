/*
 * End-of-message acknowledgement for a transport-protocol transfer. It is built on an 8-byte,
 * priority-7 TP_CM payload holding the acknowledged length and packet count, and FillReservedBytes
 * sets byte 4 to 0xFF.
 */
namespace SelleZo.J1939
{
    using System;
    using System.Diagnostics;

    internal class TPCMEndOfMsgACK : TPControlMessage
    {
        public TPCMEndOfMsgACK(byte Src, byte Dest, int PGNumber, short DataLen) :
            base(new PGN(7, SelleZo.J1939.PGN.TP_CM, Src, Dest, new byte[8]))
        {
            // An acknowledgement must go to one node, so 0xFE and 0xFF are rejected. The check
            // runs after the base message has been built.
            if (Dest >= Address.NullAddress ) throw new ArgumentException("Invalid destination address.", "Dest");

            ControlByte = TPControlByte.EndOfMsgACK;
            DataLength = DataLen;
            this.PGNumber = PGNumber;
        }

        public TPCMEndOfMsgACK(byte Dest, int PGNumber, short DataLen) :
            this(Address.NullAddress, Dest, PGNumber, DataLen)
        { }

        /// <summary>
        /// Wraps a received group; the control byte and length checks are debug assertions only.
        /// </summary>
        internal TPCMEndOfMsgACK(IPGN pgn) :
            base(pgn)
        {
            System.Diagnostics.Debug.Assert(this.ControlByte == TPControlByte.EndOfMsgACK);
            System.Diagnostics.Debug.Assert(this.DataLength <= 1785);
            System.Diagnostics.Debug.Assert(this.NumberOfPackets == (this.DataLength + 6) / 7);
        }

        public short DataLength
        {
            get
            {
                // Reads bytes 1 (low) and 2 (high), e.g. 0x14, 0x00 gives 20.
                return (short)((int)this.pgn.Data[1] |
                               ((int)this.pgn.Data[2] << 8));
            }
            set
            {
                // The upper limit matches the 255-packet maximum at seven bytes per packet.
                if (value < 0 || value > 1785) throw new ArgumentException("Data length cannot exceed 1785 bytes.", "DataLength");

                this.pgn.Data[1] = (byte)(value & 0xFF);
                this.pgn.Data[2] = (byte)((value >> 8) & 0xFF);
                // Keeps the packet count in step with the length: 8 bytes gives 14/7 = 2 packets.
                this.pgn.Data[3] = (byte)((value + 6) / 7);
            }
        }

        public byte NumberOfPackets
        {
            get
            {
                return this.pgn.Data[3];
            }
        }

		public override void FillReservedBytes()
		{
			this.pgn.Data[4] = 0xFF;
		}
    }
}
