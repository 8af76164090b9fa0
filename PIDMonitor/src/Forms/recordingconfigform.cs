/*
 * Runs the modal dialog that edits the recorder's options: the sample period, text lookups, where
 * units are placed and which parameters are recorded. OnLoad copies the values from the
 * RecorderSettings it gets through GetService into the controls. It then fills the list with the
 * parameters of each recorder list whose module name matches the current controller type.
 * OnClickOK validates the period, writes the options back to that same settings object and brings
 * RecordedPIDs in line with the checked rows. Each row's Tag holds the ModulePidRef whose string
 * form is the key shared by both steps.
 */
using System;
using System.Windows.Forms;
using PIDMonitor.Utils;
using PIDMonitor.Main;
using SelleZo.J1939;
using SelleZo.J1939.Data;

namespace PIDMonitor.Forms
{
	/// <summary>
	/// Summary description for RecordingConfigForm.
	/// </summary>
	public class RecordingConfigForm : System.Windows.Forms.Form, System.IServiceProvider
	{
		/// <summary>
		/// Column zero shows only the check box and column one the parameter name; OnLoad adds
		/// every item with its Tag set.
		/// </summary>
		private System.Windows.Forms.ListView listRecordedPIDs;
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.CheckBox checkPerformLookups;
		private System.Windows.Forms.CheckBox checkUnitsBefore;
		/// <summary>
		/// Free text; it becomes the sample period in milliseconds only after OnClickOK parses it
		/// as an int.
		/// </summary>
		private System.Windows.Forms.TextBox txtSamplePeriod;

