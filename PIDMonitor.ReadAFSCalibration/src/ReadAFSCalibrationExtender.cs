/*
 * Registers a toolbar-visible Tools menu command that runs an AFS calibration-read wizard over the
 * host monitor's channel. The constructor sites the component, acquires four required host
 * services and adds the command. When the command fires, the monitor is disconnected if it was
 * connected, the wizard gets its own connection at address 250 on the same channel, and failures
 * go to the error reporter. The monitor is then reconnected only if it had been connected.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using PIDMonitor.Extensibility;
using SelleZo.AFS.FlashLoader;
using SelleZo.CAN;
using SelleZo.J1939;
using SelleZo.Utils;

namespace PIDMonitor.ReadAFSCalibration
{
    [ToolboxBitmap(typeof(ReadAFSCalibrationExtender))]
    [PIDMonitorExtender("AFS Read Calibration Wizard")]
    public class ReadAFSCalibrationExtender : Component
    {

        private IUserInterfaceService _ui;
        private IConnection _connection;
        private IMenuCommandService _menuCommandSvc;
        private PIDMonitorMenuCommand _menuCommand;
        private IErrorReporter _errReporter;

        public ReadAFSCalibrationExtender(IContainer container)
        {
            // Adding to the container sites the component, which GetService needs; without a site
            // every lookup below returns null and the constructor throws.
            container.Add(this);

            _ui = GetService(typeof(IUserInterfaceService)) as IUserInterfaceService;
            _menuCommandSvc = GetService(typeof(IMenuCommandService)) as IMenuCommandService;
            _connection = GetService(typeof(IConnection)) as IConnection;
            _errReporter = GetService(typeof(IErrorReporter)) as IErrorReporter;

            // Each service is required: a missing one aborts construction, so no menu command is
            // registered.
            if (_ui == null)
            {
                throw new NullReferenceException("Failed to acquire the IUserInterface service");
            }
            if (_menuCommandSvc == null)
            {
                throw new NullReferenceException("Failed to acquire the IMenuCommandService service");
            }
            if(_connection == null)
            {
                throw new NullReferenceException("Failed to acquire the IConnection service");
            }
            if (_errReporter == null)
            {
                throw new NullReferenceException("Failed to acquire the IErrorReporter service");
            }

            Bitmap iconBmp = (Bitmap)(PIDMonitor.ReadAFSCalibration.Properties.Resources.DOWNLOAD_IMAGE.Clone());
            iconBmp.MakeTransparent(Color.Magenta);

            // This fixed GUID with ID 1 is the command's identity in the menu command service;
            // changing either registers a different command.
            Guid commandSet = new Guid("46698943-eef1-419e-9071-f57f9abc3705");
            CommandID cmdId = new CommandID(commandSet, 1);

            _menuCommand = new PIDMonitorMenuCommand(new EventHandler(OnReadCalibrationAFS), 
                cmdId,
                PIDMonitorMenu.Tools,
                Properties.Resources.IDS_READCALAFS,
                iconBmp,
                Color.Transparent,
                Keys.None);

            _menuCommand.AddToToolbar = true;
            _menuCommand.ToolbarPriority = 100;
            _menuCommandSvc.AddCommand(_menuCommand);
        }

        private void OnReadCalibrationAFS(Object src, EventArgs e)
        {
            IChannel channel = _connection.Channel;
            // State is captured before disconnecting so the finally block can restore it; a
            // monitor that started disconnected stays disconnected.
            bool isConnected = _connection.IsConnected;

            try
            {

                if (isConnected == true)
                {
                    _connection.Disconnect();
                    // Waits one second after disconnecting, before the wizard is created on the
                    // same channel.
                    Thread.Sleep(1000);
                }

                ReadCalibrationAFSWizard w = new ReadCalibrationAFSWizard();
                // The wizard gets a fresh Connection rather than the host one, bound to the
                // channel read before the disconnect.
                w.Connection = new Connection();
                w.Connection.Address = 250;
                w.Connection.Channel = channel;
                _ui.ShowDialog(w);
            }
            catch (Exception err)
            {
                _errReporter.ReportError(Properties.Resources.IDS_FAILEDREADCAL, err);
            }
            finally
            {
                // Reconnects only when the monitor was connected at the start; it runs after
                // errors too.
                if (isConnected == true)
                {
                    _connection.Connect();
                }
            }
            // Runs after the finally block, on success and on reported failure alike.
            _menuCommand.Checked = false;
        }
    }
}
