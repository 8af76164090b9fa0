/*
 * Event data that carries a request: the requesting address, the addressed one and the requested
 * group number, all read-only.
 */
namespace SelleZo.J1939
{
    using System;
    using System.Runtime.InteropServices;


    [ClassInterface(ClassInterfaceType.AutoDispatch)]
	[ComVisible(true)]
    public class RequestEventArgs : EventArgs
    {
        private int number;
        private byte from;     
        private byte to;

        public int Number
        {
            get
            {
                return number;
            }
        }

        public byte From
        {
            get
            {
                return from;
            }
        }

        public byte To
        {
            get
            {
                return to;
            }
        }

        /// <summary>
        /// The argument order is sender, receiver, then number, which differs from the order the
        /// fields are declared in.
        /// </summary>
        public RequestEventArgs(byte from, byte to, int number)
        {
            this.number = number;
            this.from = from;
            this.to = to;
        }
    }
}
