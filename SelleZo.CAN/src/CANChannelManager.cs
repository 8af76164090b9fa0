/*
 * Wraps a CAN channel, picked by device name and channel name, as a COM-visible component that
 * designers can host and that is itself a channel. The Device and Channel names and a local
 * PortSettings can only be changed while disconnected. Connect resolves the names through
 * DeviceInfo, opens the inner channel, copies the settings onto it, hooks its four events and
 * connects it. Events from the inner channel are raised again with this component as sender. The
 * inner channel is disposed and cleared on Disconnect, on a failed connect or on a failed send. A
 * designer verb opens a chooser dialog that fills in both names.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SelleZo.CAN
{
    [Guid ("0d555391-7435-4871-9f12-8a77e2f6dcdd"), ComVisible (true),
    ClassInterface (ClassInterfaceType.None), ComDefaultInterface (typeof (IChannelManager)),
    Designer (typeof (CANChannelManagerDesigner))]
    public class CANChannelManager : System.ComponentModel.Component, IChannelManager, IChannel
    {
        /// <summary>
        /// Inner channel; null whenever there is no open connection, and IsConnected checks for
        /// null before it asks the inner channel.
        /// </summary>
        private IChannel m_ChannelObj = null;
        private string m_Device = String.Empty;
        private string m_Channel = String.Empty;
        /// <summary>
        /// Settings kept by the manager itself; Connect copies their values onto each newly opened
        /// inner channel.
        /// </summary>
        private PortSettings m_PortSettings = new PortSettings();
        public event CANEventHandler ReceivedFrame;
        public event CANEventHandler TransmitNotify;
        public event CANErrorEventHandler ReceivedError;
        public event CANBusStateEventHandler ChipStateChanged;

        #region IChannel Members

        void IChannel.Connect()
        {
            // Locking on this object serializes Connect and Disconnect, so two callers cannot both
            // open an inner channel.
            lock (this)
            {
                if (((IChannel)this).IsConnected) return;

                // HasValidConfig opens and disposes a test channel for the configured names, so a
                // bad configuration is reported before anything is kept open.
                if (!HasValidConfig)
                    throw new Exception("A CAN channel has not been configured. Please configure your CAN settings before connecting.");

                DeviceInfo deviceInfo = DeviceInfo.GetDeviceInfo(m_Device);
                // Only the opened channel is kept; the device object is disposed once the channel
                // is opened and its events are hooked.
                using (IDevice device = deviceInfo.CreateDevice())
                {
                    m_ChannelObj = device.OpenChannel(m_Channel);
                    m_ChannelObj.PortSettings.CopyFrom(m_PortSettings);
                    m_ChannelObj.ReceivedFrame += new CANEventHandler(m_ChannelObj_ReceivedFrame);
                    m_ChannelObj.TransmitNotify += new CANEventHandler(m_ChannelObj_TransmitNotify);
                    m_ChannelObj.ReceivedError += new CANErrorEventHandler(m_ChannelObj_ReceivedError);
                    m_ChannelObj.ChipStateChanged += new CANBusStateEventHandler(m_ChannelObj_ChipStateChanged);
                }

                // If connecting fails, the channel is disposed and the field cleared, so
                // IsConnected stays false and a retry opens a fresh channel.
                try
                {
                    m_ChannelObj.Connect();
                }
                catch (Exception ex)
                {
                    m_ChannelObj.Dispose();
                    m_ChannelObj = null;
                    throw ex;
                }
            }
        }

        void IChannel.Disconnect()
        {
            lock (this)
            {
                if (!((IChannel)this).IsConnected) return;
                m_ChannelObj.Disconnect();
                // Each -= passes a new delegate for the same method and target; delegates with the
                // same method and target compare equal, so this removes the handler added in
                // Connect.
                m_ChannelObj.ReceivedFrame -= new CANEventHandler(m_ChannelObj_ReceivedFrame);
                m_ChannelObj.TransmitNotify -= new CANEventHandler(m_ChannelObj_TransmitNotify);
                m_ChannelObj.ReceivedError -= new CANErrorEventHandler(m_ChannelObj_ReceivedError);
                m_ChannelObj.ChipStateChanged -= new CANBusStateEventHandler(m_ChannelObj_ChipStateChanged);
                m_ChannelObj.Dispose();
                m_ChannelObj = null;
            }
        }

        void IChannel.Send(IMessage msg)
        {
            // Sending while disconnected throws here, before the inner channel, which is null
            // then, is touched.
            if (!((IChannel)this).IsConnected)
                throw new InvalidOperationException("Not connected.");
            try
            {
                m_ChannelObj.Send(msg);
            }
            catch (Exception ex)
            {
                // A failed send disconnects, unhooks and disposes the inner channel and clears
                // m_ChannelObj, so IsConnected then reports false and a later Connect opens anew.
                ((IChannel)this).Disconnect();
                throw ex;
            }
        }

        /// <summary>
        /// ParentDevice, Name and ChannelInfo cannot be read through the manager and throw
        /// NotSupportedException.
        /// </summary>
        IDevice IChannel.ParentDevice
        {
            get { throw new NotSupportedException(); }
        }

        bool IChannel.IsConnected
        {
            get { return m_ChannelObj != null && m_ChannelObj.IsConnected; }
        }

        string IChannel.Name
        {
            get { throw new NotSupportedException(); }
        }

        ChannelInfo IChannel.ChannelInfo
        {
            get { throw new NotSupportedException(); }
        }

        #endregion

        /// <summary>
        /// Each forwarding handler raises the matching public event with this component, not the
        /// inner channel, as sender, and does nothing when there are no subscribers.
        /// </summary>
        private void m_ChannelObj_ChipStateChanged(object src, CANBusStateEventArgs e)
        {
            if (ChipStateChanged != null) ChipStateChanged(this, e);
        }

        private void m_ChannelObj_ReceivedError(object src, CANErrorEventArgs e)
        {
            if (ReceivedError != null) ReceivedError(this, e);
        }

        private void m_ChannelObj_TransmitNotify(object src, CANEventArgs e)
        {
            if (TransmitNotify != null) TransmitNotify(this, e);
        }

        private void m_ChannelObj_ReceivedFrame(object src, CANEventArgs e)
        {
            if (ReceivedFrame != null)
            {
                ReceivedFrame(this, e);
            }
        }

        /// <summary>
        /// Get-only: callers and the designer edit the settings object in place, and designer
        /// serialization writes its contents instead of replacing it.
        /// </summary>
        [SettingsBindable (true), DesignerSerializationVisibility (DesignerSerializationVisibility.Content),
        Category ("CAN")]
        public IPortSettings PortSettings { get { return m_PortSettings; } }

        [DefaultValue (""), SettingsBindable (true), Category ("CAN")]
        public string Device
        {
            get { return m_Device; }
            // A name change only takes effect at the next Connect.
            set
            {
                if (((IChannel)this).IsConnected)
                    throw new InvalidOperationException();
                m_Device = value;
            }
        }

        [DefaultValue (""), SettingsBindable (true), Category ("CAN")]
        public string Channel
        {
            get { return m_Channel; }
            set
            {
                if (((IChannel)this).IsConnected)
                    throw new InvalidOperationException();
                m_Channel = value;
            }
        }

        public virtual bool ConfigCANChooser()
        {
            return ConfigCANChooser(null);
        }

        /// <summary>
        /// Looks up the configured channel so the dialog can preselect it. Any failure in that
        /// lookup is ignored and the dialog starts with no channel. If the user confirms, both
        /// names are stored and true is returned. If the user cancels, both names stay unchanged
        /// and false is returned.
        /// </summary>
        public virtual bool ConfigCANChooser(IWin32Window owner)
        {
            DeviceInfo deviceInfo = null;
            ChannelInfo channelInfo = null;
            try
            {
                deviceInfo = DeviceInfo.GetDeviceInfo(m_Device);
                if (deviceInfo != null)
                {
                    using (IDevice device = deviceInfo.CreateDevice())
                    {
                        channelInfo = device.Channels[m_Channel];
                    }
                }
            }
            catch
            {
            }
            using (CANChooser chooser = new CANChooser(channelInfo))
            {
                if (chooser.Choose(owner))
                {
                    // Sets the fields directly rather than through the Device and Channel setters.
                    m_Channel = chooser.SelectedChannel.ChannelName;
                    m_Device = chooser.SelectedChannel.OwnerDevice.DeviceInfo.Name;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True only when the device name resolves, a device can be created and a channel of that
        /// name opens. The test channel and device are disposed at once. Any exception, such as an
        /// unknown channel name, gives false. Every read opens device and channel objects, so this
        /// is not a cheap check.
        /// </summary>
        [Browsable (false)]
        public bool HasValidConfig
        {
            get
            {
                try
                {
                    DeviceInfo dInfo = DeviceInfo.GetDeviceInfo(Device);
                    if (dInfo == null)
                        return false;

                    using (IDevice device = dInfo.CreateDevice())
                    {
                        if (device == null)
                            return false;

                        ChannelInfo cInfo = device.Channels[m_Channel];
                        using (IChannel cObj = cInfo.OpenChannel())
                        {
                            return !(cObj == null);
                        }
                    }
                }
                catch
                {
                    return false;
                }
            }
        }
    }

    internal class CANChannelManagerDesigner : System.ComponentModel.Design.ComponentDesigner
    {
        private System.ComponentModel.Design.DesignerVerbCollection m_Verbs;
        /// <summary>
        /// The verb list is built on first use and reused afterwards.
        /// </summary>
        public override System.ComponentModel.Design.DesignerVerbCollection Verbs
        {
            get
            {
                if (m_Verbs == null)
                {
                    m_Verbs = new System.ComponentModel.Design.DesignerVerbCollection();
                    m_Verbs.Add(new System.ComponentModel.Design.DesignerVerb("Choose CAN channel", new EventHandler(OnChooseCANChannel)));
                }
                return m_Verbs;
            }
        }

        /// <summary>
        /// The dialog is parented to the designer's dialog owner window when an IUIService is
        /// available, and to no window otherwise.
        /// </summary>
        private void OnChooseCANChannel(object sender, EventArgs args)
        {
            try
            {
                IWin32Window owner = null;
                System.Windows.Forms.Design.IUIService uiService =
                    GetService(typeof(System.Windows.Forms.Design.IUIService)) as System.Windows.Forms.Design.IUIService;
                if (uiService != null)
                    owner = uiService.GetDialogOwnerWindow();

                ((CANChannelManager)Component).ConfigCANChooser(owner);
            }
            catch (Exception ex)
            {
                // Unwraps a TargetInvocationException so the designer shows the underlying error.
                if (ex is System.Reflection.TargetInvocationException)
                    ex = ex.InnerException;
                throw ex;
            }
        }
    }
}
