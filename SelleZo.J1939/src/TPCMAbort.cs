/*
 * Transport-protocol connection-management message that aborts a transfer. It is built on an
 * 8-byte, priority-7 TP_CM payload, stores the abort reason in data byte 1, and fills bytes 2-4
 * with 0xFF.
 */
namespace SelleZo.J1939
{
    using System;
    using System.Diagnostics;
    using SelleZo.CAN;

    internal class TPCMAbort : TPControlMessage
    {
        public TPCMAbort(byte Src, byte Dest, int PGNumber, TPAbortReason Reason) :
			base(new PGN((byte)7, SelleZo.J1939.PGN.TP_CM, Src, Dest, new byte[8]))
		{
            // The null and global addresses (0xFE and above) cannot receive an abort. The check
            // runs after the base message has been built.
            if (Dest >= Address.NullAddress) throw new ArgumentException("Invalid destination address.", "Dest");

            ControlByte = TPControlByte.Abort;
            AbortReason = Reason;
            this.PGNumber = PGNumber;
        }

        public TPCMAbort(byte Dest, int PGNumber, TPAbortReason Reason) :
            this(Address.NullAddress, Dest, PGNumber, Reason)
        { }

        /// <summary>
        /// Wraps a received TP_CM group; the control byte is checked only by a debug assertion.
        /// </summary>
        internal TPCMAbort(IPGN pgn) :
            base(pgn)
        {
            System.Diagnostics.Debug.Assert(this.ControlByte == TPControlByte.Abort);
        }


        public TPAbortReason AbortReason
        {
            get
            {
                return (TPAbortReason)this.pgn.Data[1];
            }
            set
            {
                this.pgn.Data[1] = (byte)value;
            }
        }

        public override void FillReservedBytes()
        {
            this.pgn.Data[2] = 0xFF;
            this.pgn.Data[3] = 0xFF;
            this.pgn.Data[4] = 0xFF;
        }
    }

}
