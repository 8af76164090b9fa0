using System;
using System.Text;
using System.ComponentModel;
using System.Threading;

namespace SelleZo.Utils
{
	/// <summary> 
	/// Receives messages from a Win32 mailslot on a background thread.
	/// </summary>
	[DefaultProperty("MailslotName"), DefaultEvent("ReceiveMessage")]
	public class MailslotServer : System.ComponentModel.Component
	{
		#region Private members

		/// <summary>
		/// A small set of P/Invoke functions for accessing the <c>kernel32.dll</c>
		/// library.
		/// 
		/// <remarks>
		/// The functions and constants in this class were either taken from MSDN or the Microsoft
		/// Knowledgebase, or from the "Building C# Client Applications" section in the Windows
		/// Platform SDK.
		/// </remarks>
		/// </summary>
		private class Win32
		{
			#region Event flags...

			#region Creation disposition flags

			public const uint CREATE_NEW = 0x00000001;
			public const uint CREATE_ALWAYS = 0x00000002;
			public const uint OPEN_EXISTING = 0x00000003;
			public const uint OPEN_ALWAYS = 0x00000004;
			public const uint TRUNCATE_EXISTING = 0x00000005;

			#endregion

			#region Access Rights

			public const uint GENERIC_READ = 0x80000000; // (0x00000001L << 31)
			public const uint GENERIC_WRITE = 0x40000000; // (0x00000001L << 30)
			public const uint GENERIC_EXECUTE = 0x20000000; // (0x00000001L << 29)
			public const uint GENERIC_ALL = 0x10000000; // (0x00000001L << 28)

			#endregion

			#region File shares... 

			public const uint FILE_SHARE_READ = 0x00000001;
			public const uint FILE_SHARE_WRITE = 0x00000002;
			public const uint FILE_SHARE_DELETE = 0x00000004;

			#endregion Event flags...

			#endregion

			#region File attributes...

			public const uint FILE_ATTRIBUTE_READONLY = 0x00000001;
			public const uint FILE_ATTRIBUTE_HIDDEN = 0x00000002;
			public const uint FILE_ATTRIBUTE_SYSTEM = 0x00000004;
			public const uint FILE_ATTRIBUTE_DIRECTORY = 0x00000010;
			public const uint FILE_ATTRIBUTE_ARCHIVE = 0x00000020;
			public const uint FILE_ATTRIBUTE_DEVICE = 0x00000040;
			public const uint FILE_ATTRIBUTE_NORMAL = 0x00000080;
			public const uint FILE_ATTRIBUTE_TEMPORARY = 0x00000100;
			public const uint FILE_ATTRIBUTE_SPARSE_FILE = 0x00000200;
			public const uint FILE_ATTRIBUTE_REPARSE_POINT = 0x00000400;
			public const uint FILE_ATTRIBUTE_COMPRESSED = 0x00000800;
			public const uint FILE_ATTRIBUTE_OFFLINE = 0x00001000;
			public const uint FILE_ATTRIBUTE_NOT_CONTENT_INDEXED = 0x00002000;
			public const uint FILE_ATTRIBUTE_ENCRYPTED = 0x00004000;

			#endregion

