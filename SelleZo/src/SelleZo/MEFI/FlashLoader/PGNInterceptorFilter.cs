using System;

using SelleZo.J1939;

namespace SelleZo.MEFI.FlashLoader
{
    /// <summary>
    /// Filter that passes every received PGN (except transport protocol frames) to its listeners
    /// without consuming it.
    /// </summary>
    internal class PGNInterceptorFilter : IPGNFilter, IDisposable
    {
        private IConnection _connection;

        /// <summary>
        /// The event raised when a PGN has been received on the connection.
        /// </summary>
        public event ReceiveEventHandler ReceivedPGN;

        public PGNInterceptorFilter(IConnection connection)
        {
            _connection = connection;

            // With a null connection nothing is registered, and disposal skips unregistering.
            if (connection != null)
                connection.RegisterFilter(this);
        }

        bool IPGNFilter.FilterPGN(IConnection connection, IPGN pgn)
        {
            // Transport protocol frames are never passed to listeners.
            if (pgn.Number == PGNumber.TP_CM || pgn.Number == PGNumber.TP_DT)
                return false;

            // The event is copied to a local so a listener unsubscribing on another thread cannot
            // null it between the check and the call.
            ReceiveEventHandler handler = ReceivedPGN;
            if (handler != null)
                handler(connection, new ReceiveEventArgs(pgn));

            // Always false, so the message is not consumed and other filters still see it.
            return false;
        }

        ~PGNInterceptorFilter()
        {
            // Finalization also unregisters, so an undisposed filter is still removed from the
            // connection.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (_connection != null)
                _connection.UnregisterFilter(this);

            if (disposing)
                GC.SuppressFinalize(this);
        }
    }
}
