using System;

namespace SelleZo.J1939.Data
{
    /// <summary>
    /// Event arguments for parsed parameter group data.
    /// </summary>
    public class ReceiveDataEventArgs : EventArgs
    {
        private readonly IPGN pgn;
        private readonly Group group;
        private readonly Module source;
        private readonly Module destination;
        private readonly PidValue[] pidValues;

        /// <summary>
        /// Construct a new instance of the <see cref="ReceiveDataEventArgs"/> class.
        /// </summary>
        public ReceiveDataEventArgs(IPGN pgn, Group group, Module source, Module destination, PidValue[] values)
        {
            this.pgn            = pgn;
            this.group          = group;
            this.source         = source;
            this.destination    = destination;
            // The array is stored as given, and both PidValues and GetPidValues return this same
            // instance.
            pidValues           = values;
        }

        /// <summary>
        /// Gets the received PGN.
        /// </summary>
        public IPGN PGN
        {
            get { return pgn; }
        }

        /// <summary>
        /// Gets the parameter group.
        /// </summary>
        public Group Group
        {
            get { return group; }
        }

        /// <summary>
        /// Gets the sending module.
        /// </summary>
        public Module Source
        {
            get { return source; }
        }

        /// <summary>
        /// Gets the destination module, if known.
        /// </summary>
        public Module Destination
        {
            get { return destination; }
        }

        /// <summary>
        /// Gets the parsed parameter values.
        /// </summary>
        public PidValue[] PidValues
        {
            get { return pidValues; }
        }

        /// <summary>
        /// Gets the parsed parameter values.
        /// </summary>
        public PidValue[] GetPidValues()
        {
            // Returns the same array as PidValues, so changes made through either are seen by
            // every handler of the same event.
            return PidValues;
        }
    }
}
