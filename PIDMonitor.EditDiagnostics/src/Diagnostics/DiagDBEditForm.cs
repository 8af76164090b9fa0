/*
 * Shows the "Diagnostics" table of a DiagnosticInfo data set in a DataGrid with five styled
 * columns, so edits go straight into the bound table. A File > Close item (Ctrl+F4) closes the
 * form. The designer code first binds a fresh instance, which the constructor then replaces with
 * the caller's.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace PIDMonitor.Diagnostics
{
	/// <summary>
	/// Grid editor for the diagnostic trouble code table.
	/// </summary>
	internal class DiagDBEditForm : Form
	{
		DiagnosticInfo database;
		private DataGrid dataGrid;
        private System.ComponentModel.IContainer components = null;

		public DiagDBEditForm(DiagnosticInfo database)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // Replaces the empty DiagnosticInfo built by InitializeComponent, so the caller's
            // instance is the one edited.
            this.database = database;
			// The source is swapped with its member "Diagnostics" in one call, so the passed
			// DiagnosticInfo must contain a table with that name. (Mono's DataGrid drops the
			// DataMember and the table style's columns when DataSource alone is set.)
			dataGrid.SetDataBinding(database, "Diagnostics");
		}

		private void OnClickClose(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The designer container is released only on an explicit Dispose, not from the
			// finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #region Windows Form Designer generated code
		/// <summary>
		/// This method is required for Windows Form Designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.dataGrid = new System.Windows.Forms.DataGrid();
			this.database = new PIDMonitor.Diagnostics.DiagnosticInfo();
			MenuStrip menuStrip1 = new MenuStrip();
			ToolStripMenuItem toolStripFile = new ToolStripMenuItem();
			ToolStripMenuItem toolStripFileClose = new ToolStripMenuItem();
			DataGridTableStyle dataGridDiagTableStyle = new DataGridTableStyle();
			DataGridTextBoxColumn dataGridFaultNameTextBoxColumn = new DataGridTextBoxColumn();
			DataGridTextBoxColumn dataGridPCodeTextBoxColumn = new DataGridTextBoxColumn();
			DataGridTextBoxColumn dataGridSPNTextBoxColumn = new DataGridTextBoxColumn();
			DataGridTextBoxColumn dataGridFMITextBoxColumn = new DataGridTextBoxColumn();
			DataGridTextBoxColumn dataGridDescriptionTextBoxColumn = new DataGridTextBoxColumn();
			menuStrip1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.database)).BeginInit();
			this.SuspendLayout();
			// 
			// menuStrip1
			// 
			menuStrip1.Items.AddRange(new ToolStripItem[] { toolStripFile });
			menuStrip1.Location = new System.Drawing.Point(0, 0);
			menuStrip1.Name = "menuStrip1";
			menuStrip1.Size = new System.Drawing.Size(704, 24);
			menuStrip1.TabIndex = 0;
			menuStrip1.Text = "menuStrip1";
			// 
			// toolStripFile
			// 
			toolStripFile.DropDownItems.AddRange(new ToolStripItem[] { toolStripFileClose });
			toolStripFile.MergeAction = MergeAction.MatchOnly;
			toolStripFile.Name = "databaseToolStripMenuItem";
			toolStripFile.Size = new System.Drawing.Size(35, 20);
			toolStripFile.Text = "&File";
			// 
			// toolStripFileClose
			// 
			toolStripFileClose.MergeAction = MergeAction.Insert;
			toolStripFileClose.MergeIndex = 3;
			toolStripFileClose.Name = "closeToolStripMenuItem";
			toolStripFileClose.ShortcutKeys = Keys.F4 | Keys.Control;
			toolStripFileClose.Size = new System.Drawing.Size(155, 22);
			toolStripFileClose.Text = "&Close";
			toolStripFileClose.Click += new System.EventHandler(this.OnClickClose);
			// 
			// dataGridDiagTableStyle
			// 
			dataGridDiagTableStyle.DataGrid = this.dataGrid;
			dataGridDiagTableStyle.GridColumnStyles.AddRange(new DataGridColumnStyle[] {
																						  dataGridFaultNameTextBoxColumn,
																						  dataGridPCodeTextBoxColumn,
																						  dataGridSPNTextBoxColumn,
																						  dataGridFMITextBoxColumn,
																						  dataGridDescriptionTextBoxColumn});
			dataGridDiagTableStyle.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			dataGridDiagTableStyle.MappingName = "Diagnostics";
			// 
			// dataGridFaultNameTextBoxColumn
			// 
			dataGridFaultNameTextBoxColumn.Format = "";
			dataGridFaultNameTextBoxColumn.FormatInfo = null;
			dataGridFaultNameTextBoxColumn.HeaderText = "Name";
			dataGridFaultNameTextBoxColumn.MappingName = "FaultName";
			dataGridFaultNameTextBoxColumn.Width = 140;
			// 
			// dataGridPCodeTextBoxColumn
			// 
			dataGridPCodeTextBoxColumn.Format = "";
			dataGridPCodeTextBoxColumn.FormatInfo = null;
			dataGridPCodeTextBoxColumn.HeaderText = "P-Code";
			dataGridPCodeTextBoxColumn.MappingName = "Pcode";
			dataGridPCodeTextBoxColumn.Width = 100;
			// 
			// dataGridSPNTextBoxColumn
			// 
			dataGridSPNTextBoxColumn.Format = "";
			dataGridSPNTextBoxColumn.FormatInfo = null;
			dataGridSPNTextBoxColumn.HeaderText = "SPN";
			dataGridSPNTextBoxColumn.MappingName = "SPN";
			dataGridSPNTextBoxColumn.Width = 50;
			// 
			// dataGridFMITextBoxColumn
			// 
			dataGridFMITextBoxColumn.Format = "";
			dataGridFMITextBoxColumn.FormatInfo = null;
			dataGridFMITextBoxColumn.HeaderText = "FMI";
			dataGridFMITextBoxColumn.MappingName = "FMI";
			dataGridFMITextBoxColumn.Width = 50;
			// 
			// dataGridDescriptionTextBoxColumn
			// 
			dataGridDescriptionTextBoxColumn.Format = "";
			dataGridDescriptionTextBoxColumn.FormatInfo = null;
			dataGridDescriptionTextBoxColumn.HeaderText = "Description";
			dataGridDescriptionTextBoxColumn.MappingName = "Description";
			dataGridDescriptionTextBoxColumn.Width = 400;
			// 
			// dataGrid
			// 
			this.dataGrid.CaptionVisible = false;
			this.dataGrid.DataMember = "Diagnostics";
			this.dataGrid.DataSource = this.database;
			this.dataGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGrid.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGrid.Location = new System.Drawing.Point(0, 24);
			this.dataGrid.Name = "dataGrid";
			this.dataGrid.Size = new System.Drawing.Size(704, 380);
			this.dataGrid.TabIndex = 1;
			this.dataGrid.TableStyles.AddRange(new System.Windows.Forms.DataGridTableStyle[] {
																								 dataGridDiagTableStyle});
			// 
			// database
			// 
			this.database.DataSetName = "DiagnosticInfo";
			this.database.Locale = new System.Globalization.CultureInfo("en-US");
			this.database.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
			// 
			// DiagDBEditForm
			// 
			AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			ClientSize = new System.Drawing.Size(704, 404);
			Controls.Add(dataGrid);
			Controls.Add(menuStrip1);
			MainMenuStrip = menuStrip1;
			Name = "DiagDBEditForm";
			StartPosition = FormStartPosition.CenterParent;
			Text = "Diagnostic Trouble Code Editor";
			menuStrip1.ResumeLayout(false);
			menuStrip1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.database)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
        #endregion

	}
}
