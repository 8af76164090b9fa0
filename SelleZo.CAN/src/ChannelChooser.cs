/*
 * A WinForms user control for picking a CAN channel. Its left list is bound to
 * DeviceInfo.GetDevices, and its right list is bound to the Channels of a device instance created
 * from the selected device's type. Load, RefreshChooser and the SelectedChannel setter rebuild the
 * device list. A device selection rebuilds the channel list, and a channel selection updates
 * currentChannel and raises SelectedChannelChanged. Binding either list fires these selection
 * handlers, so both refresh methods save currentChannel before binding and restore it after.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SelleZo.CAN
{
    /// <summary>
    /// Two linked lists: picking a device fills the channel list, and picking a channel sets
    /// SelectedChannel and raises SelectedChannelChanged.
    /// </summary>
    public class ChannelChooser : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// The chooser's only selection state: RefreshDevice reads it to preselect a device, and
        /// RefreshChannel reads it to preselect a channel by name.
        /// </summary>
        private ChannelInfo currentChannel = null;
        private System.Windows.Forms.GroupBox gbDevice;
        private System.Windows.Forms.ListBox lbDevices;
        private System.Windows.Forms.GroupBox gbChannel;
        private System.Windows.Forms.ListBox lbChannels;
        public event EventHandler SelectedChannelChanged;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.ComponentModel.IContainer components = null;

        public ChannelChooser()
        {
            currentChannel = null;
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds the device list and, through the device selection event, the channel list; the
        /// previous channel is reselected when its device type and channel name are still listed.
        /// </summary>
        public void RefreshChooser()
        {
            RefreshDevice();
        }

		[Browsable (false)]
        public ChannelInfo SelectedChannel
        {
            get
            {
                return currentChannel;
            }
            // Setting the value rebuilds both lists so the chooser reselects the owning device.
            set
            {
                currentChannel = value;
                RefreshDevice();
            }
        }

        /// <summary>
        /// Returning false keeps the designer from writing SelectedChannel into
        /// InitializeComponent.
        /// </summary>
        protected bool ShouldSerializeSelectedChannel()
        {
            return false;
        }

		protected override void Dispose(bool disposing)
		{
            if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
            this.gbDevice = new System.Windows.Forms.GroupBox();
            this.lbDevices = new System.Windows.Forms.ListBox();
            this.gbChannel = new System.Windows.Forms.GroupBox();
            this.lbChannels = new System.Windows.Forms.ListBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.gbDevice.SuspendLayout();
            this.gbChannel.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbDevice
            // 
            this.gbDevice.Controls.Add(this.lbDevices);
            this.gbDevice.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbDevice.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.gbDevice.Location = new System.Drawing.Point(0, 0);
            this.gbDevice.Name = "gbDevice";
            this.gbDevice.Size = new System.Drawing.Size(216, 203);
            this.gbDevice.TabIndex = 2;
            this.gbDevice.TabStop = false;
            this.gbDevice.Text = "Select Device";
            // 
            // lbDevices
            // 
            this.lbDevices.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lbDevices.IntegralHeight = false;
            this.lbDevices.Location = new System.Drawing.Point(8, 20);
            this.lbDevices.Name = "lbDevices";
            this.lbDevices.Size = new System.Drawing.Size(200, 175);
            this.lbDevices.TabIndex = 0;
            this.lbDevices.SelectedIndexChanged += new System.EventHandler(this.lbDevices_SelectedIndexChanged);
            // 
            // gbChannel
            // 
            this.gbChannel.Controls.Add(this.lbChannels);
            this.gbChannel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbChannel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.gbChannel.Location = new System.Drawing.Point(0, 0);
            this.gbChannel.Name = "gbChannel";
            this.gbChannel.Size = new System.Drawing.Size(238, 203);
            this.gbChannel.TabIndex = 3;
            this.gbChannel.TabStop = false;
            this.gbChannel.Text = "Select Channel";
            // 
            // lbChannels
            // 
            this.lbChannels.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.lbChannels.IntegralHeight = false;
            this.lbChannels.Location = new System.Drawing.Point(8, 20);
            this.lbChannels.Name = "lbChannels";
            this.lbChannels.Size = new System.Drawing.Size(222, 175);
            this.lbChannels.TabIndex = 0;
            this.lbChannels.SelectedIndexChanged += new System.EventHandler(this.lbChannels_SelectedIndexChanged);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.gbDevice);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.gbChannel);
            this.splitContainer1.Size = new System.Drawing.Size(458, 203);
            this.splitContainer1.SplitterDistance = 216;
            this.splitContainer1.TabIndex = 4;
            // 
            // ChannelChooser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "ChannelChooser";
            this.Size = new System.Drawing.Size(458, 203);
            this.Load += new System.EventHandler(this.ChannelChooser_Load);
            this.gbDevice.ResumeLayout(false);
            this.gbChannel.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		#region Event Handlers
		/// <summary>
		/// A SelectedChannel set before the control loads is applied here, when the lists are first
		/// filled.
		/// </summary>
		private void ChannelChooser_Load(object sender, EventArgs e)
		{
            RefreshDevice();
		}

        private void lbDevices_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshChannel();
        }

        private void lbChannels_SelectedIndexChanged(object sender, EventArgs e)
        {
            // When the list is emptied or unbound, SelectedItem is null, so currentChannel becomes
            // null and the event still fires.
            currentChannel = lbChannels.SelectedItem as ChannelInfo;
            if (SelectedChannelChanged != null)
            {
                SelectedChannelChanged(this, EventArgs.Empty);
            }
        }
        #endregion

        private void RefreshDevice()
        {
            // Rebinding the device list can raise selection events that overwrite currentChannel,
            // so it is saved first and restored after.
            ChannelInfo myChannel = currentChannel;

            DeviceInfo[] devices = DeviceInfo.GetDevices();
            lbDevices.DisplayMember = "Name";
            lbDevices.ValueMember = "DeviceType";
            lbDevices.DataSource = devices;

            if (myChannel != null)
                currentChannel = myChannel;

            // Select device's type in the list box
            if (currentChannel != null)
            {
                for(int i = 0; i < devices.Length; i ++)
                {
                    // Devices match on the owning device's assembly-qualified type name; if none
                    // matches, the list keeps whatever selection binding gave it.
                    if (currentChannel.OwnerDevice.GetType().AssemblyQualifiedName == devices[i].DeviceTypeName)
                    {
                        // Setting the index raises lbDevices_SelectedIndexChanged, which rebinds
                        // the channel list for this device and reselects the saved channel there.
                        lbDevices.SelectedIndex = i;
                        break;
                    }
                }
            }
            else
            {
                // When this changes the selection, RefreshChannel runs and finds a null
                // SelectedValue, so the channel list is emptied too.
                lbDevices.SelectedIndex = -1;
            }
        }

        private void RefreshChannel()
        {
            try
            {
                // ValueMember is DeviceType, so SelectedValue is the device Type, or null when
                // nothing is selected.
                Type deviceType = lbDevices.SelectedValue as Type;
                if (deviceType == null)
                {
                    // DataSource is cleared before Items.Clear because the Items of a data-bound
                    // ListBox cannot be modified.
                    lbChannels.DataSource = null;
                    lbChannels.SelectedIndex = -1;
                    lbChannels.Items.Clear();
                }
                else
                {
                    IDevice device = null;
                    try
                    {
                        // A new instance is made on every device selection. If the created object
                        // is not an IDevice, device is null and device.Channels below throws into
                        // the outer catch.
                        device = Activator.CreateInstance(deviceType) as IDevice;
                    }
                    catch (Exception ex)
                    {
                        // The exception is unwrapped only when an inner one exists, so a bare
                        // TargetInvocationException is shown as it is.
                        if ((ex is System.Reflection.TargetInvocationException) &&
                            (ex.InnerException != null))
                        {
                            ex = ex.InnerException;
                        }
                        MessageBox.Show("There was an error creating the device:\n" + ex.Message,
                            "CAN Device Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        // The error is shown to the user and then rethrown to the outer catch,
                        // which empties the channel list.
                        throw ex;
                    }

                    // Saved for the same reason as in RefreshDevice: binding the channel list can
                    // change currentChannel through its selection event.
                    ChannelInfo myChannel = currentChannel;

                    lbChannels.DisplayMember = "DisplayName";
                    lbChannels.ValueMember = "ChannelName";
                    lbChannels.DataSource = device.Channels;

                    if (myChannel != null)
                        currentChannel = myChannel;

                    if (currentChannel != null)
                    {
                        // The bound Items mirror device.Channels, so one count serves both.
                        // Channels match on ChannelName through object.Equals, which also handles
                        // null names without throwing.
                        for (int i = 0; i < device.Channels.Count; i++)
                        {
                            ChannelInfo channel = lbChannels.Items[i] as ChannelInfo;
                            if (channel != null && object.Equals(channel.ChannelName, currentChannel.ChannelName))
                            {
                                lbChannels.SelectedIndex = i;
                                break;
                            }
                        }
                    }
                }
            }
            catch 
            {
                // Any failure, from device creation through binding, leaves the channel list
                // unbound, empty and with no selection.
                lbChannels.DataSource = null;
                lbChannels.SelectedIndex = -1;
                lbChannels.Items.Clear();                
            }
        }
	}
}
