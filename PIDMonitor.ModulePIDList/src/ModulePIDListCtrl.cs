/*
 * Shows one module's PIDs in a sortable three-column list and refreshes their values from a
 * DataConnection. Setting Module rebuilds the rows from the database and tags each row with a
 * PidRef. OnReceivedGroupData stores each group's latest PidValue array in the values cache,
 * filtered by the global ECU type. A 250 ms timer formats the cached values into the Value column.
 * A 1 s timer counts seconds without data and can call Disconnect. The Connected and Disconnected
 * events switch both timers on or off.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using SelleZo.J1939.Data;
using PIDMonitor.Extensibility;

namespace PIDMonitor.ModulePIDList
{
	internal class ModulePIDListCtrl : UserControl
	{
		private const int EcuTypeNone = -1;
		private const int EcuTypeS3000 = 0;
		private const int EcuTypeMefi5 = 1;
		private const int EcuTypeMefi6 = 2;
		private const int EcuTypeA36 = 3;
		private const int ConnStatusEnabled = 1;

		/// <summary>
		/// Starts sorted by column 0, ascending, which matches the initial dataSortCol and
		/// dataSortAsc values used by OnColumnClick.
		/// </summary>
		public ModulePIDListCtrl()
		{
			InitializeComponent();

			RecalcLayout();

			module = null;
 
			pidView.ListViewItemSorter = new ListViewItemComparer(0, true);
			pidView.Sort();
		}

		[DefaultValue(null)]
		public DataConnection Connection
		{
			get
			{
				return connection;
			}
			// Unhooks the old connection's events first so it stops driving this control. The
			// timers then follow the new connection's current IsConnected state.
			set
			{
				if(connection != null)
				{
					connection.Connected -= OnConnectionConnected;
					connection.Disconnected -= OnConnectionDisconnected;
					connection.ReceivedGroupData -= OnReceivedGroupData;
				}

				connection = value;

				if(connection != null)
				{
					connection.ReceivedGroupData += OnReceivedGroupData;
					connection.Connected += OnConnectionConnected;
					connection.Disconnected += OnConnectionDisconnected;
					refreshTimer.Enabled = connection.IsConnected;
					updateConnectionTimer.Enabled = connection.IsConnected;
				}
				else
				{
					refreshTimer.Enabled = false;
					updateConnectionTimer.Enabled = false;
				}

			}
		}

		void OnConnectionConnected(object sender, EventArgs e)
		{
			refreshTimer.Enabled = true;
			updateConnectionTimer.Enabled = true;
		}

		/// <summary>
		/// Drops all cached group values and shows each PID's display string for a null value, so
		/// no stale readings stay on screen.
		/// </summary>
		void OnConnectionDisconnected(object sender, EventArgs e)
		{
			refreshTimer.Enabled = false;
            updateConnectionTimer.Enabled = false;
			pidView.BeginUpdate();
			values.Clear();
			foreach (ListViewItem item in pidView.Items)
			{
				PidRef pidRef = (PidRef)item.Tag;
				Pid pid = connection.Database.FindPid(pidRef);
				item.SubItems[2].Text = pid.GetDisplayString(null); 
			}
			pidView.EndUpdate();
		}

		

		[DefaultValue("")]
		public string Module
		{
			get
			{
				return module;
			}
			// Assigning a module always rebuilds every row, even if the name has not changed.
			set
			{
				

				module = value;
				RecreateListViewItems();
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Timer event that updates all the PID values displayed
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnRefreshTimerTick(object sender, EventArgs e)
		{
			// When disconnected, this repeats the Disconnected handler's clearing on every tick.
			// Otherwise each row looks up its group in values, finds the PidValue whose Pid name
			// matches the row, and formats it. Groups with no data yet show the null-value
			// display.
			pidView.BeginUpdate();
            if (!connection.IsConnected)
            {
                values.Clear();
                foreach (ListViewItem item in pidView.Items)
                {
                    PidRef pidRef = (PidRef)item.Tag;
                    Pid pid = connection.Database.FindPid(pidRef);
                    item.SubItems[2].Text = pid.GetDisplayString(null);
                }
            }
            else
            {
                foreach (ListViewItem item in pidView.Items)
                {
                    PidRef pidRef = (PidRef)item.Tag;
                    Pid pid = connection.Database.FindPid(pidRef);
                    string txt = string.Empty;
                    
                    if (values.ContainsKey(pidRef.Group))
                    {
                        PidValue v2 = null;
                        foreach (PidValue v in values[pidRef.Group])
                        {
                            if (v.Pid.Name == pidRef.Pid)
                            {
                                v2 = v;
                                break;
                            }
                        }

                        System.Diagnostics.Debug.Assert(v2 != null);
                        txt = v2.Pid.GetDisplayString(v2.Value);
                    }
                    else
                    {
                        txt = pid.GetDisplayString(null);
                    }

                    item.SubItems[2].Text = txt;

                    // For three O2 voltage PIDs under this ECU type, this sets a fixed Gain on the
                    // database's Pid object. It runs after this tick's text has been set.
                    if (SelleZo.CAN.Global.ECUType == EcuTypeMefi6)
                    {
                        if ((pid.Name == "PreCatO2SensorVoltage1") || (pid.Name == "PreCatO2SensorVoltage2") || (pid.Name == "Rear02Voltage"))
                            pid.Gain = 0.009765625m;
                    }
                }
            }
			pidView.EndUpdate();
		}

		/// <summary>
		/// Watchdog using the timer Tags as state. updateConnectionTimer.Tag is a
		/// seconds-without-data counter: it is reset to 0 by OnReceivedGroupData, and -1 means it
		/// is idle. refreshTimer.Tag is a flag that alternates on each timeout.
		/// </summary>
		private void OnUpdateConnectionTimerTick(object sender, EventArgs e)
		{

             int refreshTimerStatus = Convert.ToInt16(updateConnectionTimer.Tag);
             int RefreshTimerStatus = Convert.ToInt16(refreshTimer.Tag);
            
             
            // With the counter reset to 0, ticks raise it through 1, 2 … 16, so this branch is
            // reached on the 17th silent tick (about 17 s). If the flag is 0 it disconnects and
            // sets the flag to 1. The next timeout only resets the flag to 0, so disconnects
            // happen on every second timeout.
            if (connection.IsConnected && refreshTimerStatus > 15 && RefreshTimerStatus == 0 && SelleZo.CAN.Global.ECUType > EcuTypeNone)
            {
                refreshTimer.Tag = 1;
                refreshTimerStatus = -1;
                updateConnectionTimer.Tag = -1;
                connection.Disconnect();
            }
            else if (refreshTimerStatus > 15)
            {
                refreshTimer.Tag = 0;
                updateConnectionTimer.Tag = -1;
                refreshTimerStatus = -1;
            }
            else
            {
                // A value of -1 is left unchanged, so counting stays stopped until data arrives
                // again.
                if (refreshTimerStatus > 0)
                    refreshTimerStatus = refreshTimerStatus + 1;
                else if (refreshTimerStatus == 0) refreshTimerStatus = 1;

                updateConnectionTimer.Tag = refreshTimerStatus;
            }
        }

		private void OnSizeChanged(object sender, EventArgs e)
		{
			RecalcLayout();
		}

		/// <summary>
		/// Adjust the layout of the control so that all the column widths fill the display
		/// </summary>
		private void RecalcLayout()
		{
			columnHeader3.Width = ClientRectangle.Width - columnHeader1.Width - columnHeader2.Width - 20;
		}

		/// <summary>
		/// Recreate all the items in the list and their sub-items.
		/// This function should be called if the contents of a listview item need to change.
		/// For example, if a different module is selected.
		/// </summary>
		private void RecreateListViewItems()
		{
			pidView.BeginUpdate();
			pidView.Items.Clear();

			if (connection != null && module != null && module != string.Empty)
			{
				Module mod = connection.Database.FindModule(Module);

				foreach(GroupRef gref in mod.GroupRefs)
				{
					Group grp = connection.Database.FindGroup(gref.Name);
					foreach(Pid pid in grp.Pids)
					{
						ListViewItem item = new ListViewItem(new string[] { pid.Category, pid.Name, string.Empty });
						item.Tag = new PidRef(pid);

						// These two combinations are left out of the list, as the inner comments
						// state.
						if (mod.Name == "MEFI5" && grp.Name == "CanisterPurge" && pid.Name == "CCPDutyCycle")
						{
							// CCPDutyCycle is present in the data, but it shouldn't be there for 'MEFI5'
						}
						else if (mod.Name == "MEFI6" && grp.Name == "CanisterPurge" && pid.Name == "FCVDutyCycle")
						{
							// FCVDutyCycle is present in the data, but it shouldn't be there for 'MEFI6'
						}
						else
						{
							pidView.Items.Add(item);
						}
					}
				}
			}

			pidView.EndUpdate();
		}

		/// <summary>
		/// Compares rows as text in one column. On a tie it moves to the next column: two rows with
		/// the same Category are ordered by Name, then by Value.
		/// </summary>
		private class ListViewItemComparer : System.Collections.IComparer, System.Collections.Generic.IComparer<ListViewItem>
		{
			public ListViewItemComparer()
			{
				col = 0;
				asc = true;
			}
			public ListViewItemComparer(int column, bool asc)
			{
				col = column;
				this.asc = asc;
			}


			public int Compare(ListViewItem x, ListViewItem y)
			{
				string xtext, ytext;

				if (col == 0)
				{
					// Rows here carry a PidRef Tag, not a string, so column 0 falls back to the
					// row's Text.
					if (x.Tag is string && y.Tag is string)
					{
						xtext = x.Tag.ToString();
						ytext = y.Tag.ToString();
					}
					else
					{
						xtext = x.Text;
						ytext = y.Text;
					}
				}
				else
				{
					xtext = x.SubItems[col].Text;
					ytext = y.SubItems[col].Text;
				}

				int cmp;
				if (asc)
					cmp = string.Compare(xtext, ytext);
				else
					cmp = string.Compare(ytext, xtext);

				if (cmp == 0)
				{
					if (col + 1 < x.SubItems.Count)
					{
						return new ListViewItemComparer(col + 1, asc).Compare(x, y);
					}
				}

				return cmp;
			}

			public int Compare(object x, object y)
			{
				return Compare((ListViewItem)x, (ListViewItem)y);
			}

			private int col;
			private bool asc;
		}

		private int dataSortCol = 0;
		private bool dataSortAsc = true;

		/// <summary>
		/// Clicking the current sort column flips the direction. A different column always starts
		/// ascending.
		/// </summary>
		private void OnColumnClick(object sender, ColumnClickEventArgs e)
		{
			if (e.Column == dataSortCol)
			{
				dataSortAsc = !dataSortAsc;
			}
			else
			{
				dataSortAsc = true;
			}

			pidView.ListViewItemSorter = new ListViewItemComparer(e.Column, dataSortAsc);
			pidView.Sort();

			dataSortCol = e.Column;
		}

		/// <summary>
		/// Stores a group's values only if the source passes the filter for the current global ECU
		/// type. With no ECU type set, it accepts sources other than S3000, MEFI and A36. A known
		/// type accepts only its own source, and only when that source is this control's module.
		/// Anything else is accepted unless the group is ECUID.
		/// </summary>
		private void OnReceivedGroupData(object src, ReceiveDataEventArgs e)
		{
            if (SelleZo.CAN.Global.ECUType == EcuTypeNone)
            {
                if (e.Source.Name != "S3000" && e.Source.Name != "MEFI" && e.Source.Name != "A36")
            values[e.Group.Name] = e.PidValues;
            

            }
            else if (SelleZo.CAN.Global.ECUType == EcuTypeS3000 && e.Source.Name == "S3000")
            {
                if (e.Source.Name == Module)
                {
                    values[e.Group.Name] = e.PidValues;
                }
            }
            else if (SelleZo.CAN.Global.ECUType == EcuTypeMefi5 && e.Source.Name == "MEFI5")
            {
                if (e.Source.Name == Module)
                {
                    values[e.Group.Name] = e.PidValues;
                }
            }
            else if (SelleZo.CAN.Global.ECUType == EcuTypeMefi6 && e.Source.Name == "MEFI6")
            {
                if (e.Source.Name == Module)
                {
                    values[e.Group.Name] = e.PidValues;
                }
            }
            else if (SelleZo.CAN.Global.ECUType == EcuTypeA36 && e.Source.Name == "A36")
            {
                if (e.Source.Name == Module)
                {
                    values[e.Group.Name] = e.PidValues;
                }
            }
            else
            {
                if (e.Group.Name != "ECUID")
                    values[e.Group.Name] = e.PidValues;

            }
			
			// Runs for every event, stored or not: it resets the watchdog counter and marks the
			// connection status as enabled.
			updateConnectionTimer.Tag = 0;
            SelleZo.CAN.Global.ConnStatus = ConnStatusEnabled; 
		}

        #region Winforms Designer Generated Code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.refreshTimer = new System.Windows.Forms.Timer(this.components);
			this.updateConnectionTimer = new System.Windows.Forms.Timer(this.components);
			this.pidView = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// refreshTimer
			// 
			this.refreshTimer.Interval = 250;
			this.refreshTimer.Tag = "0";
			this.refreshTimer.Tick += new System.EventHandler(this.OnRefreshTimerTick);
			// 
			// updateConnectionTimer
			// 
			this.updateConnectionTimer.Interval = 1000;
			this.updateConnectionTimer.Tag = -1;
			this.updateConnectionTimer.Tick += new System.EventHandler(this.OnUpdateConnectionTimerTick);
			// 
			// pidView
			// 
			this.pidView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pidView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
			this.pidView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pidView.FullRowSelect = true;
			this.pidView.GridLines = true;
			this.pidView.Location = new System.Drawing.Point(0, 0);
			this.pidView.Name = "pidView";
			this.pidView.Size = new System.Drawing.Size(600, 448);
			this.pidView.TabIndex = 0;
			this.pidView.UseCompatibleStateImageBehavior = false;
			this.pidView.View = System.Windows.Forms.View.Details;
			this.pidView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.OnColumnClick);
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Category";
			this.columnHeader1.Width = 139;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Name";
			this.columnHeader2.Width = 209;
			// 
			// columnHeader3
			// 
			this.columnHeader3.Text = "Value";
			this.columnHeader3.Width = 250;
			// 
			// ModulePIDListCtrl
			// 
			this.Controls.Add(this.pidView);
			this.Name = "ModulePIDListCtrl";
			this.Size = new System.Drawing.Size(600, 448);
			this.Load += new System.EventHandler(this.OnLoad);
			this.SizeChanged += new System.EventHandler(this.OnSizeChanged);
			this.ResumeLayout(false);

        }
       #endregion

       
		private void OnLoad(object sender, EventArgs e)
		{
			// Set item double-buffering
			const int LVM_FIRST = 0x1000;
			const int LVM_GETEXTENDEDLISTVIEWSTYLE = (LVM_FIRST + 55);
            const int LVS_EX_DOUBLEBUFFER = 0x00010000;
			const int LVM_SETEXTENDEDLISTVIEWSTYLE = (LVM_FIRST + 54);

			// Reads the current extended style and ORs in double buffering so the other style bits
			// are kept, which reduces flicker during the frequent refreshes.
			uint style = SendMessage(pidView.Handle, LVM_GETEXTENDEDLISTVIEWSTYLE, 0, 0);
			style |= LVS_EX_DOUBLEBUFFER; 
			SendMessage(pidView.Handle, LVM_SETEXTENDEDLISTVIEWSTYLE, 0, style);
		}

		[DllImport("User32.dll", CharSet=CharSet.Auto)] 
		static extern uint SendMessage(IntPtr hWnd, int Msg, uint wParam, uint lParam); 

		

		private DataConnection connection;
		private string module = string.Empty;

        /// <summary>
        /// Maps a group name to the latest PidValue array received for it. Each new event replaces
        /// the whole entry.
        /// </summary>
        private Dictionary<string, PidValue[]> values = new Dictionary<string, PidValue[]>();

        private Timer refreshTimer;
        private Timer updateConnectionTimer;
        private ListView pidView;
		private ColumnHeader columnHeader1;
		private ColumnHeader columnHeader2;
		private ColumnHeader columnHeader3;
        private IContainer components;
    }
}
