using SelleZo.MEFI.FlashLoader;

namespace SelleZo.AFS.FlashLoader {
    partial class ReadCalibrationAFSWizard {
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
            System.Windows.Forms.Label label1;
            this.saveHexFile = new System.Windows.Forms.SaveFileDialog();
            this.wizard = new LanmeVia.Controls.Wizard();
            this.pageWelcome = new LanmeVia.Controls.WizardPage();
            this.pageSaveFile = new LanmeVia.Controls.WizardPage();
            this.txtHexFile = new System.Windows.Forms.TextBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.pageRead = new LanmeVia.Controls.WizardPage();
            this.lblReadAction = new System.Windows.Forms.Label();
            this.progressRead = new System.Windows.Forms.ProgressBar();
            this.pageError = new LanmeVia.Controls.WizardPage();
            this.lblErrorDescription = new System.Windows.Forms.Label();
            this.pageFinish = new LanmeVia.Controls.WizardPage();
            label1 = new System.Windows.Forms.Label();
            this.wizard.SuspendLayout();
            this.pageSaveFile.SuspendLayout();
            this.pageRead.SuspendLayout();
            this.pageError.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(12, 80);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(306, 13);
            label1.TabIndex = 2;
            label1.Text = "Select the file to save the A36 calibration to:";
            // 
            // saveHexFile
            // 
            this.saveHexFile.DefaultExt = "hex";
            this.saveHexFile.Filter = "Intel HEX Files (*.hex)|*.hex|All Files (*.*)|*.*";
            // 
            // wizard
            // 
            this.wizard.Controls.Add(this.pageWelcome);
            this.wizard.Controls.Add(this.pageSaveFile);
            this.wizard.Controls.Add(this.pageRead);
            this.wizard.Controls.Add(this.pageError);
            this.wizard.Controls.Add(this.pageFinish);
            this.wizard.HeaderImage = RES.WIZARD_HEADER;
            this.wizard.Location = new System.Drawing.Point(0, 0);
            this.wizard.Name = "wizard";
            this.wizard.Pages.AddRange(new LanmeVia.Controls.WizardPage[] {
            this.pageWelcome,
            this.pageSaveFile,
            this.pageRead,
            this.pageError,
            this.pageFinish});
            this.wizard.Size = new System.Drawing.Size(584, 485);
            this.wizard.TabIndex = 0;
            this.wizard.WelcomeImage = RES.WIZARD_WTRMARK;
            this.wizard.BeforeSwitchPages += new LanmeVia.Controls.Wizard.BeforeSwitchPagesEventHandler(this.wizard_BeforeSwitchPages);
            // 
            // pageWelcome
            // 
            this.pageWelcome.Description = "This wizard will read the calibration of the A36 ECU and save it as an Intel HEX file.\r\n\r\nTo continue, click Next.";
            this.pageWelcome.Location = new System.Drawing.Point(0, 0);
            this.pageWelcome.Name = "pageWelcome";
            this.pageWelcome.Size = new System.Drawing.Size(584, 437);
            this.pageWelcome.Style = LanmeVia.Controls.WizardPageStyle.Welcome;
            this.pageWelcome.TabIndex = 0;
            this.pageWelcome.Title = "Welcome to the AFS Read Calibration Wizard";
            // 
            // pageSaveFile
            // 
            this.pageSaveFile.Controls.Add(label1);
            this.pageSaveFile.Controls.Add(this.txtHexFile);
            this.pageSaveFile.Controls.Add(this.btnBrowse);
            this.pageSaveFile.Description = "Select the HEX file to save the calibration to.";
            this.pageSaveFile.Location = new System.Drawing.Point(0, 0);
            this.pageSaveFile.Name = "pageSaveFile";
            this.pageSaveFile.Size = new System.Drawing.Size(584, 437);
            this.pageSaveFile.TabIndex = 1;
            this.pageSaveFile.Title = "Select a HEX File";
            this.pageSaveFile.BeforeDeactivatePage += new System.ComponentModel.CancelEventHandler(this.pageSaveFile_BeforeDeactivatePage);
            this.pageSaveFile.ActivatePage += new System.EventHandler(this.pageSaveFile_ActivatePage);
            // 
            // txtHexFile
            // 
            this.txtHexFile.Location = new System.Drawing.Point(37, 96);
            this.txtHexFile.Name = "txtHexFile";
            this.txtHexFile.Size = new System.Drawing.Size(417, 21);
            this.txtHexFile.TabIndex = 0;
            this.txtHexFile.TextChanged += new System.EventHandler(this.txtHexFile_TextChanged);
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
            // pageRead
            // 
            this.pageRead.Controls.Add(this.lblReadAction);
            this.pageRead.Controls.Add(this.progressRead);
            this.pageRead.Description = "Please wait while the calibration of the A36 ECU is read.";
            this.pageRead.Location = new System.Drawing.Point(0, 0);
            this.pageRead.Name = "pageRead";
            this.pageRead.Size = new System.Drawing.Size(584, 437);
            this.pageRead.TabIndex = 2;
            this.pageRead.Title = "Reading the A36 Calibration";
            this.pageRead.BeforeDeactivatePage += new System.ComponentModel.CancelEventHandler(this.pageRead_BeforeDeactivatePage);
            this.pageRead.ActivatePage += new System.EventHandler(this.pageRead_ActivatePage);
            // 
            // lblReadAction
            // 
            this.lblReadAction.AutoSize = true;
            this.lblReadAction.Location = new System.Drawing.Point(12, 80);
            this.lblReadAction.Name = "lblReadAction";
            this.lblReadAction.Size = new System.Drawing.Size(77, 13);
            this.lblReadAction.TabIndex = 0;
            this.lblReadAction.Text = "Reading the calibration...";
            // 
            // progressRead
            // 
            this.progressRead.Location = new System.Drawing.Point(15, 97);
            this.progressRead.Name = "progressRead";
            this.progressRead.Size = new System.Drawing.Size(473, 15);
            this.progressRead.TabIndex = 1;
            // 
            // pageError
            // 
            this.pageError.Controls.Add(this.lblErrorDescription);
            this.pageError.Description = "An error occured while reading the calibration of the A36 ECU.";
            this.pageError.Location = new System.Drawing.Point(0, 0);
            this.pageError.Name = "pageError";
            this.pageError.Size = new System.Drawing.Size(584, 437);
            this.pageError.Style = LanmeVia.Controls.WizardPageStyle.Finish;
            this.pageError.TabIndex = 3;
            this.pageError.Title = "Error reading the A36 Calibration.";
            this.pageError.ActivatePage += new System.EventHandler(this.pageError_ActivatePage);
            // 
            // lblErrorDescription
            // 
            this.lblErrorDescription.BackColor = System.Drawing.SystemColors.Window;
            this.lblErrorDescription.Location = new System.Drawing.Point(199, 144);
            this.lblErrorDescription.Name = "lblErrorDescription";
            this.lblErrorDescription.Size = new System.Drawing.Size(289, 142);
            this.lblErrorDescription.TabIndex = 0;
            // 
            // pageFinish
            // 
            this.pageFinish.Description = "The calibration of the A36 ECU has been saved.\r\n\r\nTo close this wizard, click Finish.";
            this.pageFinish.Location = new System.Drawing.Point(0, 0);
            this.pageFinish.Name = "pageFinish";
            this.pageFinish.Size = new System.Drawing.Size(584, 437);
            this.pageFinish.Style = LanmeVia.Controls.WizardPageStyle.Finish;
            this.pageFinish.TabIndex = 4;
            this.pageFinish.Title = "Completed reading the A36 Calibration";
            this.pageFinish.ActivatePage += new System.EventHandler(this.pageFinish_ActivatePage);
            // 
            // ReadCalibrationAFSWizard
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(584, 485);
            this.ControlBox = false;
            this.Controls.Add(this.wizard);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "ReadCalibrationAFSWizard";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "AFS Read Calibration Wizard";
            this.wizard.ResumeLayout(false);
            this.pageSaveFile.ResumeLayout(false);
            this.pageSaveFile.PerformLayout();
            this.pageRead.ResumeLayout(false);
            this.pageRead.PerformLayout();
            this.pageError.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.SaveFileDialog saveHexFile;
        private LanmeVia.Controls.Wizard wizard;
        private LanmeVia.Controls.WizardPage pageWelcome;
        private LanmeVia.Controls.WizardPage pageSaveFile;
        private System.Windows.Forms.TextBox txtHexFile;
        private System.Windows.Forms.Button btnBrowse;
        private LanmeVia.Controls.WizardPage pageRead;
        private System.Windows.Forms.Label lblReadAction;
        private System.Windows.Forms.ProgressBar progressRead;
        private LanmeVia.Controls.WizardPage pageError;
        private System.Windows.Forms.Label lblErrorDescription;
        private LanmeVia.Controls.WizardPage pageFinish;
    }
}
