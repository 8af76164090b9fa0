/*
 * Adds an S3000 flashing command to the PIDMonitor Tools menu and toolbar, and runs a flash wizard
 * dialog on the monitor's CAN channel when it is chosen. The constructor resolves four host
 * services, fails fast if any is missing, and then registers the menu command. The click handler
 * frees the channel by disconnecting the monitor's connection if it is live. It records the prior
 * link state in the shared Global.ConnStatPrev, shows the wizard with its own connection, and then
 * reconnects depending on that status before resetting it.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using SelleZo.J1939;
using SelleZo.Utils;
using PIDMonitor.Extensibility;
using SelleZo.S3000.FlashLoader;
using System.Drawing;
using PIDMonitor.FlashS3000.Properties;
using SelleZo.CAN;

namespace PIDMonitor.FlashS3000
{   
    [ToolboxBitmap(typeof(S3000FlashExtender))]
    [PIDMonitorExtenderAttribute("S3000 Flash Wizard")]
    public class S3000FlashExtender : System.ComponentModel.Component
    {
        /// <summary>
        /// Codes stored in Global.ConnStatPrev that record the link state around the flash dialog.
        /// </summary>
        private const byte STATUS_NONE = 0;
        private const byte STATUS_WAS_CONNECTED = 1;
        private const byte STATUS_WAS_DISCONNECTED = 2;
        private const byte STATUS_RECONNECT = 3;

        private IUserInterfaceService _ui;
        private IConnection _connection;
        private System.ComponentModel.Design.IMenuCommandService _menuCommandSvc;
        private PIDMonitorMenuCommand _menuCommand;
        private IErrorReporter _errReporter;
        
        public S3000FlashExtender (IContainer container){
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            container.Add(this);
            // GetService resolves through the component's Site, which container.Add has just
            // assigned, so the lookups must come after that call.
            _ui = this.GetService(typeof(IUserInterfaceService)) as IUserInterfaceService;
            _menuCommandSvc = this.GetService(typeof(IMenuCommandService)) as IMenuCommandService;
            _connection = this.GetService(typeof(IConnection)) as IConnection;
            _errReporter = this.GetService(typeof(IErrorReporter)) as IErrorReporter;

            if (_ui == null)
                throw new NullReferenceException("Failed to acquire the IUserInterface service");
            if (_menuCommandSvc == null)
                throw new NullReferenceException("Failed to acquire the IMenuCommandService service");
            if (_connection == null)
                throw new NullReferenceException("Failed to acquire the IConnection service");
            if(_errReporter == null)
                throw new NullReferenceException("Failed to acquire the IErrorReporter service");

            // Works on a copy of the resource image and turns its magenta pixels transparent for
            // the menu and toolbar icon.
            Bitmap bm = (Bitmap)Resources.DOWNLOAD_IMAGE.Clone();
            bm.MakeTransparent(Color.Magenta);

            // The fixed group GUID and command id 1 form the CommandID under which the menu
            // service tracks this command.
            Guid menuGrpGuid = new Guid("{46698943-eef1-419e-9071-f57f9abc3702}");
            CommandID id = new CommandID(menuGrpGuid ,0x0001);
            _menuCommand = 
                new PIDMonitorMenuCommand(new
                System.EventHandler(OnReprogramS3000),  //the event handler
                id, //guid to specify menu position and cmdid
                PIDMonitorMenu.Tools,       //which PIDMonitor menu
                Resources.IDS_FLASHS3000, //menu text
                bm, //menu image
                Color.Transparent,//transparent color in bitmap
                Keys.None);
            
            _menuCommand.AddToToolbar = true;
            _menuCommand.ToolbarPriority = 100;
            _menuCommandSvc.AddCommand(_menuCommand);
        }

        private void OnReprogramS3000(object src, EventArgs e)
        {
            // objects for save connection states
            SelleZo.CAN.IChannel channel = _connection.Channel;
            bool isConnected = _connection.IsConnected;

            try
            {
                if(isConnected)
                {
                    Global.ConnStatPrev = STATUS_WAS_CONNECTED;
                    isConnected = false;
                    // Disconnect the connection so S3000 flash does not interfere with monitoring comm.
                    _connection.Disconnect();

                    // Waits one second after disconnecting before the wizard is built on the same
                    // channel.
                    System.Threading.Thread.Sleep(1000);
                }
                else
                    Global.ConnStatPrev = STATUS_WAS_DISCONNECTED;

                // The wizard gets its own Connection at address 0xFA instead of the monitor's
                // connection.
                S3000FlashWizard wd = new S3000FlashWizard();
                wd.Connection = new Connection();
                wd.Connection.Address = 0xFA;
                wd.Connection.Channel = channel;
                _ui.ShowDialog(wd);
            }
            catch(Exception ex)
            {
                // Any failure in disconnecting or in the dialog is reported, and the finally block
                // still runs.
                _errReporter.ReportError(Resources.IDS_FAILEDFLASH, ex);
            }
            finally
            {
                // Reconnects only if ConnStatPrev holds STATUS_RECONNECT at this point. This
                // method itself only sets it to connected or disconnected.
                if(Global.ConnStatPrev == STATUS_RECONNECT)
                {
                    // Connect the connection so comm. with J1939 can work again.
                    _connection.Connect();
                }
                // Resetting the status means the next run starts from none.
                Global.ConnStatPrev = STATUS_NONE;
            }
            _menuCommand.Checked = false;
        }
    }
}
