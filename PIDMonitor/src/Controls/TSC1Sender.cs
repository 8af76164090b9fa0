/*
 * A user control that builds an eight-byte message from a control mode, a priority and speed and
 * torque setpoints, and hands it to subscribers of SendTSC1. Track bars and edit boxes write the
 * two setpoint fields, and OnSetpointsChanged copies the new values to the other input and to each
 * gauge's setpoint pointer. The LED switch starts and stops a 10 ms timer, and each tick calls
 * FireSendTSC1, which packs the current state into the shared tsc1 buffer and raises the event.
 * The host shows actual engine values by setting EngineSpeed and EngineTorque.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using PIDMonitor.Extensibility;
using Iocomp.Classes;
using Iocomp.Instrumentation.Standard;
using SelleZo;
using SelleZo.J1939;

namespace PIDMonitor.Controls
{
	public class TSC1Sender : System.Windows.Forms.UserControl
	{
		public class SendEventArgs : EventArgs
		{
	        public readonly PGN PGN;

			public SendEventArgs(PGN pgn)
			{
				this.PGN = pgn;
			}
		}

        /// <summary>
        /// One PGN instance is reused for every send, so each SendEventArgs carries the same
        /// buffer, which the next send overwrites.
        /// </summary>
        private PGN tsc1 = new PGN(3, 0, 0, new byte[8]);

		/// <summary>
		/// Speed setpoint in rpm, limited to 0..4000 by the track bar and the edit box;
		/// torqueSetpoint is in percent, limited to -125..125.
		/// </summary>
		private int speedSetpoint = 0;
		private int torqueSetpoint = 0;

		/// <summary>
		/// Raised synchronously on the UI thread, both by timer ticks and by switch changes.
		/// </summary>
		public event EventHandler<SendEventArgs> SendTSC1;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Ticks every 10 ms, but only while switchActive is on.
		/// </summary>
		private System.Windows.Forms.Timer sendTimer;
		private System.Windows.Forms.ComboBox comboBoxMode;
		private System.Windows.Forms.ComboBox comboBoxPrio;
		private System.Windows.Forms.TrackBar trackBarTorqueSetpoint;
		private System.Windows.Forms.TrackBar trackBarSpeedSetpoint;
		private GaugeAngular gaugeEngineTorque;
		private GaugeAngular gaugeEngineSpeed;
		private EditDouble editSpeedSetpoint;
		private EditDouble editTorqueSetpoint;
		private SwitchLed switchActive;

		public TSC1Sender()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			this.switchActive.BackColor = System.Drawing.SystemColors.Control;
			// Index 3 is the lowest priority and becomes bits 4-5 of byte 0.
			this.comboBoxPrio.SelectedIndex = 3;
			// Index 0 is speed control, so switching on a new control sends mode 1.
			this.comboBoxMode.SelectedIndex = 0;

			// Bytes 4-7 are set to 0xFF once here; FireSendTSC1 never writes them.
			tsc1.Data[4] = 0xFF;
			tsc1.Data[5] = 0xFF;
			tsc1.Data[6] = 0xFF;
			tsc1.Data[7] = 0xFF;
		}

		[DefaultValue(TSC1ControlMode.Disable)]
		public TSC1ControlMode ControlMode
		{
			get {
				// When the switch is off the result is Disable, whatever the combo box shows.
				// Otherwise the index is cast after adding one, which agrees with the setter only
				// while the enum's numeric values follow the combo order.
				if(this.switchActive.Value.AsBoolean)
					return (TSC1ControlMode)(this.comboBoxMode.SelectedIndex + 1);
				return TSC1ControlMode.Disable;
			}
			set
			{
				switch(value)
				{
					// Only the switch is cleared, so switching back on resumes the last selected
					// mode.
					case TSC1ControlMode.Disable:
						this.switchActive.Value.AsBoolean = false;
						break;
					case TSC1ControlMode.Speed:
						// Changing the switch runs OnSwActiveValueChanged, which starts or stops
						// the timer and sends one frame at once; a change to the combo box alone
						// waits for the next tick.
						this.switchActive.Value.AsBoolean = true;
						this.comboBoxMode.SelectedIndex = 0;
						break;
					case TSC1ControlMode.Torque:
						this.switchActive.Value.AsBoolean = true;
						this.comboBoxMode.SelectedIndex = 1;
						break;
					case TSC1ControlMode.SpeedTorqueLimit:
						this.switchActive.Value.AsBoolean = true;
						this.comboBoxMode.SelectedIndex = 2;
						break;
					default:
						// Any value other than the four named modes is rejected before anything
						// changes.
						throw new ArgumentException("Invalid control mode.", "value");
				} // switch
			}
		}

		[Category("Data"), DefaultValue(0)]
		public int EngineSpeed
		{
			// Pointer 1 shows the actual value; pointer 0 shows the setpoint.
			get { return this.gaugeEngineSpeed.Pointers[1].Value.AsInteger; }
			set { this.gaugeEngineSpeed.Pointers[1].Value.AsInteger = value;  }
		}

		[Category("Data"), DefaultValue(0)]
		public int EngineTorque
		{
			get { return this.gaugeEngineTorque.Pointers[1].Value.AsInteger; }
			set { this.gaugeEngineTorque.Pointers[1].Value.AsInteger = value;  }
		}

		[DefaultValue(0), Category("Data")]
		public int SpeedSetpoint
		{
			get { return speedSetpoint; }
			set
			{
				// The value goes through the track bar, whose ValueChanged handler updates
				// speedSetpoint and the linked displays. The getter returns that field.
				if(value >= 0 && value <= 8192)
					this.trackBarSpeedSetpoint.Value = value;
				else
					throw new ArgumentException("Value out of range", "value");
			}
		}

		[Category("Data"), DefaultValue(0)]
		public int TorqueSetpoint
		{
			get { return torqueSetpoint; }
			set
			{
				// This range equals the torque track bar's Minimum and Maximum.
				if(value >= -125 && value <= 125)
					this.trackBarTorqueSetpoint.Value = value;
				else
					throw new System.ArgumentException("Value out of range", "value");
			}
		}

		/// <summary>
		/// Returning false keeps the designer from writing these live values into form code.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		internal bool ShouldSerializeControlMode()
		{
			return false;
		}

		[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		internal bool ShouldSerializeEngineSpeed()
		{
			return false;
		}

		[System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
		internal bool ShouldSerializeEngineTorque()
		{
			return false;
		}

		private void FireSendTSC1()
		{
			// With no subscriber nothing is packed, so the buffer keeps the last frame sent.
			if(SendTSC1 != null)
			{
				// Control Mode
				int iControl = 0;
				if(this.switchActive.Value.AsBoolean)
				{
					// Gives 1..3 for the three combo entries, and 0 when the switch is off.
					// Example: switch off at priority 0 gives byte 0 = 0xC0 | 0x04 = 0xC4.
					iControl = this.comboBoxMode.SelectedIndex + 1;
				}

				// Request Speed Control Pin
				int iReqSpdConPin = 1;

				// Message Priority
				int iPriority = this.comboBoxPrio.SelectedIndex;

				// The speed goes out as a 16-bit little-endian count of 1/8 rpm. Example: 1500 rpm
				// becomes 12000 = 0x2EE0, so Data[1] = 0xE0 and Data[2] = 0x2E. The track bar's
				// maximum of 4000 gives 32000, which fits in 16 bits.
				int iSpeed = speedSetpoint * 8;

				// The torque is offset by 125 so that -125..125 maps to 0..250 and fits one byte.
				// Example: 50 % is sent as 175.
				int iTorque = torqueSetpoint + 125;

				// Byte 0 packs control mode in bits 0-1, the request pin at bit 2, priority in
				// bits 4-5, and sets bits 6-7. Example: active speed control at priority 3 gives
				// 0xC0 | 0x30 | 0x04 | 0x01 = 0xF5.
				tsc1.Data[0] =
					(byte)((0xC0) | (iPriority << 4) | iReqSpdConPin << 2 | iControl);
				tsc1.Data[1] = (byte)((iSpeed & 0x00FF));
				tsc1.Data[2] = (byte)((iSpeed & 0xFF00) >> 8);
				// Only one byte is used for torque. -125 % becomes 0 and 125 % becomes 250, which
				// the mask leaves unchanged.
				tsc1.Data[3] = (byte)((iTorque & 0x00FF));

				// Handlers get tsc1 itself, so they must copy Data before this method runs again
				// if they keep it.
				SendTSC1(this, new SendEventArgs(tsc1));
			}
		}

		/// <summary>
		/// This method is called by each of the four value handlers. It never sends, so new
		/// setpoints go out on the next timer tick.
		/// </summary>
		private void OnSetpointsChanged()
		{
			// Each write is guarded by a comparison, so a control whose ValueChanged handler calls
			// back here stops once the values agree instead of re-firing. The track bars are
			// updated here as well.
			if(this.trackBarSpeedSetpoint.Value != speedSetpoint)
				this.trackBarSpeedSetpoint.Value = speedSetpoint;

			// The edit handler truncates. Example: typing 1500.7 stores 1500, and this line writes
			// 1500 back to the box. If that raises ValueChanged again, the second pass finds all
			// values equal and stops.
			if(this.editSpeedSetpoint.Value != speedSetpoint)
				this.editSpeedSetpoint.Value = speedSetpoint;

			if(this.gaugeEngineSpeed.Pointers[0].Value.AsInteger != speedSetpoint)
				this.gaugeEngineSpeed.Pointers[0].Value.AsInteger = speedSetpoint;

			if(this.trackBarTorqueSetpoint.Value != torqueSetpoint)
				this.trackBarTorqueSetpoint.Value = torqueSetpoint;

			if(this.editTorqueSetpoint.Value != torqueSetpoint)
				this.editTorqueSetpoint.Value = torqueSetpoint;

			if(this.gaugeEngineTorque.Pointers[0].Value.AsInteger != torqueSetpoint)
				this.gaugeEngineTorque.Pointers[0].Value.AsInteger = torqueSetpoint;
		}

		#region Control Events
		/// <summary>
		/// Exceptions are swallowed so that a tick arriving during disposal does not reach the
		/// message loop.
		/// </summary>
		private void OnSendTimerTick(object sender, System.EventArgs e)
		{
			try
			{
				// While the switch is on, a new frame is packed and raised on every tick.
				FireSendTSC1();
			}
			catch
			{
				// In case this timer fires as the control is being
				// disposed.
			}
		}
		private void OnSwActiveValueChanged(object sender, ValueBooleanEventArgs e)
		{
			// The timer runs only while the switch is on. The immediate send still runs when
			// switching off, so a frame with mode 0 goes out once.
			this.sendTimer.Enabled = switchActive.Value.AsBoolean;
			FireSendTSC1();
		}

		private void OnTrackBarSpeedSpValueChanged(object sender, System.EventArgs e)
		{
			// The field is set before syncing, so OnSetpointsChanged finds this track bar already
			// equal and does not write to it again.
			this.speedSetpoint = trackBarSpeedSetpoint.Value;
			OnSetpointsChanged();
		}

		private void OnTrackBarTorqueSpValueChanged(object sender, System.EventArgs e)
		{
			this.torqueSetpoint = trackBarTorqueSetpoint.Value;
			OnSetpointsChanged();
		}
		
		private void OnEditSpeedSpValueChanged(object src, ValueDoubleEventArgs e)
		{
			// The cast to int truncates any fractional rpm.
			this.speedSetpoint = (int)this.editSpeedSetpoint.Value;
			OnSetpointsChanged();
		}

		private void OnEditTorqueSpValueChanged(object src, ValueDoubleEventArgs e)
		{
			// Truncates toward zero. Example: -10.9 is stored as -10.
			this.torqueSetpoint = (int)this.editTorqueSetpoint.Value;
			OnSetpointsChanged();
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					// The container holds sendTimer, which was created with it, so disposing the
					// container also disposes the timer.
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.GroupBox groupBox1;
			System.Windows.Forms.Label lbl2;
			System.Windows.Forms.Label lbl1;
			System.Windows.Forms.GroupBox groupBox2;
			System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
			Iocomp.Classes.ColorSection colorSection1 = new Iocomp.Classes.ColorSection();
			Iocomp.Classes.ColorSection colorSection2 = new Iocomp.Classes.ColorSection();
			Iocomp.Classes.ColorSection colorSection3 = new Iocomp.Classes.ColorSection();
			Iocomp.Classes.PointerGaugeAngular pointerGaugeAngular1 = new Iocomp.Classes.PointerGaugeAngular();
			Iocomp.Classes.PointerGaugeAngular pointerGaugeAngular2 = new Iocomp.Classes.PointerGaugeAngular();
			System.Windows.Forms.Panel panel1;
			System.Windows.Forms.Label lbl4;
			System.Windows.Forms.GroupBox groupBox3;
			System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
			Iocomp.Classes.ColorSection colorSection4 = new Iocomp.Classes.ColorSection();
			Iocomp.Classes.ColorSection colorSection5 = new Iocomp.Classes.ColorSection();
			Iocomp.Classes.ColorSection colorSection6 = new Iocomp.Classes.ColorSection();
			Iocomp.Classes.PointerGaugeAngular pointerGaugeAngular3 = new Iocomp.Classes.PointerGaugeAngular();
			Iocomp.Classes.PointerGaugeAngular pointerGaugeAngular4 = new Iocomp.Classes.PointerGaugeAngular();
			System.Windows.Forms.Panel panel2;
			System.Windows.Forms.Label lbl3;
			this.comboBoxPrio = new System.Windows.Forms.ComboBox();
			this.switchActive = new Iocomp.Instrumentation.Standard.SwitchLed();
			this.comboBoxMode = new System.Windows.Forms.ComboBox();
			this.gaugeEngineTorque = new Iocomp.Instrumentation.Standard.GaugeAngular();
			this.trackBarTorqueSetpoint = new System.Windows.Forms.TrackBar();
			this.editTorqueSetpoint = new Iocomp.Instrumentation.Standard.EditDouble();
			this.trackBarSpeedSetpoint = new System.Windows.Forms.TrackBar();
			this.gaugeEngineSpeed = new Iocomp.Instrumentation.Standard.GaugeAngular();
			this.editSpeedSetpoint = new Iocomp.Instrumentation.Standard.EditDouble();
			this.sendTimer = new System.Windows.Forms.Timer(this.components);
			groupBox1 = new System.Windows.Forms.GroupBox();
			lbl2 = new System.Windows.Forms.Label();
			lbl1 = new System.Windows.Forms.Label();
			groupBox2 = new System.Windows.Forms.GroupBox();
			tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			panel1 = new System.Windows.Forms.Panel();
			lbl4 = new System.Windows.Forms.Label();
			groupBox3 = new System.Windows.Forms.GroupBox();
			tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			panel2 = new System.Windows.Forms.Panel();
			lbl3 = new System.Windows.Forms.Label();
			groupBox1.SuspendLayout();
			groupBox2.SuspendLayout();
			tableLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBarTorqueSetpoint)).BeginInit();
			panel1.SuspendLayout();
			groupBox3.SuspendLayout();
			tableLayoutPanel2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBarSpeedSetpoint)).BeginInit();
			panel2.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBox1
			// 
			groupBox1.Controls.Add(lbl2);
			groupBox1.Controls.Add(this.comboBoxPrio);
			groupBox1.Controls.Add(this.switchActive);
			groupBox1.Controls.Add(this.comboBoxMode);
			groupBox1.Controls.Add(lbl1);
			groupBox1.Location = new System.Drawing.Point(0, 272);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new System.Drawing.Size(554, 62);
			groupBox1.TabIndex = 2;
			groupBox1.TabStop = false;
			groupBox1.Text = "Control";
			// 
			// lbl2
			// 
			lbl2.Location = new System.Drawing.Point(288, 24);
			lbl2.Name = "label2";
			lbl2.Size = new System.Drawing.Size(44, 21);
			lbl2.TabIndex = 3;
			lbl2.Text = "Priority:";
			lbl2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// comboBoxPrio
			// 
			this.comboBoxPrio.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPrio.Items.AddRange(new object[] {
            "0: Highest",
            "1: High",
            "2: Medium",
            "3: Low"});
			this.comboBoxPrio.Location = new System.Drawing.Point(336, 24);
			this.comboBoxPrio.Name = "comboBoxPrio";
			this.comboBoxPrio.Size = new System.Drawing.Size(168, 21);
			this.comboBoxPrio.TabIndex = 4;
			// 
			// switchActive
			// 
			this.switchActive.LoadingBegin();
			this.switchActive.BackColor = System.Drawing.SystemColors.Control;
			this.switchActive.BorderThickness = 2;
			this.switchActive.Location = new System.Drawing.Point(16, 16);
			this.switchActive.Name = "switchActive";
			this.switchActive.Size = new System.Drawing.Size(42, 34);
			this.switchActive.TabIndex = 0;
			this.switchActive.ValueChanged += new Iocomp.Delegates.ValueBooleanEventHandler(this.OnSwActiveValueChanged);
			this.switchActive.LoadingEnd();
			// 
			// comboBoxMode
			// 
			this.comboBoxMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxMode.Items.AddRange(new object[] {
            "Speed Control",
            "Torque Control",
            "Speed/Torque Limit"});
			this.comboBoxMode.Location = new System.Drawing.Point(110, 24);
			this.comboBoxMode.Name = "comboBoxMode";
			this.comboBoxMode.Size = new System.Drawing.Size(168, 21);
			this.comboBoxMode.TabIndex = 2;
			// 
			// lbl1
			// 
			lbl1.Location = new System.Drawing.Point(62, 24);
			lbl1.Name = "label1";
			lbl1.Size = new System.Drawing.Size(44, 21);
			lbl1.TabIndex = 1;
			lbl1.Text = "Mode:";
			lbl1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// groupBox2
			// 
			groupBox2.Controls.Add(tableLayoutPanel1);
			groupBox2.Location = new System.Drawing.Point(280, 0);
			groupBox2.Name = "groupBox2";
			groupBox2.Size = new System.Drawing.Size(276, 272);
			groupBox2.TabIndex = 1;
			groupBox2.TabStop = false;
			groupBox2.Text = "Torque";
			// 
			// tableLayoutPanel1
			// 
			tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			tableLayoutPanel1.Controls.Add(this.gaugeEngineTorque, 0, 0);
			tableLayoutPanel1.Controls.Add(this.trackBarTorqueSetpoint, 0, 2);
			tableLayoutPanel1.Controls.Add(panel1, 0, 1);
			tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			tableLayoutPanel1.Location = new System.Drawing.Point(3, 16);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 3;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
			tableLayoutPanel1.Size = new System.Drawing.Size(270, 253);
			tableLayoutPanel1.TabIndex = 0;
			// 
			// gaugeEngineTorque
			// 
			this.gaugeEngineTorque.LoadingBegin();
			colorSection1.Color = System.Drawing.Color.Yellow;
			colorSection1.Start = -125;
			colorSection1.Stop = -100;
			colorSection2.Color = System.Drawing.Color.Lime;
			colorSection2.Start = -100;
			colorSection2.Stop = 100;
			colorSection3.Color = System.Drawing.Color.Yellow;
			colorSection3.Start = 100;
			colorSection3.Stop = 125;
			this.gaugeEngineTorque.ColorSections.Add(colorSection1);
			this.gaugeEngineTorque.ColorSections.Add(colorSection2);
			this.gaugeEngineTorque.ColorSections.Add(colorSection3);
			this.gaugeEngineTorque.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gaugeEngineTorque.ForeColor = System.Drawing.SystemColors.ControlText;
			this.gaugeEngineTorque.Hub.Size = 2;
			this.gaugeEngineTorque.InnerRadius = 65;
			this.gaugeEngineTorque.Location = new System.Drawing.Point(3, 3);
			this.gaugeEngineTorque.Name = "gaugeEngineTorque";
			pointerGaugeAngular1.Color = System.Drawing.Color.Red;
			pointerGaugeAngular1.Margin = 5;
			pointerGaugeAngular1.Size = 1;
			pointerGaugeAngular1.Style = Iocomp.Types.PointerStyleGaugeAngular.Line;
			pointerGaugeAngular2.Margin = 4;
			pointerGaugeAngular2.Size = 3;
			pointerGaugeAngular2.Style = Iocomp.Types.PointerStyleGaugeAngular.Arrow;
			this.gaugeEngineTorque.Pointers.Add(pointerGaugeAngular1);
			this.gaugeEngineTorque.Pointers.Add(pointerGaugeAngular2);
			this.gaugeEngineTorque.ScaleDisplay.GeneratorAuto.MinorCount = 3;
			this.gaugeEngineTorque.ScaleDisplay.TextFormatting.Precision = 0;
			this.gaugeEngineTorque.ScaleDisplay.TickMid.Length = 6;
			this.gaugeEngineTorque.ScaleRange.AngleMin = 225;
			this.gaugeEngineTorque.ScaleRange.AngleSpan = 270;
			this.gaugeEngineTorque.ScaleRange.Min = -125;
			this.gaugeEngineTorque.ScaleRange.Span = 250;
			this.gaugeEngineTorque.Size = new System.Drawing.Size(264, 167);
			this.gaugeEngineTorque.LoadingEnd();
			// 
			// trackBarTorqueSetpoint
			// 
			this.trackBarTorqueSetpoint.Dock = System.Windows.Forms.DockStyle.Fill;
			this.trackBarTorqueSetpoint.Location = new System.Drawing.Point(3, 216);
			this.trackBarTorqueSetpoint.Maximum = 125;
			this.trackBarTorqueSetpoint.Minimum = -125;
			this.trackBarTorqueSetpoint.Name = "trackBarTorqueSetpoint";
			this.trackBarTorqueSetpoint.Size = new System.Drawing.Size(264, 34);
			this.trackBarTorqueSetpoint.TabIndex = 1;
			this.trackBarTorqueSetpoint.TickFrequency = 5;
			this.trackBarTorqueSetpoint.ValueChanged += new System.EventHandler(this.OnTrackBarTorqueSpValueChanged);
			// 
			// panel1
			// 
			panel1.Controls.Add(lbl4);
			panel1.Controls.Add(this.editTorqueSetpoint);
			panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			panel1.Location = new System.Drawing.Point(3, 176);
			panel1.Name = "panel1";
			panel1.Size = new System.Drawing.Size(264, 34);
			panel1.TabIndex = 0;
			// 
			// lbl4
			// 
			lbl4.AutoSize = true;
			lbl4.Location = new System.Drawing.Point(42, 10);
			lbl4.Name = "label4";
			lbl4.Size = new System.Drawing.Size(86, 13);
			lbl4.TabIndex = 0;
			lbl4.Text = "Torque Setpoint:";
			// 
			// editTorqueSetpoint
			// 
			this.editTorqueSetpoint.LoadingBegin();
			this.editTorqueSetpoint.Location = new System.Drawing.Point(134, 7);
			this.editTorqueSetpoint.Name = "editTorqueSetpoint";
			this.editTorqueSetpoint.Size = new System.Drawing.Size(100, 20);
			this.editTorqueSetpoint.TabIndex = 1;
			this.editTorqueSetpoint.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.editTorqueSetpoint.TextFormatting.UnitsText = " %";
			this.editTorqueSetpoint.Value.Max = 125;
			this.editTorqueSetpoint.Value.Min = -125;
			this.editTorqueSetpoint.ValueChanged += new Iocomp.Delegates.ValueDoubleEventHandler(this.OnEditTorqueSpValueChanged);
			this.editTorqueSetpoint.LoadingEnd();
			// 
			// groupBox3
			// 
			groupBox3.Controls.Add(tableLayoutPanel2);
			groupBox3.Location = new System.Drawing.Point(0, 0);
			groupBox3.Name = "groupBox3";
			groupBox3.Size = new System.Drawing.Size(276, 272);
			groupBox3.TabIndex = 0;
			groupBox3.TabStop = false;
			groupBox3.Text = "Speed";
			// 
			// tableLayoutPanel2
			// 
			tableLayoutPanel2.ColumnCount = 1;
            tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			tableLayoutPanel2.Controls.Add(this.trackBarSpeedSetpoint, 0, 2);
			tableLayoutPanel2.Controls.Add(this.gaugeEngineSpeed, 0, 0);
			tableLayoutPanel2.Controls.Add(panel2, 0, 1);
			tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			tableLayoutPanel2.Location = new System.Drawing.Point(3, 16);
			tableLayoutPanel2.Name = "tableLayoutPanel2";
			tableLayoutPanel2.RowCount = 3;
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
			tableLayoutPanel2.Size = new System.Drawing.Size(270, 253);
			tableLayoutPanel2.TabIndex = 0;
			// 
			// trackBarSpeedSetpoint
			// 
			this.trackBarSpeedSetpoint.Dock = System.Windows.Forms.DockStyle.Fill;
			this.trackBarSpeedSetpoint.LargeChange = 100;
			this.trackBarSpeedSetpoint.Location = new System.Drawing.Point(3, 216);
			this.trackBarSpeedSetpoint.Maximum = 4000;
			this.trackBarSpeedSetpoint.Name = "trackBarSpeedSetpoint";
			this.trackBarSpeedSetpoint.Size = new System.Drawing.Size(264, 34);
			this.trackBarSpeedSetpoint.SmallChange = 50;
			this.trackBarSpeedSetpoint.TabIndex = 1;
			this.trackBarSpeedSetpoint.TickFrequency = 100;
			this.trackBarSpeedSetpoint.ValueChanged += new System.EventHandler(this.OnTrackBarSpeedSpValueChanged);
			// 
			// gaugeEngineSpeed
			// 
			this.gaugeEngineSpeed.LoadingBegin();
			colorSection4.Color = System.Drawing.Color.Lime;
			colorSection4.Stop = 2700;
			colorSection5.Color = System.Drawing.Color.Yellow;
			colorSection5.Start = 2700;
			colorSection5.Stop = 3000;
			colorSection6.Start = 3000;
			colorSection6.Stop = 4000;
			this.gaugeEngineSpeed.ColorSections.Add(colorSection4);
			this.gaugeEngineSpeed.ColorSections.Add(colorSection5);
			this.gaugeEngineSpeed.ColorSections.Add(colorSection6);
			this.gaugeEngineSpeed.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gaugeEngineSpeed.ForeColor = System.Drawing.SystemColors.ControlText;
			this.gaugeEngineSpeed.Hub.Size = 2;
			this.gaugeEngineSpeed.InnerRadius = 61;
			this.gaugeEngineSpeed.Location = new System.Drawing.Point(3, 3);
			this.gaugeEngineSpeed.Name = "gaugeEngineSpeed";
			pointerGaugeAngular3.Color = System.Drawing.Color.Red;
			pointerGaugeAngular3.Margin = 4;
			pointerGaugeAngular3.Size = 2;
			pointerGaugeAngular3.Style = Iocomp.Types.PointerStyleGaugeAngular.Line;
			pointerGaugeAngular4.Margin = 4;
			pointerGaugeAngular4.Size = 3;
			pointerGaugeAngular4.Style = Iocomp.Types.PointerStyleGaugeAngular.Arrow;
			this.gaugeEngineSpeed.Pointers.Add(pointerGaugeAngular3);
			this.gaugeEngineSpeed.Pointers.Add(pointerGaugeAngular4);
			this.gaugeEngineSpeed.ScaleDisplay.TextFormatting.Precision = 0;
			this.gaugeEngineSpeed.ScaleRange.AngleMin = 225;
			this.gaugeEngineSpeed.ScaleRange.AngleSpan = 270;
			this.gaugeEngineSpeed.ScaleRange.Span = 4000;
			this.gaugeEngineSpeed.Size = new System.Drawing.Size(264, 167);
			this.gaugeEngineSpeed.LoadingEnd();
			// 
			// panel2
			// 
			panel2.Controls.Add(lbl3);
			panel2.Controls.Add(this.editSpeedSetpoint);
			panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			panel2.Location = new System.Drawing.Point(3, 176);
			panel2.Name = "panel2";
			panel2.Size = new System.Drawing.Size(264, 34);
			panel2.TabIndex = 0;
			// 
			// lbl3
			// 
			lbl3.AutoSize = true;
			lbl3.Location = new System.Drawing.Point(44, 10);
			lbl3.Name = "label3";
			lbl3.Size = new System.Drawing.Size(83, 13);
			lbl3.TabIndex = 0;
			lbl3.Text = "Speed Setpoint:";
			// 
			// editSpeedSetpoint
			// 
			this.editSpeedSetpoint.LoadingBegin();
			this.editSpeedSetpoint.Location = new System.Drawing.Point(134, 7);
			this.editSpeedSetpoint.Name = "editSpeedSetpoint";
			this.editSpeedSetpoint.Size = new System.Drawing.Size(100, 20);
			this.editSpeedSetpoint.TabIndex = 1;
			this.editSpeedSetpoint.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.editSpeedSetpoint.TextFormatting.Precision = 1;
			this.editSpeedSetpoint.TextFormatting.UnitsText = " rpm";
			this.editSpeedSetpoint.Value.Max = 4000;
			this.editSpeedSetpoint.ValueChanged += new Iocomp.Delegates.ValueDoubleEventHandler(this.OnEditSpeedSpValueChanged);
			this.editSpeedSetpoint.LoadingEnd();
			// 
			// sendTimer
			// 
			this.sendTimer.Interval = 10;
			this.sendTimer.Tick += new System.EventHandler(this.OnSendTimerTick);
			// 
			// TSC1Sender
			// 
			this.Controls.Add(groupBox2);
			this.Controls.Add(groupBox3);
			this.Controls.Add(groupBox1);
			this.Name = "TSC1Sender";
			this.Size = new System.Drawing.Size(560, 336);
			groupBox1.ResumeLayout(false);
			groupBox2.ResumeLayout(false);
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBarTorqueSetpoint)).EndInit();
			panel1.ResumeLayout(false);
			panel1.PerformLayout();
			groupBox3.ResumeLayout(false);
			tableLayoutPanel2.ResumeLayout(false);
			tableLayoutPanel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBarSpeedSetpoint)).EndInit();
			panel2.ResumeLayout(false);
			panel2.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
