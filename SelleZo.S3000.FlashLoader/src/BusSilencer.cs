using System;
using System.Threading;

using SelleZo.J1939;

namespace SelleZo.S3000.FlashLoader
{
    /// <summary>
    /// Keeps the other nodes of the bus quiet while it lives, with DM13 (Stop Start Broadcast,
    /// SAE J1939-73): stop broadcast to all at construction, the hold signal every second while it
    /// lives (the nodes resume by themselves after 6 s without it), start broadcast at Dispose.
    /// </summary>
    public class BusSilencer : IDisposable
    {
        /// <summary>
        /// Stop Start Broadcast.
        /// </summary>
        public const int DM13 = 0xDF00;

        private const int HOLD_PERIOD = 1000;

        // Byte 1 bits 8-7: the current data link (00 stop, 01 start, 11 no action); byte 4 bits
        // 8-5: hold signal (0000 all devices), bits 4-1: suspend signal (0000 indefinite
        // suspension of all broadcasts); 0xFF: not available.
        private static readonly byte[] STOP = new byte[] { 0x3F, 0xFF, 0xFF, 0xF0, 0xFF, 0xFF, 0xFF, 0xFF };
        private static readonly byte[] HOLD = new byte[] { 0xFF, 0xFF, 0xFF, 0x0F, 0xFF, 0xFF, 0xFF, 0xFF };
        private static readonly byte[] START = new byte[] { 0x7F, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };

        private IConnection _connection;
        private Timer _holdTimer;
        private bool _disposed = false;

        public BusSilencer(IConnection conn)
        {
            _connection = conn;
            Send(STOP);
            _holdTimer = new Timer(delegate(object state)
            {
                lock (this)
                {
                    // A hold that can't be sent only lets the nodes resume: not worth ending the
                    // process from the timer thread.
                    try
                    {
                        if (!_disposed)
                            Send(HOLD);
                    }
                    catch
                    {
                    }
                }
            }, null, HOLD_PERIOD, HOLD_PERIOD);
        }

        private void Send(byte[] data)
        {
            _connection.SendPGN(new PGN(6, DM13, 0xFF, (byte[])data.Clone()));
        }

        public void Dispose()
        {
            lock (this)
            {
                if (_disposed)
                    return;
                _disposed = true;
                _holdTimer.Dispose();
                Send(START);
            }
        }
    }
}
