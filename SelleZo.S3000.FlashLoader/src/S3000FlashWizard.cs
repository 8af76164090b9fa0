/*
 * Runs a page-by-page wizard that takes an S3000 image file, any passwords it needs and a CAN
 * channel, then flashes the ECU on a thread-pool thread. Each page's BeforeDeactivatePage handler
 * validates input and cancels the move on failure, while wizard_BeforeSwitchPages skips the
 * password page when no password is required and skips the connection page when a caller supplied
 * a connection through Connection. The flash page queues DoFlashing, which pushes progress to the
 * UI through Invoke-based setters and ends in CompleteFlash, which picks the error or finish page
 * and releases the connection. Current-user registry values hold the welcome-page choice and the
 * last CAN channel.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using LanmeVia.Controls;
using SelleZo.CAN;
using SelleZo.J1939;
using SelleZo.Utils;
using SelleZo.MEFI.FlashLoader;
using Microsoft.Win32;

namespace SelleZo.S3000.FlashLoader {
	public partial class S3000FlashWizard : System.Windows.Forms.Form {
		#region Class private variables
		/// <summary>
		/// The link to the ECU, either supplied through Connection or created when leaving the
		/// connection page.
		/// </summary>
		private IConnection _connection = null;
		/// <summary>
		/// True when the caller supplied the connection; the connection page is then skipped and
		/// DisposeOwnConnection leaves the object alone.
		/// </summary>
		private bool _connectionSet = false;
		/// <summary>
		/// CompleteFlash disconnects only when this is false, so a link that was already connected
		/// when handed in stays connected.
		/// </summary>
		private bool _connectionPreConnected = false;
		/// <summary>
		/// Set from the image header in txtS3KFile_TextChanged; when this and
		/// _requestOverridePassword are both false the password page is skipped.
		/// </summary>
		private bool _requestPassword = false;
		private bool _requestOverridePassword = false;
		/// <summary>
		/// Filled by CompleteFlash on failure and shown by UpdateErrorPage; null or empty makes the
		/// error page pass straight on.
		/// </summary>
		private string _errorMessage = null;
		private bool _errorIsSevere = false;
		/// <summary>
		/// Set by the loader's FlashErased event; on the error page it shows the warning not to
		/// power down the ECU.
		/// </summary>
		private bool _flashErased = false;
		/// <summary>
		/// pageFlash refuses to be left until CompleteFlash sets this.
		/// </summary>
		private bool _flashCompleted = false;
		/// <summary>
		/// True only when a non-empty override password passed CheckOverridePassword on the
		/// password page.
		/// </summary>
		private bool _forceDownload = false;
		/// <summary>
		/// _passwordErrors is incremented before the comparison, so the sixth rejected attempt
		/// closes the wizard.
		/// </summary>
		private const int MAX_PASSWORD_ERRORS = 5;
		private int _passwordErrors = 0;
		private ChannelInfo _selectedCanChannel = null;

		/// <summary>
		/// Target page index recorded by wizard_BeforeSwitchPages; pageOpenFile treats 0, the
		/// welcome page, as a move back.
		/// </summary>
		private int _nextPageToShow = 0;
		/// <summary>
		/// Limits the automatic skip of the welcome page to its first activation, so Back can still
		/// reach it later.
		/// </summary>
		private bool _firstTimeWelcome = true;
		#endregion

		#region Delegates
		/// <summary>
		/// Parameterless delegate used to run UI updates through Invoke.
		/// </summary>
		private delegate void ActionDelegate();
		#endregion

		#region S3K Flash Start Information
		/// <summary>
		/// Carries the inputs captured on the UI thread to DoFlashing as its thread-pool state
		/// object.
		/// </summary>
		private class S3KFlashStartInformation {
			private string _file;
			private bool _forceDownload;
			private bool _tryCalOnly;
			private string _imagePassword;

			public string File {
				get {
					return _file;
				}
				set {
					_file = value;
				}
			}
			public string ImagePassword {
				get {
					return _imagePassword;
				}
				set {
					_imagePassword = value;
				}
			}
			public bool ForceDownload {
				get {
					return _forceDownload;
				}
				set {
					_forceDownload = value;
				}
			}
			public bool TryCalOnly {
				get {
					return _tryCalOnly;
				}
				set {
					_tryCalOnly = value;
				}
			}
			public IConnection Connection {
				get {
					return _connection;
				}
				set {
					_connection = value;
				}
			}
			private IConnection _connection = null;

			public S3KFlashStartInformation(string file, string imagePassword, bool forceDownload, bool tryCalOnly, IConnection connection) {
				_file = file;
				_imagePassword = imagePassword;
				_forceDownload = forceDownload;
				_tryCalOnly = tryCalOnly;
				_connection = connection;
			}
		}
		#endregion

		#region Main Form
		public S3000FlashWizard() {
			InitializeComponent();

			// A null result leaves the channel chooser empty until the user picks one.
			_selectedCanChannel = LoadCANChannelSelection();
			// The checkbox shows the inverse of the stored flag, so a stored 0 appears checked.
			checkHideWelcomePage.Checked = !ShowWelcomePage;
		}

		#endregion

		#region Flashing Thread

		/// <summary>
		/// Runs on a thread-pool thread, so every UI change goes through the Invoke-based setters;
		/// any exception, from reading the image or from flashing, ends in CompleteFlash with its
		/// message.
		/// </summary>
		private void DoFlashing(object state) {
			try {
				S3KFlashStartInformation fi = (S3KFlashStartInformation)state;

				EventHandler textHandler=null, progressHandler=null, subTextHandler=null, subProgressHandler=null;

				using (S3KFlashLoader ldr = new S3KFlashLoader()) {
					// A link that is not yet connected is connected here and marked as not
					// pre-connected, so CompleteFlash disconnects it afterwards.
					if (fi.Connection.IsConnected == false) {
						_connection.Connect();
						_connectionPreConnected = false;
					}

					// Each loader event copies the matching text or progress value onto the flash
					// page.
					ldr.PrimaryActionTextChanged += textHandler = delegate(object src, EventArgs ea) {
						this.PrimaryActionText = ldr.PrimaryActionText;
					};
					ldr.PrimaryActionProgressChanged += progressHandler = delegate(object src, EventArgs ea) {
						this.PrimaryActionPercent = ldr.PrimaryActionProgress;
					};
					ldr.SecondaryActionTextChanged += subTextHandler = delegate(object src, EventArgs ea) {
						this.SecondaryActionText = ldr.SecondaryActionText;
					};
					ldr.SecondaryActionProgressChanged += subProgressHandler = delegate(object src, EventArgs ea) {
						this.SecondaryActionPercent = ldr.SecondaryActionProgress;
					};
					ldr.FlashErased += delegate(object src, EventArgs ea) {
						_flashErased = true;
					};

					this.PrimaryActionText = RES.ACTION_INITIALIZING;
					this.PrimaryActionPercent = 0;
					this.SecondaryActionText = RES.ACTION_PROCESSING_FILE;
					this.SecondaryActionPercent = 0;

					// Reading and unlocking the image counts as the secondary step, which is why
					// that bar is set to 100 once ReadFile returns.
					S3KImage img = new S3KImage();
					img.ReadFile(fi.File, fi.ImagePassword);

					this.SecondaryActionPercent = 100;

					// Blocks this worker thread until the loader has written the image; the force
					// flag comes from the password page.
					ldr.FlashImage(img, fi.ForceDownload, fi.Connection, checkTryCalOnly.Checked);

					this.PrimaryActionText = RES.ACTION_FINISHING;
					this.PrimaryActionPercent = 100;

					this.SecondaryActionText = RES.ACTION_FINISHING;
					this.SecondaryActionPercent = 100;
				}

				CompleteFlash(false, false, null);
			} catch (Exception e) {
				CompleteFlash(true, false, e.Message);
			}

		}

		/// <summary>
		/// Runs synchronously on the UI thread; _flashCompleted is set before the page switch so
		/// pageFlash_BeforeDeactivatePage lets the wizard leave. Both shown callers pass false for
		/// errorIsSevere.
		/// </summary>
		private void CompleteFlash(bool errorOccured, bool errorIsSevere, string errorMessage) {
			this.Invoke(new ActionDelegate(delegate() {
				_flashCompleted = true;

				if (errorOccured) {
					_errorIsSevere = errorIsSevere;
					_errorMessage = errorMessage;
					wizard.SelectedPage = this.pageError;
				} else {
					wizard.SelectedPage = this.pageFinish;
				}

				// Disconnects only links this flow connected itself; a caller's already-connected
				// link stays open.
				if (_connectionPreConnected == false) {
					_connection.Disconnect();
				}

				DisposeOwnConnection();
			}));
		}

		#endregion

		#region Private Methods
		/// <summary>
		/// Disposes of the connection when this wizard opened it, not the caller.
		/// </summary>
		private void DisposeOwnConnection() {
			// A caller-supplied connection is never disposed or cleared here; only one this wizard
			// created is.
			if (_connectionSet == false) {
				IDisposable disposer = _connection as IDisposable;
				if (disposer != null) {
					disposer.Dispose();
				}
				_connection = null;
			}
		}

		/// <summary>
		/// True only when the file exists and its header parses; any exception counts as invalid.
		/// </summary>
		private bool HasValidS3K() {
			try {
				if (System.IO.File.Exists(txtS3KFile.Text) == false) return false;

				S3KImageInfo info = new S3KImageInfo();
				info.ReadFile(txtS3KFile.Text);
			} catch (Exception) {
				return false;
			}

			return true;
		}

		private void UpdateErrorPage() {
			// Puts the hard-error icon where the soft-error icon sits, so whichever is visible
			// appears in the same place.
			pictWarnHardError.Location = pictWarnSoftError.Location;

			wizard.NextEnabled = false;
			wizard.BackEnabled = false;

			pictWarnHardError.Visible = _errorIsSevere;
			pictWarnSoftError.Visible = !_errorIsSevere;
			lblErrorDescription.Text = _errorMessage;
			lblInfoRetryNoBoot.Visible = _flashErased;
			pictInfoRetryNoBoot.Visible = _flashErased;
		}

		/// <summary>
		/// Returns null when the key or either value is missing or when any step throws, for
		/// example when the saved device cannot be found; the device is created only to look up the
		/// channel by name and is disposed afterwards.
		/// </summary>
		private ChannelInfo LoadCANChannelSelection() {
			try {
				RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\SelleZo\S3000FlashWizard\2.0", false);
				if (key == null) return null;

				string deviceName = (string)key.GetValue("DefaultDevice");
				string channelName = (string)key.GetValue("DefaultChannel");

				if (deviceName == null || channelName == null) return null;

				DeviceInfo deviceInfo = DeviceInfo.GetDeviceInfo(deviceName);

				using (IDevice device = deviceInfo.CreateDevice()) {
					return device.Channels[channelName];
				}
			} catch {
				return null;
			}
		}

		/// <summary>
		/// Failures are swallowed, so the selection simply is not remembered.
		/// </summary>
		private void SaveCANChannelSelection(ChannelInfo selectedCanChannel) {
			try {
				RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\SelleZo\S3000FlashWizard\2.0");
				if (key == null) return;

				key.SetValue("DefaultDevice", selectedCanChannel.OwnerDevice.DeviceInfo.Name, RegistryValueKind.String);
				key.SetValue("DefaultChannel", selectedCanChannel.ChannelName, RegistryValueKind.String);
			} catch {
			}
		}

		/// <summary>
		/// A missing value defaults to 1, and a value that cannot be converted to an integer also
		/// gives true; the setter stores 1 or 0 as a DWORD.
		/// </summary>
		private bool ShowWelcomePage {
			get {
				RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\SelleZo\S3000FlashWizard\2.0");
				if (key == null) return true;

				try {
					return Convert.ToInt32(key.GetValue("ShowWelcomePage", 1)) == 1;
				} catch {
					return true;
				}
			}
			set {
				RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\SelleZo\S3000FlashWizard\2.0");
				if (key == null) return;

				key.SetValue("ShowWelcomePage", value ? 1 : 0, RegistryValueKind.DWord);
			}
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Marks the connection as caller-owned, which skips the connection page and keeps the
		/// wizard from disposing it; null throws.
		/// </summary>
		public IConnection Connection {
			get { return _connection; }
			set {
				if (value == null) throw new ArgumentNullException("value");

				_connection = value;
				_connectionSet = true;

				if (_connection.IsConnected) _connectionPreConnected = true;
			}
		}

		#endregion

		#region Public Controls Access

		/// <summary>
		/// Invoke blocks the calling worker thread until the UI thread has applied the value.
		/// </summary>
		private string PrimaryActionText {
			set {
				this.Invoke(new ActionDelegate(delegate() {
					this.lblPrimaryFlashAction.Text = value;
				}));
			}
		}

		private string SecondaryActionText {
			set {
				this.Invoke(new ActionDelegate(delegate() {
					this.lblSecondaryFlashAction.Text = value;
				}));
			}
		}

		/// <summary>
		/// ProgressBar.Value throws outside Minimum to Maximum, which default to 0 and 100, so
		/// values passed here must stay in that range.
		/// </summary>
		private int PrimaryActionPercent {
			set {
				this.Invoke(new ActionDelegate(delegate() {
					this.progressPrimaryFlashAction.Value = value;
				}));
			}
		}

		private int SecondaryActionPercent {
			set {
				this.Invoke(new ActionDelegate(delegate() {
					this.progressSecondaryFlashAction.Value = value;
				}));
			}
		}

		#endregion

		#region GUI Control Events

		/// <summary>
		/// Each skip moves the target one more step in the direction of travel. Example: with no
		/// passwords needed, Next from the file page (index 1) aims at 2 and becomes 3, the
		/// connection page; Back from the connection page aims at 2 and becomes 1.
		/// </summary>
		private void wizard_BeforeSwitchPages(object sender, Wizard.BeforeSwitchPagesEventArgs e) {
			if(e.NewIndex == wizard.Pages.IndexOf(this.pagePassword)){
				if (_requestPassword == false && _requestOverridePassword == false) {
					if (e.OldIndex < e.NewIndex) {
						e.NewIndex += 1;
					} else {
						e.NewIndex -= 1;
					}
				}
			} else if (e.NewIndex == wizard.Pages.IndexOf(pageConnection)) {
				if(_connectionSet) {
					if(e.OldIndex < e.NewIndex) {
						e.NewIndex += 1;
					} else {
						e.NewIndex -= 1;
					}
				}
			}
			_nextPageToShow = e.NewIndex;
		}

		#region Welcome Page Events

		private void pageWelcome_ActivatePage(object sender, EventArgs e) {
			// Advances past the welcome page once when the stored setting says to hide it.
			if(_firstTimeWelcome && ShowWelcomePage==false) wizard.Next();
			_firstTimeWelcome = false;
		}

		private void pageWelcome_BeforeDeactivatePage(object sender, System.ComponentModel.CancelEventArgs e) {
			e.Cancel = false;
			// Saves the checkbox state every time the welcome page is left, whichever way the user
			// goes.
			ShowWelcomePage = !checkHideWelcomePage.Checked;
		}

		#endregion

		#region Open File Page Events

		private void pageOpenFile_ActivatePage(object sender, EventArgs e) {
			// Next is allowed only when the current path names a readable image.
			wizard.NextEnabled = HasValidS3K();
			wizard.BackEnabled = true;
		}

		private void pageOpenFile_BeforeDeactivatePage(object sender, System.ComponentModel.CancelEventArgs e) {
			string err = null;
			try {
				// if the back button was not pressed
				if (_nextPageToShow != 0) {
					// Re-checks the file because it may have changed or vanished since the text
					// was entered; a failure shows a message and keeps the user on this page.
					if (System.IO.File.Exists(txtS3KFile.Text) == false) {
						err = RES.ERR_FILENOTFOUND;
						e.Cancel = true;
					} else {
						S3KImageInfo info = new S3KImageInfo();
						info.ReadFile(txtS3KFile.Text);
					}
				}
			} catch (Exception ex) {
				err = ex.Message;
				e.Cancel = true;
			}

			if (err != null) {
				MessageBox.Show(this, err, RES.ERR_OPENS3KERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		#endregion

		#region Password Page Events

		/// <summary>
		/// Enables only the password fields the loaded image asks for.
		/// </summary>
		private void pagePassword_ActivatePage(object sender, EventArgs e) {
			lblImagePassword.Enabled = _requestPassword;
			txtImagePassword.Enabled = _requestPassword;

			lblOverridePassword.Enabled = _requestOverridePassword;
			txtOverridePassword.Enabled = _requestOverridePassword;
			lblOverridePasswordNotice.Visible = _requestOverridePassword;
			pictOverridePasswordNotice.Visible = _requestOverridePassword;
		}

		/// <summary>
		/// Re-reads the image header on each attempt. The image password must match; the override
		/// password may be blank, which turns off forced download, while a correct one turns it on
		/// and a wrong one is an error.
		/// </summary>
		private void pagePassword_BeforeDeactivatePage(object sender, System.ComponentModel.CancelEventArgs e) {
			try {
				bool hasErrors = false;
				S3KImageInfo info = new S3KImageInfo();
				info.ReadFile(this.txtS3KFile.Text);

				if (_requestPassword) {
					if (info.CheckImagePassword(this.txtImagePassword.Text) == false) {
						errProvider.SetError(this.txtImagePassword, RES.ERR_INVALIDPASSWORD);
						hasErrors = true;
					}
				}

				if (_requestOverridePassword) {
					if (this.txtOverridePassword.Text != "" && info.CheckOverridePassword(this.txtOverridePassword.Text) == false) {
						errProvider.SetError(txtOverridePassword, RES.ERR_INVALIDPASSWORD);
						hasErrors = true;
						_forceDownload = false;
					} else if (txtOverridePassword.Text != "") {
						_forceDownload = true;
					} else {
						_forceDownload = false;
					}
				}
				if (hasErrors) {
					e.Cancel = true;

					// detect password tampering!
					if ((++_passwordErrors) > MAX_PASSWORD_ERRORS) {
						// Closes the whole wizard with a Cancel result instead of allowing further
						// attempts.
						MessageBox.Show(this, RES.ERR_PASSWORDLIMIT, RES.ERR_PASSWORDLIMIT_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
						this.DialogResult = DialogResult.Cancel;
						this.Close();
					}
				}

			} catch (Exception ex) {
				// A file that can no longer be read keeps the user on the password page.
				MessageBox.Show(this, ex.Message, RES.ERR_OPENS3KERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
				e.Cancel = true;
			}
		}

		#endregion

		#region Connection Page Events

		private void pageConnection_ActivatePage(object sender, EventArgs e) {
			// Preselects the remembered channel, and Next is enabled only if one exists.
			this.channelChooser.SelectedChannel = this._selectedCanChannel;
			this.wizard.NextEnabled = this.channelChooser.SelectedChannel != null;
		}

		/// <summary>
		/// A null channel blocks leaving in either direction; the choice is saved even on Back, but
		/// only a forward move opens a connection.
		/// </summary>
		private void pageConnection_BeforeDeactivatePage(object sender, System.ComponentModel.CancelEventArgs e) {
			_selectedCanChannel = this.channelChooser.SelectedChannel;
			if (_selectedCanChannel == null) {
				e.Cancel = true;
			} else {
				if (checkRememberChannel.Checked) {
					SaveCANChannelSelection(_selectedCanChannel);
				}
				if (this.wizard.BackClicked) return;

				try {
					// connect
					if (this._connection != null && this._connectionSet == false && this._connection.IsConnected) {
						// Any connection this wizard made earlier, for example before the user
						// went back and returned, is closed and disposed before a new one is
						// opened on the chosen channel.
						this._connection.Disconnect();
					}
					DisposeOwnConnection();
					this._connectionSet = false;
					this._connection = new Connection();
					this._connection.Channel = _selectedCanChannel.OpenChannel();
					this._connection.Address = 250;
					this._connectionPreConnected = false;
					this._connection.Connect();
				} catch (Exception ex) {
					// A failed open discards the half-built connection and keeps the user on this
					// page.
					DisposeOwnConnection();
					MessageBoxErrorReporter errReporter = new MessageBoxErrorReporter();
					errReporter.ReportError(RES.ERR_OPENCONNECTION, ex);
					e.Cancel = true;
				}
			}
		}

		#endregion

		#region Ready Page Events

		private void pageReady_ActivatePage(object sender, EventArgs e) {
			this.wizard.NextEnabled = true;
		}

		private void pageReady_BeforeDeactivatePage(object sender, System.ComponentModel.CancelEventArgs e) {
			e.Cancel = false;
		}

		#endregion

		#region Flash Page Events

		/// <summary>
		/// All navigation is disabled while flashing; the inputs are read here on the UI thread and
		/// handed to the worker.
		/// </summary>
		private void pageFlash_ActivatePage(object sender, EventArgs e) {
			this.wizard.NextEnabled = false;
			this.wizard.BackEnabled = false;
			this.wizard.CancelEnabled = false;
			ThreadPool.QueueUserWorkItem(new WaitCallback(DoFlashing), new S3KFlashStartInformation(txtS3KFile.Text, txtImagePassword.Text, _forceDownload, checkTryCalOnly.Checked, _connection));
		}

		private void pageFlash_BeforeDeactivatePage(object sender, System.ComponentModel.CancelEventArgs e) {
			// Keeps the wizard on this page until CompleteFlash has run.
			e.Cancel = !_flashCompleted;
		}
		#endregion

		#region Error Page Events

		private void pageError_ActivatePage(object sender, EventArgs e) {
			// With no message to show, Next moves on from the error page, which comes just before
			// the finish page.
			if (_errorMessage == null || _errorMessage == string.Empty) {
				wizard.Next();
			} else {
				UpdateErrorPage();
				wizard.NextEnabled = false;
				wizard.BackEnabled = false;
				wizard.CancelEnabled = true;
			}
		}

		private void pageError_BeforeDeactivatePage(object sender, System.ComponentModel.CancelEventArgs e) {
			e.Cancel = false;
		}

		#endregion

		#region Finish Page Events

		/// <summary>
		/// Only Cancel stays available, so it is the way to close the wizard after a successful
		/// flash.
		/// </summary>
		private void pageFinish_ActivatePage(object sender, EventArgs e) {
			this.wizard.NextEnabled = false;
			this.wizard.BackEnabled = false;
			this.wizard.CancelEnabled = true;
		}

		private void pageFinish_BeforeDeactivatePage(object sender, System.ComponentModel.CancelEventArgs e) {
			e.Cancel = false;
		}

		#endregion


		#region Other GUI Events

		private void btnBrowse_Click(object sender, EventArgs e) {
			// Starts the dialog at the current path, and changes the text only when the user
			// confirms.
			openS3KFile.FileName = this.txtS3KFile.Text;
			if (openS3KFile.ShowDialog() == DialogResult.OK) {
				this.txtS3KFile.Text = openS3KFile.FileName;
			}
		}

		/// <summary>
		/// Parses the header on every edit and fills the information labels; fuel type and the
		/// yes/no text come from resource keys built from the value, for example a true
		/// UseImagePassword gives "YESNO_TRUE".
		/// </summary>
		private void txtS3KFile_TextChanged(object sender, EventArgs e) {
			try {
				S3KImageInfo info = new S3KImageInfo();
				info.ReadFile(txtS3KFile.Text);

				checkTryCalOnly.Enabled = info.AllowCalOnly;
				checkTryCalOnly.Checked = info.AllowCalOnly;

				this.lblEngineSize.Text = info.EngineSize.ToString("0.0");
				this.lblFuelType.Text = RES.ResourceManager.GetString("FUEL_" + info.FuelType.ToString().ToUpper(), RES.Culture);
				this.lblCertType.Text = info.CertType.ToString();
				this.lblHardwareVersion.Text = info.HardwareFlag.ToString();
				this.lblCalibrationVersion.Text = info.CalVersion.ToString("0.0");
				this.lblSoftwareVersion.Text = info.SoftwareName;
				this.lblPasswordProtected.Text = RES.ResourceManager.GetString("YESNO_" + info.UseImagePassword.ToString().ToUpper(), RES.Culture);
				this.lblComments.Text = info.CalComments;

				_requestPassword = info.UseImagePassword;
				_requestOverridePassword = info.UseOverridePassword;
				
				wizard.NextEnabled = true;
			} catch {
				// A path that does not parse clears the labels, turns the calibration-only option
				// back on and disables Next.
				checkTryCalOnly.Enabled = true;
				checkTryCalOnly.Checked = true;

				lblEngineSize.Text = string.Empty;
				lblFuelType.Text = string.Empty;
				lblCertType.Text = string.Empty;
				lblHardwareVersion.Text = string.Empty;
				lblCalibrationVersion.Text = string.Empty;
				lblSoftwareVersion.Text = string.Empty;
				lblPasswordProtected.Text = string.Empty;
				lblComments.Text = string.Empty;

				_requestPassword = false;
				wizard.NextEnabled = false;
			}
		}

		private void txtPassword_TextChanged(object sender, EventArgs e) {
			// Shared by both password boxes: editing one clears the error icon set on it by the
			// password page.
			errProvider.SetError(sender as Control, "");
		}


		private void channelChooser_SelectedChannelChanged(object sender, EventArgs e) {
			// Ignored while another page is shown, so only the connection page's Next button
			// follows the chooser.
			if(wizard.SelectedPage == pageConnection) {
				this.wizard.NextEnabled = channelChooser.SelectedChannel != null;
			}
		}

		#endregion

		#endregion

		#region Overiden Methods

		/// <summary>
		/// Enter triggers Next unless focus is on a button or a multiline text box; Escape triggers
		/// Cancel when it is enabled; other keys, or disabled actions, fall through to the base
		/// handling.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData) {
			if(keyData == Keys.Return) {
				Control c = GetFocusedControl(this.Controls);
				if(c is Button == false && (c is TextBox==false || ((TextBox)c).Multiline == false)) {
					if(this.wizard.NextEnabled) {
						this.wizard.Next();
						return true;
					}
				}
			} else if(keyData == Keys.Escape) {
				if(this.wizard.CancelEnabled) {
					this.wizard.DoCancel();
					return true;
				}
			}

			return base.ProcessDialogKey(keyData);
		}

		/// <summary>
		/// Depth-first search of the control tree; returns the first focused control found, or null
		/// when none has focus.
		/// </summary>
		private Control GetFocusedControl(Control.ControlCollection controls) {
			foreach(Control c in controls) {
				if(c.Focused) {
					return c;
				}
				Control control = GetFocusedControl(c.Controls);
				if (control != null) return control;
			}

			return null;
		}

		#endregion
	}
}
