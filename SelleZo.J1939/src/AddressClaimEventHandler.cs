/*
 * Handler signature for events that carry AddressClaimEventArgs.
 */
namespace SelleZo.J1939
{
    using System.Runtime.InteropServices;


    [ComVisible(true)]
    public delegate void AddressClaimEventHandler(object src, AddressClaimEventArgs e);
}
