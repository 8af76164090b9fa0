/*
 * Event data that carries one received parameter group, set at construction and read-only.
 */
namespace SelleZo.J1939
{
    using System;
	using System.Runtime.InteropServices;

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
	public class ReceiveEventArgs : EventArgs
    {
        private IPGN pgn;

        public IPGN PGN
        {
            get
            {
                return pgn;
            }
        }

        public ReceiveEventArgs(IPGN PGN)
        {
            pgn = PGN;
        }

    }
}
