/*
 * Broadcast announce message for a multi-packet transfer to the global address 0xFF. It records
 * the total payload length and the derived packet count in a priority-7 TP_CM payload, and
 * FillReservedBytes sets byte 4 to 0xFF.
 */
namespace SelleZo.J1939
{
    using System;
    using System.Diagnostics;

    internal class TPCMBroadcastAnnounce : TPControlMessage
    {
        public TPCMBroadcastAnnounce(byte Src, int PGNumber, short DataLen) :
            base(new PGN(7, SelleZo.J1939.PGN.TP_CM, Src, 0xFF, new byte[8]))
        {
            ControlByte = TPControlByte.BAM;
            DataLength = DataLen;
            this.PGNumber = PGNumber;
        }

        public TPCMBroadcastAnnounce(int PGNumber, short DataLen) :
            this(Address.NullAddress, PGNumber, DataLen)
        { }

        /// <summary>
        /// Wraps a received group; destination, control byte, length and packet count are checked
        /// only in debug builds.
        /// </summary>
        internal TPCMBroadcastAnnounce(IPGN pgn) :
            base(pgn)
        {
            System.Diagnostics.Debug.Assert(this.PGN.Destination == 0xFF);
            System.Diagnostics.Debug.Assert(this.ControlByte == TPControlByte.BAM);
            System.Diagnostics.Debug.Assert(this.DataLength <= 1785);
            System.Diagnostics.Debug.Assert(this.NumberOfPackets == (this.DataLength + 6) / 7);
        }

        public short DataLength
        {
            get
            {
                // The length is little-endian in bytes 1 and 2.
                return (short)((int)this.pgn.Data[1] |
                               ((int)this.pgn.Data[2] << 8));
            }
            set
            {
                // 1785 is seven bytes times 255 packets, the most that the one-byte packet count
                // can describe.
                if (value < 0 || value > 1785) throw new ArgumentException("Data length cannot exceed 1785 bytes.", "DataLength");

                this.pgn.Data[1] = (byte)(value & 0xFF);
                this.pgn.Data[2] = (byte)((value >> 8) & 0xFF);
                // Packet count is the length divided by 7, rounded up: 20 bytes gives 26/7 = 3
                // packets, and 1785 gives 255.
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
