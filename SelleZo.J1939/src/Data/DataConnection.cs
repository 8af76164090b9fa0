using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Timers;

namespace SelleZo.J1939.Data
{
    /// <summary>
    /// J1939 connection that periodically requests parameter groups from the
    /// known modules and parses the received group data.
    /// </summary>
    [ComDefaultInterface(typeof(IConnection))]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("92b057c9-8e79-4a58-be82-b777bc382339")]
    [ComVisible(true)]
    public class DataConnection : Connection, IDataConnection, IConnection
    {
        // drives the periodic requests
        private System.Timers.Timer requestTimer;

        // the parameter database
        private ParameterDB database = new ParameterDB();

        // request enable flag
        private bool enableRequests = true;

        /// <summary>
        /// The active request table.
        /// </summary>
        public RequestInfo[] requests = null;

        /// <summary>
        /// Raised when a known parameter group has been received and parsed.
        /// </summary>
        public event EventHandler<ReceiveDataEventArgs> ReceivedGroupData;

        /// <summary>
        /// Construct a new instance of the <see cref="DataConnection"/> class.
        /// </summary>
        public DataConnection()
        {
            // The base constructor runs first, so the transport manager and filter list exist
            // before the handlers are attached.
            CommonConstructor();
        }

        /// <summary>
        /// Construct a new instance of the <see cref="DataConnection"/> class.
        /// </summary>
        /// <param name="container">The <see cref="IContainer"/> to add this connection to.</param>
        public DataConnection(IContainer container)
            : base(container)
        {
            CommonConstructor();
        }

        /// <summary>
        /// Gets the parameter database.
        /// </summary>
        [Browsable(false)]
        public ParameterDB Database
        {
            get { return database; }
        }

        /// <summary>
        /// Gets/sets whether periodic requests are sent.
        /// </summary>
        [DefaultValue(true)]
        [Category("J1939")]
        public bool EnableRequests
        {
            get { return enableRequests; }
            set { enableRequests = value; }
        }

        private void CommonConstructor()
        {
            // Subscribed through the public events, so these handlers run in order with the
            // application's own handlers.
            ReceivedPGN     += new ReceiveEventHandler(OnReceivedPGN);
            Connected       += new EventHandler(OnConnected);
            Disconnected    += new EventHandler(OnDisconnected);

            requestTimer            = new System.Timers.Timer();
            requestTimer.Enabled    = false;
            // 50 is only a placeholder; OnConnected sets the real period from Global.SamplePeriod.
            requestTimer.Interval   = 50;
            requestTimer.Elapsed    += new ElapsedEventHandler(OnRequestTimerTick);
        }

        private void OnConnected(object sender, EventArgs e)
        {
            // The interval is set first, so the table's tick counts are based on the real period.
            requestTimer.Interval   = SelleZo.CAN.Global.SamplePeriod;
            BuildRequestTable();
            requestTimer.Enabled    = true;
        }

        private void OnDisconnected(object sender, EventArgs e)
        {
            requestTimer.Enabled    = false;
            // Clearing the table also stops a tick that is already running from using it on its
            // next check.
            requests                = null;
        }

        private void OnReceivedPGN(object src, ReceiveEventArgs e)
        {
            // only known groups are parsed
            Group group = database.TryFindGroup(e.PGN.Number);
            // Parsing is skipped when nobody is subscribed.
            if (group == null || ReceivedGroupData == null)
                return;

            Module source       = database.TryFindModule(e.PGN.Source);
            Module destination  = database.TryFindModule(e.PGN.Destination);

            // Groups from unknown sources are dropped; an unknown destination is passed on as
            // null.
            if (source != null)
                ReceivedGroupData(this, new ReceiveDataEventArgs(e.PGN, group, source, destination, group.Parse(e.PGN.Data)));
        }

        private void OnRequestTimerTick(object sender, ElapsedEventArgs e)
        {
            // Ticks run on thread-pool threads and can overlap, so the table is read once into a
            // local.
            if (requests == null || !IsConnected || !enableRequests)
                return;

            // The local copy survives OnDisconnected or the catch below setting requests to null
            // during the loop.
            RequestInfo[] current = requests;
            foreach (RequestInfo info in current)
            {
                // The counter moves on every tick, also when the request below fails.
                info.Tick();
                if (!info.ShoudRequest)
                    continue;

                try
                {
                    // Other send errors are ignored so one failed request does not stop the
                    // polling.
                    RequestPGNFrom(info.PGNumber, info.Source);
                }
                catch (Exception exc)
                {
                    // the CAN hardware went away, stop requesting
                    if (exc.Message == "Could not find CAN dongle. Check CAN Dongle Connection, Exit Application and Start Spectrum." ||
                        exc.Message == "Driver operation failed.")
                    {
                        // Only these two exact driver messages stop the polling; any change of
                        // message text turns them into ignored errors.
                        requestTimer.Enabled    = false;
                        requests                = null;
                        Disconnect();
                    }
                }
            }
        }

        private void BuildRequestTable()
        {
            List<RequestInfo> table = new List<RequestInfo>();
            // ECUType -1 polls every module; other values poll only the module that IsSelectedEcu
            // maps to them.
            bool allModules = (SelleZo.CAN.Global.ECUType == -1);

            foreach (Module module in Database.Modules)
            {
                foreach (GroupRef groupRef in module.GroupRefs)
                {
                    Group group = Database.TryFindGroup(groupRef.Name);
                    // Groups missing from the database or without a positive rate are never
                    // polled.
                    if (group == null || !groupRef.HasRequestRate || groupRef.RequestRate <= 0)
                        continue;

                    // when an ECU type is selected, only its module is polled
                    if (allModules || IsSelectedEcu(module.Name))
                        table.Add(new RequestInfo((int)requestTimer.Interval, groupRef.RequestRate, group.Number, module.Address));
                }
            }

            // The array is swapped in at once so ticks see the old table or the new one, never a
            // part-built one.
            requests = table.ToArray();
        }

        private static bool IsSelectedEcu(string moduleName)
        {
            switch (moduleName)
            {
                case "S3000":
                    // ECUType 0 selects S3000, 1 MEFI5, 2 MEFI6, 3 A36; other module names are
                    // never polled.
                    return SelleZo.CAN.Global.ECUType == 0;
                case "MEFI5":
                    return SelleZo.CAN.Global.ECUType == 1;
                case "MEFI6":
                    return SelleZo.CAN.Global.ECUType == 2;
                case "A36":
                    return SelleZo.CAN.Global.ECUType == 3;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Tracks when a parameter group should be requested from a module.
        /// </summary>
        public class RequestInfo
        {
            private int pgnum;
            private int countToSend;
            private int currentCount;
            private byte source;

            /// <summary>
            /// Construct a request entry.
            /// </summary>
            /// <param name="timerPeriod">The request timer period.</param>
            /// <param name="requestPeriod">The wanted request period.</param>
            /// <param name="pgnum">The PGN to request.</param>
            /// <param name="source">The module address to request it from.</param>
            public RequestInfo(int timerPeriod, int requestPeriod, int pgnum, byte source)
            {
                this.pgnum      = pgnum;
                this.source     = source;
                // Rounds up to whole ticks. For example, a 250 ms rate with a 100 ms timer gives
                // (250 + 99) / 100 = 3 ticks. A timer period of 0 throws here.
                countToSend     = (requestPeriod + (timerPeriod - 1)) / timerPeriod;
                // Starting at -1 makes the first Tick reach 0, so every group is requested on the
                // first tick.
                currentCount    = -1;
            }

            /// <summary>
            /// Advances the tick counter.
            /// </summary>
            public void Tick()
            {
                // With a count of 1 the result is always 0, so the group is requested on every
                // tick.
                currentCount = (currentCount + 1) % countToSend;
            }

            /// <summary>
            /// Gets if the group should be requested on this tick.
            /// </summary>
            public bool ShoudRequest
            {
                get { return currentCount == 0; }
            }

            /// <summary>
            /// Gets the module address to request from.
            /// </summary>
            public byte Source
            {
                get { return source; }
            }

            /// <summary>
            /// Gets the PGN to request.
            /// </summary>
            public int PGNumber
            {
                get { return pgnum; }
            }
        }
    }
}
