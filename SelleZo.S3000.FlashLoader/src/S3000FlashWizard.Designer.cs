using SelleZo.MEFI.FlashLoader;

namespace SelleZo.S3000.FlashLoader {
	partial class S3000FlashWizard {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.Label label15;
			System.Windows.Forms.Label label11;
			System.Windows.Forms.Label label10;
			System.Windows.Forms.Label label9;
			System.Windows.Forms.Label label8;
			System.Windows.Forms.Label label7;
			System.Windows.Forms.Label label6;
			System.Windows.Forms.Label label5;
			System.Windows.Forms.Label label4;
			System.Windows.Forms.Label label3;
			System.Windows.Forms.Label label2;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(S3000FlashWizard));
			this.openS3KFile = new System.Windows.Forms.OpenFileDialog();
			this.errProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.wizard = new LanmeVia.Controls.Wizard();
			this.pageWelcome = new LanmeVia.Controls.WizardPage();
			this.checkHideWelcomePage = new System.Windows.Forms.CheckBox();
			this.pageFinish = new LanmeVia.Controls.WizardPage();
			this.pageError = new LanmeVia.Controls.WizardPage();
			this.pictInfoRetryNoBoot = new System.Windows.Forms.PictureBox();
			this.lblInfoRetryNoBoot = new System.Windows.Forms.Label();
			this.lblErrorDescription = new System.Windows.Forms.Label();
			this.pictWarnHardError = new System.Windows.Forms.PictureBox();
			this.pictWarnSoftError = new System.Windows.Forms.PictureBox();
			this.pageFlash = new LanmeVia.Controls.WizardPage();
			this.progressSecondaryFlashAction = new System.Windows.Forms.ProgressBar();
			this.lblSecondaryFlashAction = new System.Windows.Forms.Label();
			this.progressPrimaryFlashAction = new System.Windows.Forms.ProgressBar();
			this.lblPrimaryFlashAction = new System.Windows.Forms.Label();
			this.pageReady = new LanmeVia.Controls.WizardPage();
			this.pictWarningContinue = new System.Windows.Forms.PictureBox();
			this.pageConnection = new LanmeVia.Controls.WizardPage();
			this.checkRememberChannel = new System.Windows.Forms.CheckBox();
			this.channelChooser = new SelleZo.CAN.ChannelChooser();
			this.pagePassword = new LanmeVia.Controls.WizardPage();
			this.pictOverridePasswordNotice = new System.Windows.Forms.PictureBox();
			this.lblOverridePasswordNotice = new System.Windows.Forms.Label();
			this.txtOverridePassword = new System.Windows.Forms.TextBox();
			this.lblOverridePassword = new System.Windows.Forms.Label();
			this.txtImagePassword = new System.Windows.Forms.TextBox();
			this.lblImagePassword = new System.Windows.Forms.Label();
			this.pageOpenFile = new LanmeVia.Controls.WizardPage();
			this.checkTryCalOnly = new System.Windows.Forms.CheckBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.txtS3KFile = new System.Windows.Forms.TextBox();
			this.lblComments = new System.Windows.Forms.Label();
			this.lblPasswordProtected = new System.Windows.Forms.Label();
			this.lblSoftwareVersion = new System.Windows.Forms.Label();
			this.lblCalibrationVersion = new System.Windows.Forms.Label();
			this.lblHardwareVersion = new System.Windows.Forms.Label();
			this.lblCertType = new System.Windows.Forms.Label();
			this.lblEngineSize = new System.Windows.Forms.Label();
			this.lblFuelType = new System.Windows.Forms.Label();
			this.pageLoadFile = new LanmeVia.Controls.WizardPage();
			label15 = new System.Windows.Forms.Label();
			label11 = new System.Windows.Forms.Label();
			label10 = new System.Windows.Forms.Label();
			label9 = new System.Windows.Forms.Label();
			label8 = new System.Windows.Forms.Label();
			label7 = new System.Windows.Forms.Label();
			label6 = new System.Windows.Forms.Label();
			label5 = new System.Windows.Forms.Label();
			label4 = new System.Windows.Forms.Label();
			label3 = new System.Windows.Forms.Label();
			label2 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.errProvider)).BeginInit();
			this.wizard.SuspendLayout();
			this.pageWelcome.SuspendLayout();
			this.pageError.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictInfoRetryNoBoot)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictWarnHardError)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictWarnSoftError)).BeginInit();
			this.pageFlash.SuspendLayout();
			this.pageReady.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictWarningContinue)).BeginInit();
			this.pageConnection.SuspendLayout();
			this.pagePassword.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictOverridePasswordNotice)).BeginInit();
			this.pageOpenFile.SuspendLayout();
			this.SuspendLayout();
			// 
			// label15
			// 
			label15.BackColor = System.Drawing.SystemColors.Window;
			label15.Location = new System.Drawing.Point(199, 123);
			label15.Name = "label15";
			label15.Size = new System.Drawing.Size(289, 54);
			label15.TabIndex = 1;
			label15.Text = "Warning: if you choose to continue you won't be able to cancel or return to this or previous pages.";
			// 
			// label11
			// 
			label11.AutoSize = true;
			label11.Location = new System.Drawing.Point(34, 270);
			label11.Name = "label11";
			label11.Size = new System.Drawing.Size(74, 13);
			label11.TabIndex = 12;
			label11.Text = "Comments:";
			// 
			// label10
			// 
			label10.AutoSize = true;
			label10.Location = new System.Drawing.Point(34, 251);
			label10.Name = "label10";
			label10.Size = new System.Drawing.Size(124, 13);
			label10.TabIndex = 11;
			label10.Text = "Password Protected:";
			// 
			// label9
			// 
			label9.AutoSize = true;
			label9.Location = new System.Drawing.Point(34, 232);
			label9.Name = "label9";
			label9.Size = new System.Drawing.Size(110, 13);
			label9.TabIndex = 10;
			label9.Text = "Software Version:";
			// 
			// label8
			// 
			label8.AutoSize = true;
			label8.Location = new System.Drawing.Point(34, 213);
			label8.Name = "label8";
			label8.Size = new System.Drawing.Size(121, 13);
			label8.TabIndex = 9;
			label8.Text = "Calibration Version:";
			// 
			// label7
			// 
			label7.AutoSize = true;
			label7.Location = new System.Drawing.Point(34, 194);
			label7.Name = "label7";
			label7.Size = new System.Drawing.Size(114, 13);
			label7.TabIndex = 8;
			label7.Text = "Hardware Version:";
			// 
			// label6
			// 
			label6.AutoSize = true;
			label6.Location = new System.Drawing.Point(34, 175);
			label6.Name = "label6";
			label6.Size = new System.Drawing.Size(69, 13);
			label6.TabIndex = 7;
			label6.Text = "Cert Type:";
			// 
			// label5
			// 
			label5.AutoSize = true;
			label5.Location = new System.Drawing.Point(34, 156);
			label5.Name = "label5";
			label5.Size = new System.Drawing.Size(78, 13);
			label5.TabIndex = 6;
			label5.Text = "Engine Size:";
			// 
			// label4
			// 
			label4.AutoSize = true;
			label4.Location = new System.Drawing.Point(34, 137);
			label4.Name = "label4";
			label4.Size = new System.Drawing.Size(67, 13);
			label4.TabIndex = 5;
			label4.Text = "Fuel Type:";
			// 
			// label3
			// 
			label3.AutoSize = true;
			label3.Location = new System.Drawing.Point(12, 120);
			label3.Name = "label3";
			label3.Size = new System.Drawing.Size(151, 13);
			label3.TabIndex = 4;
			label3.Text = "Selected file information:";
			// 
			// label2
			// 
			label2.AutoSize = true;
			label2.Location = new System.Drawing.Point(12, 80);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(306, 13);
			label2.TabIndex = 3;
			label2.Text = "Select the file you wish to upload to the S3000 ECU:";
			// 
			// openS3KFile
			// 
			this.openS3KFile.DefaultExt = "s3k";
			this.openS3KFile.Filter = "S3000 Image Files (*.s3k)|*.s3k|All Files (*.*)|*.*";
			this.openS3KFile.SupportMultiDottedExtensions = true;
			// 
			// errProvider
			// 
			this.errProvider.ContainerControl = this;
			// 
			// wizard
			// 
			this.wizard.BackClicked = false;
			this.wizard.Controls.Add(this.pageWelcome);
			this.wizard.Controls.Add(this.pageFinish);
			this.wizard.Controls.Add(this.pageError);
			this.wizard.Controls.Add(this.pageFlash);
			this.wizard.Controls.Add(this.pageReady);
			this.wizard.Controls.Add(this.pageConnection);
			this.wizard.Controls.Add(this.pagePassword);
			this.wizard.Controls.Add(this.pageOpenFile);
			this.wizard.Controls.Add(this.pageLoadFile);
			this.wizard.HeaderImage = RES.WIZARD_HEADER;
			this.wizard.Location = new System.Drawing.Point(0, 0);
			this.wizard.Name = "wizard";
			this.wizard.Pages.AddRange(new LanmeVia.Controls.WizardPage[] {
            this.pageWelcome,
            this.pageOpenFile,
            this.pagePassword,
            this.pageConnection,
            this.pageReady,
            this.pageFlash,
            this.pageError,
            this.pageFinish});
			this.wizard.Size = new System.Drawing.Size(584, 485);
			this.wizard.TabIndex = 0;
			this.wizard.WelcomeImage = RES.WIZARD_WTRMARK;
			this.wizard.BeforeSwitchPages += new LanmeVia.Controls.Wizard.BeforeSwitchPagesEventHandler(this.wizard_BeforeSwitchPages);
			// 
			// pageWelcome
			// 
			this.pageWelcome.Controls.Add(this.checkHideWelcomePage);
			this.pageWelcome.Description = "This wizard will guide you through the process of updating the flash memory of an S3000 ECU.\r\n\r\nTo continue, click Next.\r\n";
			this.pageWelcome.Location = new System.Drawing.Point(0, 0);
			this.pageWelcome.Name = "pageWelcome";
			this.pageWelcome.Size = new System.Drawing.Size(584, 437);
			this.pageWelcome.Style = LanmeVia.Controls.WizardPageStyle.Welcome;
			this.pageWelcome.TabIndex = 0;
			this.pageWelcome.Title = "Welcome to the S3000 Flash Wizard";
			this.pageWelcome.BeforeDeactivatePage += new System.ComponentModel.CancelEventHandler(this.pageWelcome_BeforeDeactivatePage);
			this.pageWelcome.ActivatePage += new System.EventHandler(this.pageWelcome_ActivatePage);
			// 
			// checkHideWelcomePage
			// 
			this.checkHideWelcomePage.AutoSize = true;
			this.checkHideWelcomePage.BackColor = System.Drawing.SystemColors.Window;
			this.checkHideWelcomePage.Location = new System.Drawing.Point(175, 330);
			this.checkHideWelcomePage.Name = "checkHideWelcomePage";
			this.checkHideWelcomePage.Size = new System.Drawing.Size(248, 17);
			this.checkHideWelcomePage.TabIndex = 0;
			this.checkHideWelcomePage.Text = "Do not show this Welcome Page again.";
			this.checkHideWelcomePage.UseVisualStyleBackColor = false;
			// 
			// pageFinish
			// 
			this.pageFinish.Description = "The S3000 Flash memory has been programmed successfully.\r\n\r\nTo close this wizard, click Finish.";
			this.pageFinish.Location = new System.Drawing.Point(0, 0);
			this.pageFinish.Name = "pageFinish";
			this.pageFinish.Size = new System.Drawing.Size(584, 437);
			this.pageFinish.Style = LanmeVia.Controls.WizardPageStyle.Finish;
			this.pageFinish.TabIndex = 7;
			this.pageFinish.Title = "Completed the S3000 ECU Flash Memory Upgrade";
			this.pageFinish.BeforeDeactivatePage += new System.ComponentModel.CancelEventHandler(this.pageFinish_BeforeDeactivatePage);
			this.pageFinish.ActivatePage += new System.EventHandler(this.pageFinish_ActivatePage);
			// 
			// pageError
			// 
			this.pageError.Controls.Add(this.pictInfoRetryNoBoot);
			this.pageError.Controls.Add(this.lblInfoRetryNoBoot);
			this.pageError.Controls.Add(this.lblErrorDescription);
			this.pageError.Controls.Add(this.pictWarnHardError);
			this.pageError.Controls.Add(this.pictWarnSoftError);
			this.pageError.Description = "An error occured during the flash memory upgrade of the S3000 ECU.";
			this.pageError.Location = new System.Drawing.Point(0, 0);
			this.pageError.Name = "pageError";
			this.pageError.Size = new System.Drawing.Size(507, 260);
			this.pageError.Style = LanmeVia.Controls.WizardPageStyle.Finish;
			this.pageError.TabIndex = 6;
			this.pageError.Title = "Error upgrading the S3000 ECU Flash Memory.";
			this.pageError.BeforeDeactivatePage += new System.ComponentModel.CancelEventHandler(this.pageError_BeforeDeactivatePage);
			this.pageError.ActivatePage += new System.EventHandler(this.pageError_ActivatePage);
			// 
			// pictInfoRetryNoBoot
			// 
			this.pictInfoRetryNoBoot.BackColor = System.Drawing.Color.Transparent;
			this.pictInfoRetryNoBoot.Image = ((System.Drawing.Image)(resources.GetObject("pictInfoRetryNoBoot.Image")));
			this.pictInfoRetryNoBoot.Location = new System.Drawing.Point(175, 297);
			this.pictInfoRetryNoBoot.Name = "pictInfoRetryNoBoot";
			this.pictInfoRetryNoBoot.Size = new System.Drawing.Size(18, 18);
			this.pictInfoRetryNoBoot.TabIndex = 5;
			this.pictInfoRetryNoBoot.TabStop = false;
			// 
			// lblInfoRetryNoBoot
			// 
			this.lblInfoRetryNoBoot.BackColor = System.Drawing.SystemColors.Window;
			this.lblInfoRetryNoBoot.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblInfoRetryNoBoot.Location = new System.Drawing.Point(202, 297);
			this.lblInfoRetryNoBoot.Name = "lblInfoRetryNoBoot";
			this.lblInfoRetryNoBoot.Size = new System.Drawing.Size(286, 39);
			this.lblInfoRetryNoBoot.TabIndex = 4;
			this.lblInfoRetryNoBoot.Text = "Do not power down the S3000 ECU if you plan to try again. If you do power down the S3000 ECU it may become unusable.";
			// 
			// lblErrorDescription
			// 
			this.lblErrorDescription.BackColor = System.Drawing.SystemColors.Window;
			this.lblErrorDescription.Location = new System.Drawing.Point(199, 144);
			this.lblErrorDescription.Name = "lblErrorDescription";
			this.lblErrorDescription.Size = new System.Drawing.Size(289, 142);
			this.lblErrorDescription.TabIndex = 3;
			// 
			// pictWarnHardError
			// 
			this.pictWarnHardError.BackColor = System.Drawing.Color.Transparent;
			this.pictWarnHardError.Image = ((System.Drawing.Image)(resources.GetObject("pictWarnHardError.Image")));
			this.pictWarnHardError.Location = new System.Drawing.Point(175, 168);
			this.pictWarnHardError.Name = "pictWarnHardError";
			this.pictWarnHardError.Size = new System.Drawing.Size(18, 18);
			this.pictWarnHardError.TabIndex = 2;
			this.pictWarnHardError.TabStop = false;
			// 
			// pictWarnSoftError
			// 
			this.pictWarnSoftError.BackColor = System.Drawing.Color.Transparent;
			this.pictWarnSoftError.Image = ((System.Drawing.Image)(resources.GetObject("pictWarnSoftError.Image")));
			this.pictWarnSoftError.Location = new System.Drawing.Point(175, 144);
			this.pictWarnSoftError.Name = "pictWarnSoftError";
			this.pictWarnSoftError.Size = new System.Drawing.Size(18, 18);
			this.pictWarnSoftError.TabIndex = 1;
			this.pictWarnSoftError.TabStop = false;
			// 
			// pageFlash
			// 
			this.pageFlash.Controls.Add(this.progressSecondaryFlashAction);
			this.pageFlash.Controls.Add(this.lblSecondaryFlashAction);
			this.pageFlash.Controls.Add(this.progressPrimaryFlashAction);
			this.pageFlash.Controls.Add(this.lblPrimaryFlashAction);
			this.pageFlash.Description = "Please wait while the S3000 ECU Flash memory is upgraded.";
			this.pageFlash.Location = new System.Drawing.Point(0, 0);
			this.pageFlash.Name = "pageFlash";
			this.pageFlash.Size = new System.Drawing.Size(507, 260);
			this.pageFlash.TabIndex = 5;
			this.pageFlash.Title = "Upgrading S3000 Flash Memory";
			this.pageFlash.BeforeDeactivatePage += new System.ComponentModel.CancelEventHandler(this.pageFlash_BeforeDeactivatePage);
			this.pageFlash.ActivatePage += new System.EventHandler(this.pageFlash_ActivatePage);
			// 
			// progressSecondaryFlashAction
			// 
			this.progressSecondaryFlashAction.Location = new System.Drawing.Point(15, 142);
			this.progressSecondaryFlashAction.Name = "progressSecondaryFlashAction";
			this.progressSecondaryFlashAction.Size = new System.Drawing.Size(473, 15);
			this.progressSecondaryFlashAction.TabIndex = 1;
			// 
			// lblSecondaryFlashAction
			// 
			this.lblSecondaryFlashAction.AutoSize = true;
			this.lblSecondaryFlashAction.Location = new System.Drawing.Point(12, 125);
			this.lblSecondaryFlashAction.Name = "lblSecondaryFlashAction";
			this.lblSecondaryFlashAction.Size = new System.Drawing.Size(77, 13);
			this.lblSecondaryFlashAction.TabIndex = 0;
			this.lblSecondaryFlashAction.Text = "Initializing...";
			// 
			// progressPrimaryFlashAction
			// 
			this.progressPrimaryFlashAction.Location = new System.Drawing.Point(15, 97);
			this.progressPrimaryFlashAction.Name = "progressPrimaryFlashAction";
			this.progressPrimaryFlashAction.Size = new System.Drawing.Size(473, 15);
			this.progressPrimaryFlashAction.TabIndex = 1;
			// 
			// lblPrimaryFlashAction
			// 
			this.lblPrimaryFlashAction.AutoSize = true;
			this.lblPrimaryFlashAction.Location = new System.Drawing.Point(12, 80);
			this.lblPrimaryFlashAction.Name = "lblPrimaryFlashAction";
			this.lblPrimaryFlashAction.Size = new System.Drawing.Size(77, 13);
			this.lblPrimaryFlashAction.TabIndex = 0;
			this.lblPrimaryFlashAction.Text = "Initializing...";
			// 
			// pageReady
			// 
			this.pageReady.Controls.Add(label15);
			this.pageReady.Controls.Add(this.pictWarningContinue);
			this.pageReady.Description = resources.GetString("pageReady.Description");
			this.pageReady.Location = new System.Drawing.Point(0, 0);
			this.pageReady.Name = "pageReady";
			this.pageReady.Size = new System.Drawing.Size(507, 260);
			this.pageReady.Style = LanmeVia.Controls.WizardPageStyle.Welcome;
			this.pageReady.TabIndex = 4;
			this.pageReady.Title = "Ready";
			this.pageReady.BeforeDeactivatePage += new System.ComponentModel.CancelEventHandler(this.pageReady_BeforeDeactivatePage);
			this.pageReady.ActivatePage += new System.EventHandler(this.pageReady_ActivatePage);
			// 
			// pictWarningContinue
			// 
			this.pictWarningContinue.BackColor = System.Drawing.Color.Transparent;
			this.pictWarningContinue.Image = ((System.Drawing.Image)(resources.GetObject("pictWarningContinue.Image")));
			this.pictWarningContinue.Location = new System.Drawing.Point(175, 123);
			this.pictWarningContinue.Name = "pictWarningContinue";
			this.pictWarningContinue.Size = new System.Drawing.Size(18, 18);
			this.pictWarningContinue.TabIndex = 0;
			this.pictWarningContinue.TabStop = false;
			// 
			// pageConnection
			// 
			this.pageConnection.Controls.Add(this.checkRememberChannel);
			this.pageConnection.Controls.Add(this.channelChooser);
			this.pageConnection.Description = "Select the CAN Channel to use for connecting to the S3000 ECU.";
			this.pageConnection.Location = new System.Drawing.Point(0, 0);
			this.pageConnection.Name = "pageConnection";
			this.pageConnection.Size = new System.Drawing.Size(507, 260);
			this.pageConnection.TabIndex = 3;
			this.pageConnection.Title = "Select CAN Channel";
			this.pageConnection.BeforeDeactivatePage += new System.ComponentModel.CancelEventHandler(this.pageConnection_BeforeDeactivatePage);
			this.pageConnection.ActivatePage += new System.EventHandler(this.pageConnection_ActivatePage);
			// 
			// checkRememberChannel
			// 
			this.checkRememberChannel.AutoSize = true;
			this.checkRememberChannel.Checked = true;
			this.checkRememberChannel.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkRememberChannel.Location = new System.Drawing.Point(12, 327);
			this.checkRememberChannel.Name = "checkRememberChannel";
			this.checkRememberChannel.Size = new System.Drawing.Size(191, 17);
			this.checkRememberChannel.TabIndex = 1;
			this.checkRememberChannel.Text = "Remember CAN Channel Selection";
			this.checkRememberChannel.UseVisualStyleBackColor = true;
			// 
			// channelChooser
			// 
			this.channelChooser.Location = new System.Drawing.Point(3, 66);
			this.channelChooser.Margin = new System.Windows.Forms.Padding(4);
			this.channelChooser.Name = "channelChooser";
			this.channelChooser.Size = new System.Drawing.Size(494, 255);
			this.channelChooser.TabIndex = 0;
			this.channelChooser.SelectedChannelChanged += new System.EventHandler(this.channelChooser_SelectedChannelChanged);
			// 
			// pagePassword
			// 
			this.pagePassword.Controls.Add(this.pictOverridePasswordNotice);
			this.pagePassword.Controls.Add(this.lblOverridePasswordNotice);
			this.pagePassword.Controls.Add(this.txtOverridePassword);
			this.pagePassword.Controls.Add(this.lblOverridePassword);
			this.pagePassword.Controls.Add(this.txtImagePassword);
			this.pagePassword.Controls.Add(this.lblImagePassword);
			this.pagePassword.Description = "The image file or calibration type is password protected.";
			this.pagePassword.Location = new System.Drawing.Point(0, 0);
			this.pagePassword.Name = "pagePassword";
			this.pagePassword.Size = new System.Drawing.Size(507, 260);
			this.pagePassword.TabIndex = 2;
			this.pagePassword.Title = "Password Required";
			this.pagePassword.BeforeDeactivatePage += new System.ComponentModel.CancelEventHandler(this.pagePassword_BeforeDeactivatePage);
			this.pagePassword.ActivatePage += new System.EventHandler(this.pagePassword_ActivatePage);
			// 
			// pictOverridePasswordNotice
			// 
			this.pictOverridePasswordNotice.BackColor = System.Drawing.Color.Transparent;
			this.pictOverridePasswordNotice.Image = ((System.Drawing.Image)(resources.GetObject("pictOverridePasswordNotice.Image")));
			this.pictOverridePasswordNotice.Location = new System.Drawing.Point(37, 179);
			this.pictOverridePasswordNotice.Name = "pictOverridePasswordNotice";
			this.pictOverridePasswordNotice.Size = new System.Drawing.Size(18, 18);
			this.pictOverridePasswordNotice.TabIndex = 7;
			this.pictOverridePasswordNotice.TabStop = false;
			// 
			// lblOverridePasswordNotice
			// 
			this.lblOverridePasswordNotice.Location = new System.Drawing.Point(61, 176);
			this.lblOverridePasswordNotice.Name = "lblOverridePasswordNotice";
			this.lblOverridePasswordNotice.Size = new System.Drawing.Size(427, 66);
			this.lblOverridePasswordNotice.TabIndex = 6;
			this.lblOverridePasswordNotice.Text = "You can leave the calibration type override password blank. This password is only needed to change the fuel or engine type that the S3000 ECU will control.";
			// 
			// txtOverridePassword
			// 
			this.txtOverridePassword.Location = new System.Drawing.Point(37, 152);
			this.txtOverridePassword.Name = "txtOverridePassword";
			this.txtOverridePassword.Size = new System.Drawing.Size(205, 21);
			this.txtOverridePassword.TabIndex = 4;
			this.txtOverridePassword.UseSystemPasswordChar = true;
			this.txtOverridePassword.TextChanged += new System.EventHandler(this.txtPassword_TextChanged);
			// 
			// lblOverridePassword
			// 
			this.lblOverridePassword.AutoSize = true;
			this.lblOverridePassword.Location = new System.Drawing.Point(12, 133);
			this.lblOverridePassword.Name = "lblOverridePassword";
			this.lblOverridePassword.Size = new System.Drawing.Size(307, 13);
			this.lblOverridePassword.TabIndex = 5;
			this.lblOverridePassword.Text = "Please enter the calibration type override password:";
			// 
			// txtImagePassword
			// 
			this.txtImagePassword.Location = new System.Drawing.Point(37, 99);
			this.txtImagePassword.Name = "txtImagePassword";
			this.txtImagePassword.Size = new System.Drawing.Size(205, 21);
			this.txtImagePassword.TabIndex = 0;
			this.txtImagePassword.UseSystemPasswordChar = true;
			this.txtImagePassword.TextChanged += new System.EventHandler(this.txtPassword_TextChanged);
			// 
			// lblImagePassword
			// 
			this.lblImagePassword.AutoSize = true;
			this.lblImagePassword.Location = new System.Drawing.Point(12, 80);
			this.lblImagePassword.Name = "lblImagePassword";
			this.lblImagePassword.Size = new System.Drawing.Size(202, 13);
			this.lblImagePassword.TabIndex = 1;
			this.lblImagePassword.Text = "Please enter the image password:";
			// 
			// pageOpenFile
			// 
			this.pageOpenFile.Controls.Add(this.checkTryCalOnly);
			this.pageOpenFile.Controls.Add(this.btnBrowse);
			this.pageOpenFile.Controls.Add(this.txtS3KFile);
			this.pageOpenFile.Controls.Add(this.lblComments);
			this.pageOpenFile.Controls.Add(label11);
			this.pageOpenFile.Controls.Add(this.lblPasswordProtected);
			this.pageOpenFile.Controls.Add(label10);
			this.pageOpenFile.Controls.Add(this.lblSoftwareVersion);
			this.pageOpenFile.Controls.Add(label9);
			this.pageOpenFile.Controls.Add(this.lblCalibrationVersion);
			this.pageOpenFile.Controls.Add(label8);
			this.pageOpenFile.Controls.Add(this.lblHardwareVersion);
			this.pageOpenFile.Controls.Add(label7);
			this.pageOpenFile.Controls.Add(this.lblCertType);
			this.pageOpenFile.Controls.Add(label6);
			this.pageOpenFile.Controls.Add(this.lblEngineSize);
			this.pageOpenFile.Controls.Add(label5);
			this.pageOpenFile.Controls.Add(this.lblFuelType);
			this.pageOpenFile.Controls.Add(label4);
			this.pageOpenFile.Controls.Add(label3);
			this.pageOpenFile.Controls.Add(label2);
			this.pageOpenFile.Description = "Select the file you wish to upload to the S3000 ECU.";
			this.pageOpenFile.Location = new System.Drawing.Point(0, 0);
			this.pageOpenFile.Name = "pageOpenFile";
			this.pageOpenFile.Size = new System.Drawing.Size(507, 260);
			this.pageOpenFile.TabIndex = 1;
			this.pageOpenFile.Title = "Select File";
			this.pageOpenFile.BeforeDeactivatePage += new System.ComponentModel.CancelEventHandler(this.pageOpenFile_BeforeDeactivatePage);
			this.pageOpenFile.ActivatePage += new System.EventHandler(this.pageOpenFile_ActivatePage);
			// 
			// checkTryCalOnly
			// 
			this.checkTryCalOnly.AutoSize = true;
			this.checkTryCalOnly.Checked = true;
			this.checkTryCalOnly.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkTryCalOnly.Location = new System.Drawing.Point(15, 330);
			this.checkTryCalOnly.Name = "checkTryCalOnly";
			this.checkTryCalOnly.Size = new System.Drawing.Size(242, 17);
			this.checkTryCalOnly.TabIndex = 2;
			this.checkTryCalOnly.Text = "Try loading calibration only for a faster upload.";
			this.checkTryCalOnly.UseVisualStyleBackColor = true;
			// 
			// btnBrowse
			// 
			this.btnBrowse.Location = new System.Drawing.Point(460, 96);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(28, 23);
			this.btnBrowse.TabIndex = 1;
			this.btnBrowse.Text = "...";
			this.btnBrowse.UseVisualStyleBackColor = true;
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// txtS3KFile
			// 
			this.txtS3KFile.Location = new System.Drawing.Point(37, 96);
			this.txtS3KFile.Name = "txtS3KFile";
			this.txtS3KFile.Size = new System.Drawing.Size(417, 21);
			this.txtS3KFile.TabIndex = 0;
			this.txtS3KFile.TextChanged += new System.EventHandler(this.txtS3KFile_TextChanged);
			// 
			// lblComments
			// 
			this.lblComments.Location = new System.Drawing.Point(160, 270);
			this.lblComments.Name = "lblComments";
			this.lblComments.Size = new System.Drawing.Size(328, 57);
			this.lblComments.TabIndex = 20;
			// 
			// lblPasswordProtected
			// 
			this.lblPasswordProtected.Location = new System.Drawing.Point(160, 251);
			this.lblPasswordProtected.Name = "lblPasswordProtected";
			this.lblPasswordProtected.Size = new System.Drawing.Size(328, 13);
			this.lblPasswordProtected.TabIndex = 19;
			// 
			// lblSoftwareVersion
			// 
			this.lblSoftwareVersion.Location = new System.Drawing.Point(160, 232);
			this.lblSoftwareVersion.Name = "lblSoftwareVersion";
			this.lblSoftwareVersion.Size = new System.Drawing.Size(328, 13);
			this.lblSoftwareVersion.TabIndex = 18;
			// 
			// lblCalibrationVersion
			// 
			this.lblCalibrationVersion.Location = new System.Drawing.Point(160, 213);
			this.lblCalibrationVersion.Name = "lblCalibrationVersion";
			this.lblCalibrationVersion.Size = new System.Drawing.Size(328, 13);
			this.lblCalibrationVersion.TabIndex = 17;
			// 
			// lblHardwareVersion
			// 
			this.lblHardwareVersion.Location = new System.Drawing.Point(160, 194);
			this.lblHardwareVersion.Name = "lblHardwareVersion";
			this.lblHardwareVersion.Size = new System.Drawing.Size(328, 13);
			this.lblHardwareVersion.TabIndex = 16;
			// 
			// lblCertType
			// 
			this.lblCertType.Location = new System.Drawing.Point(160, 175);
			this.lblCertType.Name = "lblCertType";
			this.lblCertType.Size = new System.Drawing.Size(328, 13);
			this.lblCertType.TabIndex = 15;
			// 
			// lblEngineSize
			// 
			this.lblEngineSize.Location = new System.Drawing.Point(160, 156);
			this.lblEngineSize.Name = "lblEngineSize";
			this.lblEngineSize.Size = new System.Drawing.Size(328, 13);
			this.lblEngineSize.TabIndex = 14;
			// 
			// lblFuelType
			// 
			this.lblFuelType.Location = new System.Drawing.Point(160, 137);
			this.lblFuelType.Name = "lblFuelType";
			this.lblFuelType.Size = new System.Drawing.Size(328, 13);
			this.lblFuelType.TabIndex = 13;
			// 
			// pageLoadFile
			// 
			this.pageLoadFile.Description = "Select the S3K File to upload to the S3000 ECU.";
			this.pageLoadFile.Location = new System.Drawing.Point(0, 0);
			this.pageLoadFile.Name = "pageLoadFile";
			this.pageLoadFile.Size = new System.Drawing.Size(680, 350);
			this.pageLoadFile.TabIndex = 1;
			this.pageLoadFile.Title = "Select an S3K File";
			// 
			// S3000FlashWizard
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(584, 485);
			this.ControlBox = false;
			this.Controls.Add(this.wizard);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "S3000FlashWizard";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "S3000 Flash Upgrade Wizard";
			((System.ComponentModel.ISupportInitialize)(this.errProvider)).EndInit();
			this.wizard.ResumeLayout(false);
			this.pageWelcome.ResumeLayout(false);
			this.pageWelcome.PerformLayout();
			this.pageError.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictInfoRetryNoBoot)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictWarnHardError)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictWarnSoftError)).EndInit();
			this.pageFlash.ResumeLayout(false);
			this.pageFlash.PerformLayout();
			this.pageReady.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictWarningContinue)).EndInit();
			this.pageConnection.ResumeLayout(false);
			this.pageConnection.PerformLayout();
			this.pagePassword.ResumeLayout(false);
			this.pagePassword.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictOverridePasswordNotice)).EndInit();
			this.pageOpenFile.ResumeLayout(false);
			this.pageOpenFile.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private SelleZo.CAN.ChannelChooser channelChooser;
		private LanmeVia.Controls.Wizard wizard;
		private LanmeVia.Controls.WizardPage pageLoadFile;
		private LanmeVia.Controls.WizardPage pagePassword;
		private LanmeVia.Controls.WizardPage pageOpenFile;
		private LanmeVia.Controls.WizardPage pageWelcome;
		private LanmeVia.Controls.WizardPage pageFinish;
		private LanmeVia.Controls.WizardPage pageFlash;
		private LanmeVia.Controls.WizardPage pageReady;
		private LanmeVia.Controls.WizardPage pageConnection;
		private LanmeVia.Controls.WizardPage pageError;
		private System.Windows.Forms.CheckBox checkHideWelcomePage;
		private System.Windows.Forms.CheckBox checkTryCalOnly;
		private System.Windows.Forms.CheckBox checkRememberChannel;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.TextBox txtS3KFile;
		private System.Windows.Forms.TextBox txtImagePassword;
		private System.Windows.Forms.TextBox txtOverridePassword;
		private System.Windows.Forms.Label lblComments;
		private System.Windows.Forms.Label lblPasswordProtected;
		private System.Windows.Forms.Label lblSoftwareVersion;
		private System.Windows.Forms.Label lblCalibrationVersion;
		private System.Windows.Forms.Label lblHardwareVersion;
		private System.Windows.Forms.Label lblCertType;
		private System.Windows.Forms.Label lblEngineSize;
		private System.Windows.Forms.Label lblFuelType;
		private System.Windows.Forms.Label lblPrimaryFlashAction;
		private System.Windows.Forms.Label lblSecondaryFlashAction;
		private System.Windows.Forms.Label lblImagePassword;
		private System.Windows.Forms.Label lblOverridePassword;
		private System.Windows.Forms.Label lblErrorDescription;
		private System.Windows.Forms.Label lblInfoRetryNoBoot;
		private System.Windows.Forms.Label lblOverridePasswordNotice;
		private System.Windows.Forms.ProgressBar progressSecondaryFlashAction;
		private System.Windows.Forms.ProgressBar progressPrimaryFlashAction;
		private System.Windows.Forms.PictureBox pictWarningContinue;
		private System.Windows.Forms.PictureBox pictWarnHardError;
		private System.Windows.Forms.PictureBox pictWarnSoftError;
		private System.Windows.Forms.PictureBox pictInfoRetryNoBoot;
		private System.Windows.Forms.PictureBox pictOverridePasswordNotice;
		private System.Windows.Forms.ErrorProvider errProvider;
		private System.Windows.Forms.OpenFileDialog openS3KFile;
	}
}
