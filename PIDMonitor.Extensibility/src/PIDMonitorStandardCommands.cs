/*
 * Supplies fixed CommandIDs for connect, disconnect, record, pause and close. All five share one
 * GUID and differ only by the IDs 1 to 5.
 */
using System;
using System.ComponentModel.Design;

namespace PIDMonitor.Extensibility
{
	/// <summary>
	/// Standard commands understood by the menu and toolbar manager.
	/// </summary>
	public class PIDMonitorStandardCommands
	{
        private static CommandID _connect;
        private static CommandID _disconnect;
        private static CommandID _record;
        private static CommandID _pause;
        private static CommandID _close;


        /// <summary>
        /// The static constructor builds each CommandID once, before the class is first used. Each
        /// property then returns the same instance every time, so callers can compare by reference
        /// or by value, since CommandID equality checks both GUID and ID.
        /// </summary>
        static PIDMonitorStandardCommands()
        {
            Guid guid = new Guid("4522a036-99a3-4976-80b0-ce3ecbee2591");

            _connect = new CommandID(guid, 0x01);
            _disconnect = new CommandID(guid, 0x02);
            _record = new CommandID(guid, 0x03);
            _pause = new CommandID(guid, 0x04);
            _close = new CommandID(guid, 0x05);
        }
        
        public static CommandID Connect
        {
            get { return _connect; }
        }
        public static CommandID Disconnect
        {
            get { return _disconnect; }
        }
        public static CommandID Record
        {
            get { return _record; }
        }
        public static CommandID Pause
        {
            get { return _pause; }
        }
        public static CommandID Close
        {
            get { return _close; }
        }
    }
}