		public RecordingConfigForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Replaces the designer container with one that also answers service requests through
			// this form, so components built in InitializeComponent can resolve settings and the
			// parameter database via GetService.
			components = new ServiceProviderContainer(this, this.components);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Here components is the ServiceProviderContainer set in the constructor, so that
			// wrapper is the object disposed.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.listRecordedPIDs = new System.Windows.Forms.ListView();
            this.txtSamplePeriod = new System.Windows.Forms.TextBox();
            this.checkPerformLookups = new System.Windows.Forms.CheckBox();
            this.checkUnitsBefore = new System.Windows.Forms.CheckBox();
            System.Windows.Forms.TableLayoutPanel tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            System.Windows.Forms.Button btnOK = new System.Windows.Forms.Button();
            System.Windows.Forms.Button btnCancel = new System.Windows.Forms.Button();
            System.Windows.Forms.TabControl tabControl1 = new System.Windows.Forms.TabControl();
            System.Windows.Forms.TabPage tabPage1 = new System.Windows.Forms.TabPage();
            System.Windows.Forms.ColumnHeader hRecorded = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader hName = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.TabPage TabOptions = new System.Windows.Forms.TabPage();
            System.Windows.Forms.GroupBox groupBox1 = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            System.Windows.Forms.ToolTip toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            tableLayoutPanel1.SuspendLayout();
            tabControl1.SuspendLayout();
            tabPage1.SuspendLayout();
            TabOptions.SuspendLayout();
            groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // listRecordedPIDs
            // 
            this.listRecordedPIDs.CheckBoxes = true;
            this.listRecordedPIDs.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            hRecorded,
            hName});
            this.listRecordedPIDs.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listRecordedPIDs.FullRowSelect = true;
            this.listRecordedPIDs.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listRecordedPIDs.LabelWrap = false;
            this.listRecordedPIDs.Location = new System.Drawing.Point(3, 3);
            this.listRecordedPIDs.MultiSelect = false;
            this.listRecordedPIDs.Name = "listRecordedPIDs";
            this.listRecordedPIDs.Size = new System.Drawing.Size(605, 386);
            this.listRecordedPIDs.TabIndex = 3;
            toolTip1.SetToolTip(this.listRecordedPIDs, "Check all the parameters that you want to be recorded.");
            this.listRecordedPIDs.UseCompatibleStateImageBehavior = false;
            this.listRecordedPIDs.View = System.Windows.Forms.View.Details;
            // 
            // hRecorded
            // 
            hRecorded.Text = "Record";
            hRecorded.Width = 50;
            // 
            // hName
            // 
            hName.Text = "Parameter";
            hName.Width = 313;
            // 
            // txtSamplePeriod
            // 
            this.txtSamplePeriod.Location = new System.Drawing.Point(123, 27);
            this.txtSamplePeriod.Name = "txtSamplePeriod";
            this.txtSamplePeriod.Size = new System.Drawing.Size(125, 20);
            this.txtSamplePeriod.TabIndex = 10;
            toolTip1.SetToolTip(this.txtSamplePeriod, "Enter the time interval in milliseconds between each sample taken by the data reco" +
                    "rder.");
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(17, 30);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(100, 13);
            label1.TabIndex = 6;
            label1.Text = "Sample Period [ms]:";
            label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // checkPerformLookups
            // 
            this.checkPerformLookups.AutoSize = true;
            this.checkPerformLookups.Checked = true;
            this.checkPerformLookups.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkPerformLookups.Location = new System.Drawing.Point(98, 57);
            this.checkPerformLookups.Name = "checkPerformLookups";
            this.checkPerformLookups.Size = new System.Drawing.Size(141, 17);
            this.checkPerformLookups.TabIndex = 8;
            this.checkPerformLookups.Text = "Translate Values to Text";
            toolTip1.SetToolTip(this.checkPerformLookups, "Select this option to output a meaningful text representation of a numeric value w" +
                    "hen such textual representation is available.");
            // 
            // checkUnitsBefore
            // 
            this.checkUnitsBefore.AutoSize = true;
            this.checkUnitsBefore.Location = new System.Drawing.Point(98, 83);
            this.checkUnitsBefore.Name = "checkUnitsBefore";
            this.checkUnitsBefore.Size = new System.Drawing.Size(150, 17);
            this.checkUnitsBefore.TabIndex = 9;
            this.checkUnitsBefore.Text = "Place Units Above Names";
            toolTip1.SetToolTip(this.checkUnitsBefore, "Select this option to place the units one row above the channel names in the gener" +
                    "ated output file. The default is to place the units une row below the channel na" +
                    "mes.");
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 3;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            tableLayoutPanel1.Controls.Add(btnOK, 1, 1);
            tableLayoutPanel1.Controls.Add(btnCancel, 2, 1);
            tableLayoutPanel1.Controls.Add(tabControl1, 0, 0);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            tableLayoutPanel1.Size = new System.Drawing.Size(625, 459);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // btnOK
            // 
            btnOK.Location = new System.Drawing.Point(468, 427);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(74, 23);
            btnOK.TabIndex = 0;
            btnOK.Text = "&OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += new System.EventHandler(this.OnClickOK);
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(548, 427);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(74, 23);
            btnCancel.TabIndex = 0;
            btnCancel.Text = "&Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // tabControl1
            // 
            tableLayoutPanel1.SetColumnSpan(tabControl1, 3);
            tabControl1.Controls.Add(tabPage1);
            tabControl1.Controls.Add(TabOptions);
            tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            tabControl1.Location = new System.Drawing.Point(3, 3);
            tabControl1.Name = "tabControl1";
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new System.Drawing.Size(619, 418);
            tabControl1.TabIndex = 1;
            // 
            // tabPage1
            // 
            tabPage1.Controls.Add(this.listRecordedPIDs);
            tabPage1.Location = new System.Drawing.Point(4, 22);
            tabPage1.Name = "tabPage1";
            tabPage1.Padding = new System.Windows.Forms.Padding(3);
            tabPage1.Size = new System.Drawing.Size(611, 392);
            tabPage1.TabIndex = 0;
            tabPage1.Text = "Recorded Parameters";
            tabPage1.UseVisualStyleBackColor = true;
            // 
            // TabOptions
            // 
            TabOptions.Controls.Add(groupBox1);
            TabOptions.Location = new System.Drawing.Point(4, 22);
            TabOptions.Name = "tabPage2";
            TabOptions.Padding = new System.Windows.Forms.Padding(3);
            TabOptions.Size = new System.Drawing.Size(611, 392);
            TabOptions.TabIndex = 1;
            TabOptions.Text = "Options";
            TabOptions.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            groupBox1.BackColor = System.Drawing.Color.Transparent;
            groupBox1.Controls.Add(this.txtSamplePeriod);
            groupBox1.Controls.Add(label1);
            groupBox1.Controls.Add(this.checkPerformLookups);
            groupBox1.Controls.Add(this.checkUnitsBefore);
            groupBox1.Location = new System.Drawing.Point(6, 6);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(275, 145);
            groupBox1.TabIndex = 13;
            groupBox1.TabStop = false;
            groupBox1.Text = "Configuration";
            // 
            // RecordingConfigForm
            // 
            this.AcceptButton = btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = btnCancel;
            this.ClientSize = new System.Drawing.Size(625, 459);
            this.Controls.Add(tableLayoutPanel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RecordingConfigForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Recorder Configuration";
            this.Load += new System.EventHandler(this.OnLoad);
            tableLayoutPanel1.ResumeLayout(false);
            tabControl1.ResumeLayout(false);
            tabPage1.ResumeLayout(false);
            TabOptions.ResumeLayout(false);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// Falls back to a fresh RecorderSettings when no settings service is reachable; edits made
		/// in OnClickOK then go to that throwaway object and are not kept.
		/// </summary>
		private RecorderSettings Settings
		{
			get
			{
				// When the service exists, the object returned is the one held by the user
				// settings, so OnClickOK's assignments change it in place.
				IPIDMonitorSettings settings = GetService(typeof(IPIDMonitorSettings)) as IPIDMonitorSettings;
				if(settings == null) return new RecorderSettings();

				return settings.UserSettings.RecorderSettings;			
			}
		}

        /// <summary>
        /// Each access queries the service again; with no ParameterDB service a new empty database
        /// is returned, so the parameter list stays empty.
        /// </summary>
        private ParameterDB Database
        {
            get
            {
                ParameterDB database = GetService(typeof(ParameterDB)) as ParameterDB;
                if (database == null) return new ParameterDB();

                return database;
            }
        }

		private void OnLoad(object sender, EventArgs e)
		{
			// Each Settings read queries the service again; with no service, every read yields a
			// separate default object.
			checkUnitsBefore.Checked   = Settings.UnitsBeforeNames;
			checkPerformLookups.Checked	     = Settings.PerformTextLookups;
			txtSamplePeriod.Text               = Settings.SamplePeriod.ToString();
            // Clearing first keeps a repeated load from adding the same rows twice.
            listRecordedPIDs.Items.Clear();
            string moduleName;
            // The module name must match RecorderList.ModName exactly; an unlisted controller type
            // maps to "", which shows only lists whose ModName is empty.
            switch (SelleZo.CAN.Global.ECUType)
            {
                // ECUType is an int, so each enum member is cast for the comparison.
                case (int)SelleZo.CAN.Global.ECUtypes.S3000:
                    moduleName = "S3000";
                    break;
                case (int)SelleZo.CAN.Global.ECUtypes.MEFI5:
                    moduleName = "MEFI5";
                    break;
                case (int)SelleZo.CAN.Global.ECUtypes.MEFI6:
                    moduleName = "MEFI6";
                    break;
                case (int)SelleZo.CAN.Global.ECUtypes.A36:
                    moduleName = "A36";
                    break;
                default:
                    moduleName = "";
                    break;
            }

            // Database is queried anew on every access, including each FindGroup and FindPid call
            // inside the loop.
            foreach (RecorderList recList in Database.RecorderPids)
            {
                // If several lists share the module name, all of their parameters are shown, and a
                // PidRef listed twice yields two rows with the same key.
                if (recList.ModName == moduleName)
                {
                    foreach (PidRef pidRef in recList.PidRefs)
                    {
                        // FindGroup and FindPid results are dereferenced without a check, so every
                        // PidRef in a recorder list must resolve in this database.
                        Group g = Database.FindGroup(pidRef.Group);
                        Pid p = Database.FindPid(pidRef);
                        ModulePidRef mp = new ModulePidRef(recList.ModName, g.Name, p.Name);

                        // The first cell stays empty because that column holds only the check box.
                        ListViewItem item = new ListViewItem(new string[] { "", mp.Pid });
                        listRecordedPIDs.Items.Add(item);
                        // The Tag carries the ModulePidRef whose ToString() is the key stored in
                        // RecordedPIDs; OnClickOK reads it back the same way, so both sides must
                        // use that form.
                        item.Tag = mp;
                        // The match is an exact string comparison against the stored keys.
                        if (Settings.RecordedPIDs.Contains(mp.ToString()))
                        {
                            item.Checked = true;
                        }
                    }
                }
            }
		}

		private void OnClickOK(object sender, EventArgs e)
		{
			// The zero is never used on failure, because the catch returns before the assignments.
			int samplePeriod = 0;
			
			try
			{
				// Any parse failure or a value of zero or less lands in the catch, so "0", "-5",
				// "abc" and an overflowing number all show the same message and keep the dialog
				// open.
				samplePeriod = int.Parse(txtSamplePeriod.Text);
				if(samplePeriod <= 0) throw new Exception();
			}
			catch
			{
				MessageBox.Show(this, "Please enter a positive number.", "Invalid Sample Rate", MessageBoxButtons.OK, MessageBoxIcon.Error);
				txtSamplePeriod.Focus();
				return;
			}

			// Settings is fetched once here so every change applies to the same object instead of
			// a fresh fallback on each access.
			RecorderSettings settings			 = Settings;
			settings.SamplePeriod				 = samplePeriod;
			settings.PerformTextLookups		     = checkPerformLookups.Checked;
			settings.UnitsBeforeNames			 = checkUnitsBefore.Checked;

			// Only listed parameters are touched; keys saved in RecordedPIDs for other controller
			// types are neither added nor removed.
			foreach(ListViewItem item in listRecordedPIDs.Items)
			{
				// OnLoad sets every Tag, so ToString here yields the same key that OnLoad compared
				// against.
				string pid = item.Tag.ToString();
				if(item.Checked)
				{
					// The Contains guards keep this dialog from adding a duplicate key. If two
					// rows share a key, the later row wins: for example, checked then unchecked
					// ends with the key removed.
					if(!settings.RecordedPIDs.Contains(pid))
					{
						settings.RecordedPIDs.Add(pid);
					}
				}
				else
				{
					if(settings.RecordedPIDs.Contains(pid))
					{
						settings.RecordedPIDs.Remove(pid);
					}
				}
			}
			
			// Setting DialogResult closes the modal dialog; the early return above leaves it open.
			DialogResult = DialogResult.OK;
		}
		
		/// <summary>
		/// Explicit implementation routes IServiceProvider requests to the form's component
		/// GetService.
		/// </summary>
		object IServiceProvider.GetService(Type serviceType)
		{
			// The unqualified call binds to the inherited protected GetService, not back to this
			// method, so there is no recursion.
			return GetService(serviceType);
		}
	}
}
