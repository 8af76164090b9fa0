/*
 * Runs a page-by-page wizard that writes an image file into an MEFI ECU's flash memory over a CAN
 * connection. The user picks and validates an image file, may enter an override password, and
 * picks a CAN channel, unless a caller has already supplied a connection through the Connection
 * property. When the flash page opens, the UI thread queues DoFlashing on the thread pool. The
 * worker pushes progress back through the Invoke-based action properties and finishes through
 * CompleteFlash, which picks the finish or error page and releases a connection the wizard opened
 * itself. The welcome-page choice and the last CAN channel are kept under one key in the current
 * user's registry.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;
using System.IO;

using Microsoft.Win32;

using LanmeVia.Controls;

using SelleZo.CAN;
using SelleZo.J1939;
using SelleZo.Utils;

namespace SelleZo.MEFI.FlashLoader
{
	/// <summary>
	/// The MeFI flash download wizard.
	/// </summary>
    public partial class MEFIFlashWizard : Form
    {
        // The information required to start the flashing process.
        private class MeFIFlashStartInformation
        {
            /// <summary>
            /// Holds the inputs the worker thread needs, copied from the form before the worker is
            /// queued, so that DoFlashing does not read controls from a pool thread.
            /// </summary>
            private string _file;

            public string File
            {
                get { return this._file; }
                set { this._file = value; }
            }

            private string _imagePassword;

            public string ImagePassword
            {
                get { return this._imagePassword; }
                set { this._imagePassword = value; }
            }

            private bool _forceDownload;

            public bool ForceDownload
            {
                get { return this._forceDownload; }
                set { this._forceDownload = value; }
            }

            private bool _tryCalOnly;

            public bool TryCalOnly
            {
                get { return this._tryCalOnly; }
                set { this._tryCalOnly = value; }
            }

            private IConnection _connection = null;

            public IConnection Connection
            {
                get { return this._connection; }
                set { this._connection = value; }
            }

            /// <summary>
            /// Stores each argument unchanged. No argument is checked for null.
            /// </summary>
            public MeFIFlashStartInformation(
                string file,
                string imagePassword,
                bool forceDownload,
                bool tryCalOnly,
                IConnection connection)
            {
                this._file = file;
                this._imagePassword = imagePassword;
                this._forceDownload = forceDownload;
                this._tryCalOnly = tryCalOnly;
                this._connection = connection;
            }
        }

        // An action to be run on the user interface thread.
        private delegate void ActionDelegate();

        #region Class Variables
        /// <summary>
        /// Number of wrong override passwords allowed in one run of the wizard. The next wrong
        /// entry closes it.
        /// </summary>
        private const int MAX_PASSWORD_ERRORS = 5;
        /// <summary>
        /// The connection used for flashing. It is either given by a caller through Connection or
        /// created on the connection page. It is null when no connection exists or after
        /// DisposeOwnConnection releases one the wizard created.
        /// </summary>
        private IConnection _connection = null;
        /// <summary>
        /// True when the caller supplied the connection. The wizard then skips the connection page
        /// and never disposes that connection.
        /// </summary>
        private bool _connectionSet = false;
        /// <summary>
        /// True when the connection was already open before flashing began. CompleteFlash
        /// disconnects only when this is false.
        /// </summary>
        private bool _connectionPreConnected = false;
        /// <summary>
        /// Whether the password page is needed. Set from txtMeFIFile_TextChanged.
        /// </summary>
        private bool _requestPassword = false;
        private bool _requestOverridePassword = false;
        private string _errorMessage = null;
        private bool _errorIsSevere = false;
        /// <summary>
        /// Controls whether the error page shows the do-not-power-down warning.
        /// </summary>
        private bool _flashErased = false;
        /// <summary>
        /// Set on the UI thread by CompleteFlash. Until then the flash page refuses to be left.
        /// </summary>
        private bool _flashCompleted = false;
        /// <summary>
        /// True only when a non-empty, correct override password was entered on the password page.
        /// </summary>
        private bool _forceDownload = false;
        private int _passwordErrors = 0;
        private ChannelInfo _selectedCanChannel = null;
        /// <summary>
        /// Index of the page the wizard is switching to, after any page skipping. Recorded in
        /// wizard_BeforeSwitchPages so that deactivation handlers can tell which way the user is
        /// going.
        /// </summary>
        private int _nextPageToShow = 0;
        /// <summary>
        /// Lets the welcome page skip itself only on its first activation, so Back can still reach
        /// it later.
        /// </summary>
        private bool _firstTimeWelcome = true;
        #endregion

        /// <summary>
        /// Explicit connection with which to do the update.
        /// </summary>
        public IConnection Connection
        {
            // Returns the current connection, whether supplied or created by the wizard.
            get 
            {
                return _connection;
            }
            // Supplying a connection makes the wizard skip the channel page. If the connection is
            // already open, it is left open after flashing.
            set 
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                _connection = value; 
                _connectionSet = true;
                if (_connection.IsConnected)
                {
                    _connectionPreConnected = true;
                }
            }
        }


        /// <summary>
        /// The main constructor for the MEFIFlashWizard class.
        /// </summary>
        public MEFIFlashWizard()
        {
            // The stored channel is loaded after the controls exist, so the connection page can
            // restore it when it first opens.
            this.InitializeComponent();
            _selectedCanChannel = LoadCANChannelSelection();
            // The checkbox is the inverse of the stored setting. When no setting is stored, the
            // page is shown and the box starts unchecked.
            this.checkHideWelcomePage.Checked = !this.ShowWelcomePage;
        }

        /// <summary>
        /// The text describing the current primary action.
        /// </summary>
        private string PrimaryActionText
        {
            // Called from the worker thread. Invoke runs the label update on the UI thread and
            // blocks the worker until it is done.
            set
            {
                ActionDelegate d =
                    delegate()
                    {
                        this.lblPrimaryFlashAction.Text = value;
                    };
                this.Invoke(d);
            }
        }

        /// <summary>
        /// The text describing the current secondary action.
        /// </summary>
        private string SecondaryActionText
        {
            // Marshals the secondary label text to the UI thread the same way as
            // PrimaryActionText.
            set
            {
                ActionDelegate d =
                    delegate()
                    {
                        this.lblSecondaryFlashAction.Text = value;
                    };
                this.Invoke(d);
            }
        }

        /// <summary>
        /// The progress of the current primary action.
        /// </summary>
        private int PrimaryActionPercent
        {
            // Marshals the value to the UI thread. The progress bar throws if the value is outside
            // its range, and with designer defaults that range is 0 to 100.
            set
            {
                ActionDelegate d =
                    delegate()
                    {
                        this.progressPrimaryFlashAction.Value = value;
                    };
                this.Invoke(d);
            }
        }

        /// <summary>
        /// The progress of the current secondary action.
        /// </summary>
        private int SecondaryActionPercent
        {
            // Marshals the secondary progress value to the UI thread. The same range rule applies
            // as for PrimaryActionPercent.
            set
            {
                ActionDelegate d =
                    delegate()
                    {
                        this.progressSecondaryFlashAction.Value = value;
                    };
                this.Invoke(d);
            }
        }

        /// <summary>
        /// The worker thread for the MeFIFlashLoader class.
        /// </summary>
        /// <param name="state">The MeFIFlashStartInformation required
        /// to start the flashing process.</param>
        private void DoFlashing(Object state)
        {
            // Runs on a pool thread. Every exception, including one from connecting, reading the
            // image or flashing, is caught and reported through CompleteFlash as a non-severe
            // error with the exception's message.
            try
            {
                MeFIFlashStartInformation flashInfo = (MeFIFlashStartInformation)state;

                using (MeFIFlashLoader loader = new MeFIFlashLoader())
                {
                    // Connect if not already connected.
                    if (!flashInfo.Connection.IsConnected)
                    {
                        // The wizard opened the connection here, so it is marked as not
                        // pre-connected. CompleteFlash will then close it again.
                        this._connection.Connect();
                        this._connectionPreConnected = false;
                    }

                    // Hook into the events for the loader progress and status display.
                    loader.PrimaryActionTextChanged += new EventHandler(
                        delegate(object src, EventArgs ea)
                        {
                            this.PrimaryActionText = loader.PrimaryActionText;
                        });

                    loader.PrimaryActionProgressChanged += new EventHandler(
                        delegate(object src, EventArgs ea)
                        {
                            this.PrimaryActionPercent = loader.PrimaryActionProgress;
                        });

                    // Perform the actual flashing.
                    this.PrimaryActionText = RES.ACTION_INITIALIZING;
                    this.PrimaryActionPercent = 0;
                    // The image is read with the image password before flashing. A read failure
                    // throws, and the exception reaches the catch below.
                    MeFIImage image = new MeFIImage();
                    image.ReadFile(flashInfo.File, flashInfo.ImagePassword);
                    loader.FlashImage(image, flashInfo.Connection, flashInfo.ImagePassword);
                    this.PrimaryActionText = RES.ACTION_FINISHING;
                    this.PrimaryActionPercent = 100;
                    this.SecondaryActionText = RES.ACTION_FINISHING;
                    this.SecondaryActionPercent = 100;
                }

                // Called after the using block, so the loader is already disposed when the wizard
                // moves to the finish page.
                this.CompleteFlash(false, false, null);
            }
            catch (Exception ex)
            {
                this.CompleteFlash(true, false, ex.Message);
            }
        }

        /// <summary>
        /// Deal with the flashing process completing in either 
        /// success or failure.
        /// </summary>
        /// <param name="errorOccured">True if an error occured.
        /// False if not.</param>
        /// <param name="errorIsSevere">True if the error was severe
        /// meaning the MeFI ECU is quite possibly unusable or damaged.</param>
        /// <param name="errorMessage">The message associated with the
        /// error if any.</param>
        private void CompleteFlash(bool errorOccured, bool errorIsSevere, string errorMessage)
        {
            // The whole completion runs on the UI thread through Invoke. _flashCompleted is set
            // before SelectedPage changes so that the flash page's BeforeDeactivatePage check lets
            // the switch through.
            ActionDelegate d =
                delegate()
                {
                    this._flashCompleted = true;
                    // The error page reads _errorIsSevere and _errorMessage when it activates, so
                    // both are stored before the page is selected.
                    if (errorOccured)
                    {
                        this._errorIsSevere = errorIsSevere;
                        this._errorMessage = errorMessage;
                        this.wizard.SelectedPage = this.pageError;
                    }
                    else
                    {
                        this.wizard.SelectedPage = this.pageFinish;
                    }
                    // Disconnect if the connection was originally closed.
                    if (!_connectionPreConnected)
                    {
                        // This also runs after a failure, returning the connection to the state it
                        // was in before flashing.
                        this._connection.Disconnect();
                    }
                    DisposeOwnConnection();
                };
            this.Invoke(d);
        }

        /// <summary>
        /// Releases the connection only when the wizard created it, meaning _connectionSet is
        /// false. It then clears the field. A caller-supplied connection is never disposed or
        /// cleared here.
        /// </summary>
        private void DisposeOwnConnection()
        {
            // Dispose of any own created connections.
            if (!this._connectionSet)
            {
                IDisposable disposable = this._connection as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
                this._connection = null;
            }
        }

        /// <summary>
        /// Determine if the selected file is a valid MeFI file.
        /// </summary>
        /// <returns>True if the file exists and can be read.</returns>
        private bool HasValidMeFI()
        {
            // Returns true only when the file exists and its image information can be read. Any
            // exception from the read counts as invalid.
            try
            {
                if (!File.Exists(this.txtMeFIFile.Text))
                {
                    return false;
                }

                MeFIImageInfo info = new MeFIImageInfo();

                info.ReadFile(this.txtMeFIFile.Text);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Update the error page based on the error type.
        /// </summary>
        private void UpdateErrorPage()
        {
            // The hard-error icon is moved onto the soft-error icon's position, so whichever of
            // the two is visible appears in the same place.
            this.pictWarnHardError.Location = this.pictWarnSoftError.Location;
            this.wizard.NextEnabled = false;
            this.wizard.BackEnabled = false;
            this.pictWarnHardError.Visible = this._errorIsSevere;
            this.pictWarnSoftError.Visible = !this._errorIsSevere;
            this.lblErrorDescription.Text = this._errorMessage;
            // The retry warning and its icon appear only when _flashErased is set.
            this.lblInfoRetryNoBoot.Visible = this._flashErased;
            this.pictInfoRetryNoBoot.Visible = this._flashErased;
        }

        /// <summary>
        /// Load previous CAN channel selection from the registry.
        /// </summary>
        /// <returns>Null if no previous important settings exist.</returns>
        private ChannelInfo LoadCANChannelSelection()
        {
            // Any failure returns null, so the connection page simply starts with no channel
            // selected. This includes a missing key, missing values, an unknown device or an
            // unknown channel name.
            try
            {
                RegistryKey key =
                    Registry.CurrentUser.OpenSubKey(@"Software\SelleZo\MEFIFlashWizard\2.0");
                if (key == null) return null;

                string device = key.GetValue("DefaultDevice") as string;
                string channel = key.GetValue("DefaultChannel") as string;

                if (device == null || channel == null) return null;

                DeviceInfo info =
                    DeviceInfo.GetDeviceInfo(device);
                // A device is created only to look up the channel by name and is disposed before
                // returning. The returned ChannelInfo is later opened with OpenChannel on the
                // connection page.
                using (IDevice dev = info.CreateDevice())
                {
                    return dev.Channels[channel];
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Save the given CAN channel selection as the new default in 
        /// the registry.
        /// </summary>
        /// <param name="selectedCanChannel">The new CAN channel selection.</param>
        private void SaveCANChannelSelection(ChannelInfo selectedCanChannel)
        {
            // Failures are swallowed. Not remembering the channel does not stop the wizard.
            try
            {
                RegistryKey key =
                    Registry.CurrentUser.CreateSubKey(@"Software\SelleZo\MEFIFlashWizard\2.0");
                if (key == null) return;

                key.SetValue("DefaultDevice", selectedCanChannel.OwnerDevice.DeviceInfo.Name,
                    RegistryValueKind.String);
                key.SetValue("DefaultChannel", selectedCanChannel.ChannelName,
                    RegistryValueKind.String);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Determine whether to show the welcome page or not, based upon
        /// the registry setting.
        /// </summary>
        private bool ShowWelcomePage
        {
            // When no value is stored, the default 1 means "show". Any other stored number hides
            // the page, and a value that cannot be converted counts as "show".
            get
            {
                RegistryKey key =
                    Registry.CurrentUser.CreateSubKey(@"Software\SelleZo\MEFIFlashWizard\2.0");

                if (key == null) return true;

                try
                {
                    return Convert.ToInt32(
                        key.GetValue("ShowWelcomePage", 1))
                        == 1;
                }
                catch
                {
                    return true;
                }
            }

            set 
            {
                RegistryKey key =
                    Registry.CurrentUser.CreateSubKey(@"Software\SelleZo\MEFIFlashWizard\2.0");

                if (key == null) return;

                 // Stored as a DWORD of 1 or 0, matching what the getter compares against.
                 key.SetValue("ShowWelcomePage", value ? 1 : 0, RegistryValueKind.DWord);
           }
        }

        #region Event Handlers

        /// <summary>
        /// Skip the pages that don't need to be displayed.
        /// </summary>
        private void wizard_BeforeSwitchPages(object sender, Wizard.BeforeSwitchPagesEventArgs e)
        {
            // With the page order Welcome 0, OpenFile 1, Password 2, Connection 3, an unneeded
            // page is skipped by moving one step further in the direction of travel. For example,
            // moving from 1 toward 2 when no password is needed gives NewIndex 3, and moving back
            // from 3 gives 1.
            if (e.NewIndex == this.wizard.Pages.IndexOf(this.pagePassword))
            {
                if (!this._requestPassword && !this._requestOverridePassword)
                {
                    // Skip the password page without displaying anything.
                    if (e.OldIndex < e.NewIndex)
                    {
                        e.NewIndex += 1;
                    }
                    else
                    {
                        e.NewIndex -= 1;
                    }
                }
            }
            else if (e.NewIndex == this.wizard.Pages.IndexOf(this.pageConnection))
            {
                // A caller-supplied connection makes channel selection unnecessary, so this page
                // is skipped the same way.
                if (this._connectionSet)
                {
                    // Skip the connection selection page without displaying anything.
                    if (e.OldIndex < e.NewIndex)
                    {
                        e.NewIndex += 1;
                    }
                    else
                    {
                        e.NewIndex -= 1;
                    }
                }
            }
            // Stored after any skipping, so it is the page that will actually be shown.
            this._nextPageToShow = e.NewIndex;
        }

        private void pageWelcome_ActivatePage(object sender, EventArgs e)
        {
            // Goto page 2 automatically if this is the 
            // first time through and the user has decided
            // that they don't want to see the welcome page.
            if (this._firstTimeWelcome)
            {
                if (!this.ShowWelcomePage)
                {
                    // The welcome page is passed over automatically only on the first visit, when
                    // the stored setting says to hide it.
                    this.wizard.Next();
                }
            }
            this._firstTimeWelcome = false;
        }

        private void pageWelcome_BeforeDeactivatePage(object sender, CancelEventArgs e)
        {
            e.Cancel = false;
            // The setting is written to the registry every time the user leaves the welcome page,
            // whichever way they go.
            this.ShowWelcomePage = !this.checkHideWelcomePage.Checked;
        }

        private void pageOpenFile_ActivatePage(object sender, EventArgs e)
        {
            // Next is enabled only when the file already in the text box exists and parses.
            this.wizard.NextEnabled = this.HasValidMeFI();
            this.wizard.BackEnabled = true;
        }

        private void pageOpenFile_BeforeDeactivatePage(object sender, CancelEventArgs e)
        {
            string errorMessage = null;

            try
            {
                // Leaving toward the welcome page (index 0) needs no valid file. Any forward move
                // needs the file to exist and parse, otherwise the switch is cancelled and the
                // problem is shown.
                if (this._nextPageToShow != 0)
                {
                    if (!File.Exists(this.txtMeFIFile.Text))
                    {
                        errorMessage = RES.ERR_FILENOTFOUND;
                        e.Cancel = true;
                    }
                    else
                    {
                        // This will throw an error if the file is not a valid Me FI file.
                        MeFIImageInfo info = new MeFIImageInfo();
                        info.ReadFile(this.txtMeFIFile.Text);
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                e.Cancel = true;
            }

            if (errorMessage != null)
            {
                MessageBox.Show(this,
                    errorMessage, RES.ERR_OPENMeFIERROR,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void pagePassword_ActivatePage(object sender, EventArgs e)
        {
            // Each password box is usable only when its password has been requested. The override
            // notice is shown only with the override box.
            this.lblImagePassword.Enabled = this._requestPassword;
            this.txtImagePassword.Enabled = this._requestPassword;
            this.lblOverridePassword.Enabled = this._requestOverridePassword;
            this.txtOverridePassword.Enabled = this._requestOverridePassword;
            this.lblOverridePasswordNotice.Visible = this._requestOverridePassword;
            this.pictOverridePasswordNotice.Visible = this._requestOverridePassword;
        }

        private void pagePassword_BeforeDeactivatePage(object sender, CancelEventArgs e)
        {
            try
            {
                bool encounteredError = false;
                MeFIImageInfo info = new MeFIImageInfo();

                // The image information is read again here. A read failure shows a message and
                // keeps the user on the page.
                info.ReadFile(this.txtMeFIFile.Text);

                // An empty override password is accepted and turns forcing off. A non-empty
                // correct one turns forcing on. A non-empty wrong one marks the box with an error
                // and blocks leaving the page.
                if (this._requestOverridePassword)
                {
                    if ((this.txtOverridePassword.Text != "") &&
                        (!info.CheckOverridePassword(this.txtOverridePassword.Text)))
                    {
                        this.errProvider.SetError(this.txtOverridePassword, RES.ERR_INVALIDPASSWORD);
                        encounteredError = true;
                        this._forceDownload = false;
                    }
                    else if (this.txtOverridePassword.Text != "")
                    {
                        this._forceDownload = true;
                    }
                    else
                    {
                        this._forceDownload = false;
                    }
                }

                if (encounteredError)
                {
                    e.Cancel = true;
                    // Limit the invalid password attempts in this instance of the
                    // wizard. Do this by simulating a cancel going back to the first
                    // page.
                    if (++this._passwordErrors > MAX_PASSWORD_ERRORS)
                    {
                        MessageBox.Show(this,
                            RES.ERR_PASSWORDLIMIT,
                            RES.ERR_PASSWORDLIMIT_TITLE,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        this.DialogResult = DialogResult.Cancel;
                        this.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this,
                    ex.Message, RES.ERR_OPENMeFIERROR,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
            }
        }

        private void pageConnection_ActivatePage(object sender, EventArgs e)
        {
            // Restore the previous selection.
            this.channelChooser.SelectedChannel = this._selectedCanChannel;
            // Next stays disabled until a channel is chosen, for example when no stored channel
            // could be loaded.
            this.wizard.NextEnabled = !(this.channelChooser.SelectedChannel == null);
        }

        private void pageConnection_BeforeDeactivatePage(object sender, CancelEventArgs e)
        {
            this._selectedCanChannel = this.channelChooser.SelectedChannel;
            // Leaving without a channel is refused in both directions.
            if (this._selectedCanChannel == null)
            {
                e.Cancel = true;
            }
            else
            {
                // The channel is saved before the Back check, so a ticked box remembers the choice
                // even when the user goes back.
                if (this.checkRememberChannel.Checked)
                {
                    this.SaveCANChannelSelection(this._selectedCanChannel);
                }
                // No connection is needed when going back.
                if (this.wizard.BackClicked) return;
                // Open a connection based on the selected CAN channel.
                try
                {
                    // Release a connection opened on an earlier visit to this page.
                    if ((this._connection != null) && !this._connectionSet && this._connection.IsConnected)
                    {
                        // Going Next again after an earlier visit first closes and disposes the
                        // connection the wizard opened last time. This keeps only one channel in
                        // use.
                        this._connection.Disconnect();
                    }
                    DisposeOwnConnection();
                    // Flag the connection as needing to be disposed of.
                    this._connectionSet = false;
                    // A fresh J1939 connection is built on the chosen channel and opened here,
                    // before the ready page. This way a failure to connect keeps the user on the
                    // channel page.
                    this._connection = new SelleZo.J1939.Connection();
                    this._connection.Channel = this._selectedCanChannel.OpenChannel();
                    this._connection.Address = (byte)0xFA;
                    this._connectionPreConnected = false;
                    this._connection.Connect();
                }
                catch (Exception ex)
                {
                    // The partly built connection is released, the error is reported, and the page
                    // change is cancelled.
                    DisposeOwnConnection();
                    MessageBoxErrorReporter mbe = new MessageBoxErrorReporter();
                    mbe.ReportError(RES.ERR_OPENCONNECTION, ex);
                    e.Cancel = true;
                }
            }
        }

        private void pageReady_ActivatePage(object sender, EventArgs e)
        {
            this.wizard.NextEnabled = true;
        }

        private void pageReady_BeforeDeactivatePage(object sender, CancelEventArgs e)
        {
            e.Cancel = false;
        }

        private void pageFlash_ActivatePage(object sender, EventArgs e)
        {
            // Every button is disabled while flashing. Leaving this page happens only through
            // CompleteFlash.
            this.wizard.NextEnabled = false;
            this.wizard.BackEnabled = false;
            this.wizard.CancelEnabled = false;

            // The UI thread stays free for progress updates while the worker flashes. The start
            // information takes a copy of the control values and the connection at this moment.
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.DoFlashing), 
                new MeFIFlashStartInformation(this.txtMeFIFile.Text,
                this.txtImagePassword.Text, this._forceDownload,
                checkTryCalOnly.Checked, this._connection));
        }

        private void pageFlash_BeforeDeactivatePage(object sender, CancelEventArgs e)
        {
            // Blocks any page change until the worker has finished, whether it succeeded or
            // failed.
            e.Cancel = !this._flashCompleted;
        }

        private void pageError_ActivatePage(object sender, EventArgs e)
        {
            // With no error text, the wizard moves on to the next page, which is the finish page.
            if ((this._errorMessage == null) || (this._errorMessage == string.Empty))
            {
                this.wizard.Next();
            }
            else
            {
                // Only Cancel stays available, so from here the wizard can only be closed.
                this.UpdateErrorPage();
                this.wizard.NextEnabled = false;
                this.wizard.BackEnabled = false;
                this.wizard.CancelEnabled = true;
            }
        }

        private void pageError_BeforeDeactivatePage(object sender, CancelEventArgs e)
        {
            e.Cancel = false;
        }

        private void pageFinish_ActivatePage(object sender, EventArgs e)
        {
            // Only Cancel stays available, which closes the wizard after a successful flash.
            this.wizard.NextEnabled = false;
            this.wizard.BackEnabled = false;
            this.wizard.CancelEnabled = true;
        }

        private void pageFinish_BeforeDeactivatePage(object sender, CancelEventArgs e)
        {
            e.Cancel = false;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // The dialog starts from the path already typed. The text box changes only when the
            // user confirms, which also fires txtMeFIFile_TextChanged.
            this.openMeFIFile.FileName = this.txtMeFIFile.Text;
            if (this.openMeFIFile.ShowDialog() == DialogResult.OK)
            {
                this.txtMeFIFile.Text = this.openMeFIFile.FileName;
            }
        }

        private void txtMeFIFile_TextChanged(object sender, EventArgs e)
        {
            // Runs on every keystroke in the path box. If the typed path parses, Next is enabled.
            // If it does not, the file information labels are cleared and Next is disabled.
            try
            {
                MeFIImageInfo info = new MeFIImageInfo();

                info.ReadFile(this.txtMeFIFile.Text);

                this._requestPassword = true;
                this.wizard.NextEnabled = true;
            }
            catch (Exception)
            {
                checkTryCalOnly.Enabled = true;
                checkTryCalOnly.Checked = true;

                this.lblEngineSize.Text = string.Empty;
                this.lblFuelType.Text = string.Empty;
                this.lblCertType.Text = string.Empty;
                this.lblHardwareVersion.Text = string.Empty;
                this.lblCalibrationVersion.Text = string.Empty;
                this.lblSoftwareVersion.Text = string.Empty;
                this.lblPasswordProtected.Text = string.Empty;
                this.lblComments.Text = string.Empty;
                this._requestPassword = false;
                this.wizard.NextEnabled = false;
            }
        }

        private void txtPassword_TextChanged(object sender, EventArgs e)
        {
            // One handler serves both password boxes. Typing clears the error mark on whichever
            // box raised the event.
            this.errProvider.SetError(sender as Control, "");
        }

        private void channelChooser_SelectedChannelChanged(object sender, EventArgs e)
        {
            // Next belongs to whichever page is current, so the chooser updates it only while the
            // connection page is shown.
            if (this.wizard.SelectedPage == this.pageConnection)
            {
                this.wizard.NextEnabled = !(this.channelChooser.SelectedChannel == null);
            }
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Enter acts as Next unless focus is on a button, which handles Enter itself, or on a
            // multiline text box, where Enter adds a line. It also acts only when Next is enabled.
            if (keyData == (Keys.Return))
            {
                Control control = this.GetFocusedControl(this.Controls);
                if ((control as Button) == null)
                {
                    if (!(((control as TextBox) != null) && (control as TextBox).Multiline))
                    {
                        if (this.wizard.NextEnabled)
                        {
                            this.wizard.Next();
                            return true;
                        }
                    }
                }
            }
            else if (keyData == (Keys.Escape))
            {
                // Escape cancels only when the current page allows cancelling. During flashing it
                // falls through to the default handling.
                if (this.wizard.CancelEnabled)
                {
                    this.wizard.DoCancel();
                    return true;
                }
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Depth-first search through the nested controls. Returns the first control whose Focused
        /// is true, or null when none has focus.
        /// </summary>
        private Control GetFocusedControl(Control.ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                if (control.Focused)
                {
                    return control;
                }
                Control focusedControl = this.GetFocusedControl(control.Controls);
                if (focusedControl != null)
                {
                    return focusedControl;
                }
            }
            return null;
        }

        #endregion
    }
}
