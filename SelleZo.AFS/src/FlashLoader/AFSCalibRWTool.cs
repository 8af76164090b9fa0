using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using SelleZo.J1939;
using SelleZo.J1939.Data;

namespace SelleZo.AFS.FlashLoader {
    /// <summary>
    /// Calibration tool of the A36 (engine address 0), through J1939 memory access
    /// </summary>
    public class AFSCalibRWTool : IDisposable, IPGNFilter {

        /// <summary>
        /// Calibration EEPROM as the A36 takes it in an erase request: pointer 0, length 0 for the whole of it
        /// </summary>
        private const uint CalEEAddress = 0;
        private const int CalEELength = 0;

        private IConnection connection;
        private MemoryAccessProcessor maProcessor;

        public AFSCalibRWTool() {
        }

        /// <summary>
        /// Erase the calibration EEPROM of the A36
        /// </summary>
        /// <param name="conn">Connection on which the A36 is</param>
        public void ResetEE(DataConnection conn) {
            if (connection == null) {
                connection = conn;
                maProcessor = new MemoryAccessProcessor(conn);
                connection.RegisterFilter(this);
            }
            // The answers come through the connection's receive path, which waits on the window's
            // thread whenever it updates the window: erase on another thread and keep the window's
            // messages turning meanwhile.
            Exception error = null;
            Thread eraser = new Thread(delegate() {
                try { maProcessor.Erase(CalEEAddress, CalEELength); }
                catch (Exception ex) { error = ex; }
            });
            eraser.Start();
            while (!eraser.Join(10))
                Application.DoEvents();
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }

        bool IPGNFilter.FilterPGN(IConnection conn, IPGN pgn) {
            return maProcessor.ProcessMessage(pgn);
        }

        public void Dispose() {
            if (connection != null)
                connection.UnregisterFilter(this);
            connection = null;
        }
    }
}