			[System.Runtime.InteropServices.DllImport("kernel32.dll",
					SetLastError=true, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
			public static extern IntPtr CreateFile(string lpFileName, uint dwDesiredAccess,
					uint dwShareMode, IntPtr lpSecurityAttributes, uint dwCreationDisposition,
					uint dwFlagsAndAttributes, IntPtr hTemplateFile);

			[System.Runtime.InteropServices.DllImport("kernel32.dll",
					SetLastError=true, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
			public static extern IntPtr CreateMailslot(string lpName, uint nMaxMessageSize,
					int lReadTimeout, IntPtr lpSecurityAttributes);

			[System.Runtime.InteropServices.DllImport("kernel32.dll",
					SetLastError=true, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
			public static extern bool GetMailslotInfo(IntPtr hMailslot, IntPtr lpMaxMessageSize,
					out uint lpNextSize, out uint lpMessageCount, out int lpReadTimeout);

			[System.Runtime.InteropServices.DllImport("kernel32.dll",
					SetLastError=true, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
			public static extern bool CloseHandle(IntPtr hObject);

			[System.Runtime.InteropServices.DllImport("kernel32.dll",
					SetLastError=true, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
			public static extern bool ReadFile(IntPtr hFile,
				[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
				byte[] lpBuffer,
				uint nNumberOfBytesToRead, out uint lpNumberOfBytesRead, IntPtr lpOverlapped);

			[System.Runtime.InteropServices.DllImport("kernel32.dll",
					SetLastError=true, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
			public static extern bool WriteFile(IntPtr hFile,
				[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPArray)]
				byte[] lpBuffer,
				uint nNumberOfBytesToWrite, out uint lpNumberOfBytesWritten, IntPtr lpOverlapped);

			private Win32()
			{
			}

			#region Helper methods...

			/// <summary>
			/// Win32 signals a failed CreateFile or CreateMailslot with -1, not with a zero handle.
			/// </summary>
			public static IntPtr INVALID_HANDLE_VALUE
			{
				get { return new IntPtr(-1); }
			}

			#endregion

		}
		
		/// <summary>
		/// Largest message the mailslot accepts and also the size of the receive buffer, so a
		/// message longer than 1024 bytes cannot be read whole.
		/// </summary>
		const int _maxSize = 1024;
		/// <summary>
		/// ReadFile on the mailslot returns after at most 100 ms with no data, so the receive loop
		/// keeps cycling and can be reached by Thread.Abort.
		/// </summary>
		const int _readTimeout = 100;

		private string _name = string.Empty;
		private Thread _thread = null;
		private IntPtr _handle = IntPtr.Zero;

		#endregion

		#region Ctor/Dtor

		public MailslotServer()
		{
			InitializeComponent();
		}

		public MailslotServer(string aName)
		{
			InitializeComponent();
			_name = aName;
		}

		public MailslotServer(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);

			InitializeComponent();
		}

		/// <summary> 
		/// Releases the unmanaged resources used by the MailslotServer and optionally releases
		/// the managed resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The disposing path stops the thread before closing the handle. The finalizer path
			// only closes the handle, because the thread object may already be collected.
			if ( disposing )
			{
				Stop();
			}
			else
			{
				if (_handle != IntPtr.Zero)
					Win32.CloseHandle(_handle);
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of in the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			//
			//	 We don't have any components to initialize for this implementation.
			//
		}
		#endregion

		#region Accessors...

		/// <summary>
		/// Gets or sets the file name input will be directed from or output will be sent to.
		/// </summary>
		[Category("Mailslot"), DefaultValue("")]
		public string MailslotName
		{
			get { return _name; }
			set
			{
				// The name is passed to CreateMailslot only inside Start, so changing it while the
				// mailslot is open would leave MailslotName out of step with the live slot.
				if (_handle != IntPtr.Zero)
					throw new InvalidOperationException("The mailslot is already open.");
				_name = value;
			}
		}

		/// <summary>
		/// Determines whether the Mailslot server is running or not.
		/// </summary>
		public bool IsStarted
		{
			get
			{
				// A zero handle is the only marker of "not running"; Start and Stop keep _handle
				// at zero whenever no mailslot is open.
				return (_handle != IntPtr.Zero);
			}
		}

		#endregion

		#region Methods...

		/// <summary>
		/// Creates a new mailslot with a new receiving thread. Must call Stop()
		/// before MailslotName can be changed again.
		/// </summary>
		public void Start()
		{
			// Start is not re-entrant; a second call without Stop throws instead of leaking the
			// first handle and thread.
			if (_handle != IntPtr.Zero)
				throw new InvalidOperationException("The mailslot is already open.");

			// Create the file for the mailslot.	
			_handle = Win32.CreateMailslot(_name,
				_maxSize, // maximum message size 
				_readTimeout, // time-out for operations - try 100ms in case receiver stops due to suspend
				(IntPtr) 0); // no security attributes 

			// The invalid handle is reset to zero so IsStarted stays false and Stop or Dispose
			// never pass -1 to CloseHandle. Win32Exception takes the error code saved by
			// SetLastError.
			if (_handle == Win32.INVALID_HANDLE_VALUE) 
			{
				_handle = IntPtr.Zero;
				throw new Win32Exception();
			}

			_thread = new Thread(new ThreadStart(ReceiveThreadMain));
			_thread.Name = "MailslotServer_"+_name;
			// As a background thread the receiver does not keep the process alive if Stop is never
			// called.
			_thread.IsBackground = true;
			_thread.Start();
		}

		/// <summary>
		/// Pause the receiving thread.
		/// </summary>
		[ Obsolete ]
		public void Pause()
		{
			if (_thread == null)
				throw new InvalidOperationException("The mailslot is not open.");
			if ((_thread.ThreadState & ~ThreadState.Background) != ThreadState.Running)
				throw new InvalidOperationException("The thread is not running.");
			// Thread.Suspend and Resume are obsolete in .NET, hence the attribute; a thread
			// suspended while holding a lock blocks others.
			_thread.Suspend();
		}

		/// <summary>
		/// Resume the receiving thread.
		/// </summary>
		[ Obsolete ]
		public void Resume()
		{
			if (_thread == null)
				throw new InvalidOperationException("The mailslot is not open.");
			if ((_thread.ThreadState & ~ThreadState.Background) != ThreadState.Suspended)
				throw new InvalidOperationException("The thread is not suspended.");
			_thread.Resume();
		}

		/// <summary>
		/// Closes the handle to the mailslot and kills the receiving thread.
		/// </summary>
		public void Stop()
		{
			Stop(-1);
		}

		/// <summary>
		/// Closes the handle to the mailslot and kills the receiving thread.
		/// </summary>
		public bool Stop(int timeout)
		{
			bool val = true;
			if (_thread != null) 
			{
				// The thread is aborted before the handle is closed, so ReadFile is never called
				// on a closed or reused handle. A timeout of -1 waits forever for the join.
				_thread.Abort();
				val = _thread.Join(timeout);
			}
			if (_handle != IntPtr.Zero)
				Win32.CloseHandle(_handle);
			// Both fields are cleared even if Join timed out, so Start can be called again; the
			// return value tells whether the old thread really ended.
			_thread = null;
			_handle = IntPtr.Zero;
			return val;
		}

		private void ReceiveThreadMain()
		{
			// allocate some buffers
			byte[] buffer = new byte[_maxSize];

			try
			{
				// read data from the file until thread is terminated
				while (true)
				{
					uint read;
					// A read that fails or returns zero bytes (the 100 ms timeout) is skipped and
					// the loop tries again.
					if (Win32.ReadFile(_handle,
								 buffer,
								 (uint) buffer.Length,
								 out read,
								 (IntPtr) 0) &&
							read != 0)
					{
						// The event is raised on the receiving thread, not the UI thread; handlers
						// that touch controls must marshal themselves. The same buffer is reused,
						// so the event args copy the bytes out.
						if (ReceiveMessage != null) {
							ReceiveMessage(this, new MailslotEventArgs(buffer, (int) read));
						}
					}
				}
			}
			catch (ThreadAbortException)
			{
			}
		}

		/// <summary>
		/// sends the loader message to a specific mailslot
		/// </summary>
		public void SendLoaderMessage()
		{
			SendLoaderMessage(@"\\.\mailslot\loader");
		}

		/// <summary>
		/// sends the loader message to a specific mailslot
		/// </summary>
		public void SendLoaderMessage(string mailslotName)
		{
			// Open the mailslot.
			IntPtr handle = Win32.CreateFile(mailslotName,
				Win32.GENERIC_WRITE,
				Win32.FILE_SHARE_READ,
				(IntPtr) 0, // No security attributes.
				Win32.OPEN_EXISTING,
				Win32.FILE_ATTRIBUTE_NORMAL
				,(IntPtr) 0);

			// If no loader mailslot exists, nothing is sent and no error is raised.
			if (handle == Win32.INVALID_HANDLE_VALUE) 
			{
				return;
			}

			try
			{
				// The message sends this server's own name twice, split by a tab, so the loader
				// can address a reply to it.
				string msg = MailslotName+"\tRUNNING@"+MailslotName;
				// The sequence number is the low 16 bits of the clock in microseconds, so it
				// repeats every 65536 µs, about 65 ms.
				ushort seq = (ushort) ((DateTime.Now.Ticks/10) & 0xFFFF);
				// Layout: 1 type byte, 1 command byte, 2 sequence bytes (low byte first), the
				// ASCII text, and a trailing 0. For a name of 10 characters, msg is 28 bytes and
				// len is 1+2+2+28 = 33.
				uint len = (uint) (1 + 2 + 2 + Encoding.ASCII.GetByteCount(msg));

				byte[] data = new byte[len];
				data[0] = 1; // WIM
				data[1] = 0; // CMD_SINGLE_TEXT_ROUTE
				data[2] = (byte) (seq & 0xFF);
				data[3] = (byte) ((seq >> 8) & 0xFF);

				Encoding.ASCII.GetBytes(msg, 0, msg.Length, data, 4);
				// The extra byte counted in len is the terminating zero after the text.
				data[len-1] = 0;

				// Write errors are ignored; the handle is still closed in the finally block.
				Win32.WriteFile(handle, data, (uint) data.Length, out len, (IntPtr) 0);
			}
			finally
			{
				Win32.CloseHandle(handle);
			}
		}
		#endregion

		#region event ReceiveMessage

		public event EventHandler<MailslotEventArgs> ReceiveMessage;

		#endregion
	}

	/// <summary>
	/// Event data for one received mailslot message, with exactly the bytes that were read.
	/// </summary>
	public class MailslotEventArgs
		: EventArgs
	{
		public readonly byte[] Data;

		public MailslotEventArgs(byte[] data, int dataLen)
		{
			// The copy is needed because the receive buffer is overwritten by the next read;
			// dataLen must not exceed data.Length.
			Data = new byte[dataLen];
			for (uint i = 0; i < dataLen; i++)
				Data[i] = data[i];
		}
	}
}
