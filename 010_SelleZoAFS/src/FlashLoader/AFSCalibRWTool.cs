using System;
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
            maProcessor.Erase(CalEEAddress, CalEELength);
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
