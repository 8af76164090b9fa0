/*
 * Wraps a ChannelChooser in a modal dialog whose OK button is usable only while a channel is
 * selected; Choose shows it and reports whether a non-null channel was confirmed.
 */
using System;
using System.Windows.Forms;

namespace SelleZo.CAN {
	/// <summary>
	/// The dialog behind CANChooser: a ChannelChooser with OK and Cancel.
	/// </summary>
	internal class CANChooserInternal : Form {
		private ChannelChooser channelChooser;
		private Panel buttonPanel;
		private Button btnOK;
		private Button btnCancel;

		public CANChooserInternal() {
			InitializeComponent();
		}

		public CANChooserInternal(ChannelInfo current) : this() {
			if (current != null)
				channelChooser.SelectedChannel = current;
		}

		/// <summary>
		/// Gets or sets the selected channel.
		/// </summary>
		public ChannelInfo SelectedChannel {
			get { return channelChooser.SelectedChannel; }
			set { channelChooser.SelectedChannel = value; }
		}

		/// <summary>
		/// Shows the dialog; true when the user confirmed a channel.
		/// </summary>
		public bool Choose() {
			return Choose(null);
		}

		public bool Choose(IWin32Window owner) {
			// Both parts must hold: closing with Cancel or the close box returns false even when a
			// channel is selected.
			return ShowDialog(owner) == DialogResult.OK && SelectedChannel != null;
		}

		private void InitializeComponent() {
			this.channelChooser = new ChannelChooser();
			this.buttonPanel = new Panel();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.buttonPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// channelChooser
			// 
			this.channelChooser.Dock = DockStyle.Fill;
			this.channelChooser.Name = "channelChooser";
			this.channelChooser.TabIndex = 0;
			this.channelChooser.SelectedChannelChanged += new EventHandler(this.channelChooser_SelectedChannelChanged);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Enabled = false;
			this.btnOK.Location = new System.Drawing.Point(290, 8);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(375, 8);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "Cancel";
			// 
			// buttonPanel
			// 
			this.buttonPanel.Controls.Add(this.btnOK);
			this.buttonPanel.Controls.Add(this.btnCancel);
			this.buttonPanel.Dock = DockStyle.Bottom;
			this.buttonPanel.Name = "buttonPanel";
			this.buttonPanel.Size = new System.Drawing.Size(458, 40);
			this.buttonPanel.TabIndex = 1;
			// 
			// CANChooserInternal
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(458, 243);
			this.Controls.Add(this.channelChooser);
			this.Controls.Add(this.buttonPanel);
			this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			this.Name = "CANChooserInternal";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Choose CAN Channel";
			this.buttonPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private void channelChooser_SelectedChannelChanged(object sender, EventArgs e) {
			// btnOK starts disabled, so OK stays off until this event reports a non-null channel.
			btnOK.Enabled = channelChooser.SelectedChannel != null;
		}
	}
}
