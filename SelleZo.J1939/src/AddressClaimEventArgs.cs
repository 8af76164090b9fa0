/*
 * Event data carrying an address together with a module name, both fixed by the constructor and
 * exposed read-only.
 */
namespace SelleZo.J1939
{
    using System;

    public class AddressClaimEventArgs : EventArgs
    {
        private long _moduleName;
        private byte _address;

        public long ModuleName
        {
            get { return _moduleName; }
        }

        public byte Address
        {
            get { return _address; }
        }

        /// <summary>
        /// The argument order is address first, then module name.
        /// </summary>
        public AddressClaimEventArgs(byte claimedAddress, long moduleName)
        {
            _moduleName = moduleName;
            _address = claimedAddress;
        }
    }
}
