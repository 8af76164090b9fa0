using System;
using System.Windows.Forms;

namespace SelleZo.CAN {
	/// <summary>
	/// Summary description for CANChooser.
	/// </summary>
	public class CANChooser : System.IDisposable {
		/// <summary>
		/// All work is delegated to this internal chooser, which is created on construction and
		/// released only through the explicit IDisposable implementation.
		/// </summary>
		private CANChooserInternal chooser;

		/// <summary>
		/// Initializes a new instance of the <see cref="CANChooser"/> class.
		/// </summary>
		public CANChooser() {
			chooser = new CANChooserInternal();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CANChooser"/> class.
		/// Allows to specify the current channel.
		/// </summary>
		/// <param name="current">The currently selected channel.</param>
		public CANChooser(ChannelInfo current) {
			chooser = new CANChooserInternal(current);
		}

		/// <summary>
		/// Gets or sets the selected channel.
		/// </summary>
		/// <value>The selected channel.</value>
		public ChannelInfo SelectedChannel {
			get { return chooser.SelectedChannel; }
			set { chooser.SelectedChannel = value; }
		}

		/// <summary>
		/// Starts the CAN channel chooser dialog. The dialog is opened not modal
		/// so the thread should be STA to ensure the window is fully and correctly
		/// usable.
		/// </summary>
		/// <returns>Returns true on success, otherwise false.</returns>
		public bool Choose() {
			return chooser.Choose();
		}

		/// <summary>
		/// Starts the CAN channel chooser dialog and shows the channel selection also as a modal dialog on top of the passed <paramref name="owner"/>.
		/// </summary>
		/// <returns>Returns true on success, otherwise false.</returns>
		public bool Choose(IWin32Window owner) 
		{
			return chooser.Choose(owner);
		}


		/// <summary>
		/// Dispose is only reachable through an IDisposable reference, such as a using block.
		/// </summary>
		void IDisposable.Dispose() 
		{
			chooser.Dispose();
		}
	}
}
