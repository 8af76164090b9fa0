/*
 * Wraps an 8-byte TP.DT PGN: byte 0 is the packet's sequence number and bytes 1 to 7 its payload.
 * The parsing constructor checks the length and PGN number, while the building constructors fill a
 * zeroed buffer. Sequence zero is rejected only through the setter, so a parsed frame can still
 * hold it.
 */
using System;

namespace SelleZo.J1939
{
    class TPDataMessage
    {
        private IPGN pgn;

        public TPDataMessage(IPGN pgn)
        {
            if (pgn == null) throw new ArgumentNullException("pgn");
            if (pgn.Data.Length != 8) throw new ArgumentException("Invalid PGN data length.", "pgn");
            if (pgn.Number != SelleZo.J1939.PGN.TP_DT) throw new ArgumentException("PGN is not a TP.DT message.", "pgn");
            this.pgn = pgn;
        }

        public TPDataMessage(byte src, byte dest, byte seq, byte[] data)
        {
            this.pgn = new PGN((byte)7, SelleZo.J1939.PGN.TP_DT, src, dest, new byte[8]);
            this.SequenceNum = seq;
            this.Data = data;
        }

        public TPDataMessage(byte dest, byte seq, byte[] data)
            : this(Address.NullAddress, dest, seq, data)
        {
        }

        public IPGN PGN
        {
            get { return pgn; }
        }

        public byte SequenceNum
        {
            get { return pgn.Data[0]; }
            set 
            {
                if (value == 0) throw new ArgumentException("Sequence number is zero.", "SequenceNum");
                pgn.Data[0] = value; 
            }
        }

        public byte[] Data
        {
            get
            {
                // Returns a copy, so changing the array does not change the frame.
                byte[] data = new byte[7];
                Array.Copy(pgn.Data, 1, data, 0, 7);
                return data;
            }
            set
            {
                // Exactly seven bytes are required; a short last packet must be padded by the
                // caller.
                if (value.Length != 7) throw new ArgumentException("Data length must be 7", "Data.Length");
                Array.Copy(value, 0, pgn.Data, 1, 7);
            }
        }

        /// <summary>
        /// Index 0 to 6 addresses the payload, shifted one past the sequence byte.
        /// </summary>
        public byte this[int index]
        {
            get
            {
                return pgn.Data[index + 1];
            }
            set 
            {
                pgn.Data[index + 1] = value;
            }
        }
    }
}
