/*
 * Abstract base that ties one Module and one Pid to a DataConnection and forwards matching
 * received values to the subclass. Assigning Connection moves the ReceivedGroupData subscription
 * to the new connection, and OnReceiveGroupData keeps only events whose source is this module and
 * whose group is the pid's parent group. Each PidValue for the pid is then passed to
 * OnValueChanged.
 */
namespace SelleZo.J1939.Data
{
    using System.Reflection;

    public abstract class DataObject
    {
        private Pid m_pid;
        private Module m_module;
        private DataConnection m_connection;

        protected abstract void OnValueChanged(object newValue);

        #region Constructors
        /// <summary>
        /// Initializes the data object without a Module and Pid assignment for deserialization purposes.
        /// </summary>
        protected DataObject()
            : this(null, null)
        { }

        protected DataObject(Module module, Pid pid)
        {
            m_module  = module;
            m_pid     = pid;
        }
        #endregion

        #region Properties
        public Module Module
        {
            get
            {
                return m_module;
            }
        }

        public virtual Pid Pid
        {
            get
            {
                return m_pid;
            }
        }

        public virtual DataConnection Connection
        {
            get
            {
                return m_connection;
            }
            // Unsubscribing before replacing stops the old connection from still calling this
            // object; assigning null just detaches it.
            set
            {
                if (m_connection != null)
                    m_connection.ReceivedGroupData -= OnReceiveGroupData;

                m_connection = value;

                if (m_connection != null)
                    m_connection.ReceivedGroupData += OnReceiveGroupData;
            }
        }
        #endregion

        private void OnReceiveGroupData(object src, ReceiveDataEventArgs e)
        {
            // A null Pid (the deserialization constructor leaves it null) matches no group
            // data.
            Pid pid = Pid;
            // Module and group are compared with ==, so they must be the same instances (or equal
            // under any overload) that the connection reports.
            if (pid != null && e.Source == m_module && e.Group == pid.ParentGroup)
            {
                foreach (PidValue pidValue in e.PidValues)
                {
                    // If the pid appears more than once in one event, OnValueChanged runs once per
                    // occurrence, in list order.
                    if (pidValue.Pid == pid)
                    {
                        OnValueChanged(pidValue.Value);
                    }
                }
            }
        }
    }
}
