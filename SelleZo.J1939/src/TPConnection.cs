using System.Threading;

namespace SelleZo.J1939
{
    /// <summary>
    /// The abstract TP connection class. Encapsulates the core functionallity of an active TP/BAM connection
    /// between two J1939 modules, or between one module and the whole network, and implements common
    /// connection variables to track state.
    /// </summary>
    abstract class TPConnection
    {
        /// <summary>
        /// Method call to track the number of timeout timer ticks.
        /// </summary>
        abstract protected void ConnectionTimer();
        /// <summary>
        /// Created stopped; nothing fires until a subclass calls SetTimeout.
        /// </summary>
        private Timer timer = null;

        /// <summary>
        /// 0xFE is the null address until a derived constructor sets the real ends.
        /// </summary>
        protected byte source = 0xFE;
        protected byte destination = 0xFE;

        protected TPManager manager = null;

        protected byte[] data = null;

        /// <summary>
        /// The constructor. Sets the owning TPManager instance and sets up the timer.
        /// </summary>
        /// <param name="owner">The TPManager instance that created this.</param>
        protected TPConnection(TPManager owner)
        {
            manager = owner;
            // Infinite due time and period create the timer stopped.
            timer = new Timer(new TimerCallback(OnTimer), null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
        }

        /// <summary>
        /// A pure virtual funciton, this method is implemented in the derived classes and provides a
        /// way for the TPManager class to start TP connections as needed. All implementations should
        /// be capable of executing simply by reciving this call.
        /// </summary>
        public abstract void Start();

        /// <summary>
        /// Property gets the source module address. It set in the dervied class constructors.
        /// </summary>
        public byte Source
        {
            get { return source; }
        }

        /// <summary>
        /// Property gets the destination module address. It is set in the derived class constructors.
        /// </summary>
        public byte Destination
        {
            get { return destination; }
        }

        /// <summary>
        /// Handles PGN data aimed at the specified destination module address.
        /// </summary>
        /// <param name="msg"></param>
        public abstract void HandleConnectionManagement(TPControlMessage msg);

        /// <summary>
        /// Called to shut down the TP connection and release resources.
        /// Removes its self from the TPManager instance.
        /// </summary>
        public virtual void Close()
        {
            // The connection leaves the manager before the timer is stopped, so the manager no
            // longer sends it new messages.
            if (manager != null)
            {
                manager.RemoveConnection(this);
            }

            // Locked so that two Close calls cannot both dispose the timer.
            lock (this)
            {
                if (timer != null)
                {
                    // The timer is stopped before it is disposed, so no later expiry is scheduled;
                    // a callback already running can still run.
                    SetTimeout(System.Threading.Timeout.Infinite);
                    timer.Dispose();
                    timer = null;
                }
            }
        }

        private void OnTimer(object state)
        {
            // Runs on a thread-pool thread, so ConnectionTimer can run at the same time as message
            // handling.
            ConnectionTimer();
        }

        protected void SetTimeout(int timeout)
        {
            SetTimeout(timeout, System.Threading.Timeout.Infinite);
        }

        protected void SetTimeout(int timeout, int period)
        {
            // Throws once Close has nulled the timer, so subclasses must not set a timeout after
            // Close.
            timer.Change(timeout, period);
        }

        /// <summary>
        /// Aborts the given connection. Turns off all timers and closes the PGN stream.
        /// </summary>
        /// <param name="reason">TPAbortReason enum specifiying the reason for aborting.</param>
        public virtual void Abort(TPAbortReason reason)
        {
            // close it down...
            Close();
        }

    }
}
