using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;

namespace SelleZo.Utils
{
	/// <summary> 
	/// Advanced Windows timer component.
	/// 
	/// With the <c>AdvancedTimer</c> component you can specify the interval down to
	/// quarter milliseconds. (in contrast to one millisecond in <c>System.Windows.Timer</c>).
	/// 
	/// Another advantage of the <c>AdvancedTimer</c> is that it runs in a separate thread
	/// than the GUI thread. Hence, the application is not delayed if some event-handler
	/// function takes a while.
	/// </summary>
	[DefaultProperty("Interval")]
    [DefaultEvent("Tick")]
	public class AdvancedTimer : System.ComponentModel.Component
	{
		#region Private members

		private Thread m_timerThread;
		private TimeSpan m_interval;

		private bool m_enabled = false;
		private ThreadPriority m_prio = ThreadPriority.AboveNormal;

		#endregion

		#region Events...

		public event EventHandler Tick;

		#endregion

		#region Ctor/Dtor

		public AdvancedTimer() : base()
		{
			CommonConstruct();
		}

		public AdvancedTimer(System.ComponentModel.IContainer container) : base()
		{
			container.Add(this);
			CommonConstruct();
		}

		private void CommonConstruct()
		{
			m_timerThread = null;
			// Default interval of 100 ms, matching the DefaultValue on Interval.
			m_interval = TimeSpan.FromMilliseconds(100.0);
		}

		#endregion

		#region Accessors...

		[DefaultValue(100)]
		public int Interval
		{
			get
			{
				lock (this) // suppress read/write confusion
				{
					// The interval is stored as a TimeSpan, so fractional milliseconds set
					// elsewhere are truncated here; 2.75 ms reads back as 2.
					return (int)m_interval.TotalMilliseconds;
				}
			}
			set
			{
				lock (this) // suppress read/write confusion
				{
					m_interval = TimeSpan.FromMilliseconds(value);
				}
			}
		}

		[DefaultValue(ThreadPriority.AboveNormal)]
		public ThreadPriority Priority
		{
			get
			{
				lock (this) // suppress read/write confusion
				{
					return m_prio;
				}
			}
			set
			{
				lock (this) // suppress read/write confusion
				{
					m_prio = value;

					if (m_timerThread != null)
					{
						m_timerThread.Priority = value;
					}
				}
			}
		}

		[DefaultValue(false)]
		public bool Enabled
		{
			get
			{
				lock (this) // suppress read/write confusion
				{
					return m_enabled;
				}
			}
			set
			{
				lock (this) // suppress read/write confusion
				{
					// Only a real change from false to true or true to false starts or stops a
					// thread, so setting the same value twice does nothing.
					if ((m_enabled && !value) || (!m_enabled && value))
					{
						m_enabled = value;

						if (m_enabled)
						{
							m_timerThread = new Thread(new ThreadStart(ThreadJob));
							m_timerThread.IsBackground = true;
							m_timerThread.Priority = m_prio;
							m_timerThread.Start();
						}
						else
						{
							// Joining while holding the lock is possible because the timer thread
							// takes the same lock only briefly, and an abort ends it even when it
							// is waiting there.
							m_timerThread.Abort();
							m_timerThread.Join();
							m_timerThread = null;
						}
					}
				}
			}
		}

		#endregion

		#region Methods...

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Enabled = false;
			}
			base.Dispose(disposing);
		}

		private void ThreadJob()
		{
			Stopwatch stopwatch = null;
			// Local copies let the loop run without locking for each Sleep; the shared fields are
			// read again under the lock once per tick.
			bool enabled = m_enabled;
			TimeSpan sleeptime = m_interval;
			TimeSpan diff = TimeSpan.Zero;

			try
			{
				stopwatch = Stopwatch.StartNew();
				while (enabled)
				{
					Thread.Sleep(sleeptime);
					if (Tick != null)
					{
						// Tick runs on the timer thread, not the UI thread.
						Tick(this, EventArgs.Empty);						
					}
					// diff is how much longer the cycle took than planned, including handler time.
					// With 100 ms and a 30 ms handler, diff is 30 and the next sleep is 70 ms.
					diff = stopwatch.Elapsed - sleeptime;
					stopwatch = Stopwatch.StartNew();
					// achieve the same interval (e.g. 100ms) every time
					lock (this)
					{
						enabled = m_enabled;
						if (diff < m_interval)
							sleeptime = m_interval - diff;	// wait a little less time
						else sleeptime = TimeSpan.Zero;		// do not wait, just update
					}
				}
			}
			catch (ThreadAbortException)
			{
			}
		}

		#endregion
	}
}
