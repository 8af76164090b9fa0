/*
 * Adds a "Plot" tab and a "Configure Plot..." tool command to the host, then samples engine values
 * into plot traces every 100 ms while the connection is up. Three dictionaries hold the shared
 * configuration: which channels are selected, which axis name each channel uses, and the axis
 * definitions by name. ConfigurePlot rebuilds every view, axis and trace from those maps, so
 * InitializeChannelMap must fill them before the first CreatePlot. Each connect, and each accepted
 * configuration change, clears the data and resets the time origin, so X values are seconds since
 * that moment.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using Iocomp.Classes;
using Iocomp.Instrumentation.Plotting;
using Iocomp.Types;

using PIDMonitor.Extensibility;

using SelleZo.J1939;

namespace PIDMonitor.PlotTab
{
	[PIDMonitorExtender( "Data Plot Tab", WarnOnRemove = true )]
	[ToolboxBitmap( typeof( PlotTabExtender ) )]
	public class PlotTabExtender : Component
	{

		#region Public Interface

		/// <summary>
		/// Internal accessors over the three configuration maps that ConfigurePlot reads; a change
		/// to them is seen only when the plot is next rebuilt.
		/// </summary>
		internal System.Collections.Generic.Dictionary<string, AxisDef> Axes { get { return axes; } }
		internal System.Collections.Generic.Dictionary<string, string> ChannelAxisMap { get { return channelAxisMap; } }
		internal System.Collections.Generic.Dictionary<string, bool> ChannelSelectMap { get { return channelSelectMap; } }

		/// <summary>
		/// Width of the time axis in seconds; it becomes the X axis Span only when ConfigurePlot
		/// next runs.
		/// </summary>
		internal double PlotTimeExtent { get { return plotTimeExtent; } set { plotTimeExtent = value; } }
		private double plotTimeExtent = 10;

		#endregion

		public PlotTabExtender( IContainer container )
		{
			// Adding to the container sites the component, and Component.GetService resolves
			// services through that site; without this call every lookup below returns null and
			// the constructor throws.
			container.Add( this );

			ui = GetService( typeof( IUserInterfaceService ) ) as IUserInterfaceService;
			tabCtrl = GetService( typeof( ITabControlService ) ) as ITabControlService;
			engineData = GetService( typeof( IDataService ) ) as IDataService;
			plotInfo = GetService( typeof( IPlotInfoService ) ) as IPlotInfoService;
			connection = GetService( typeof( IConnection ) ) as IConnection;
			menuCommandSvc = GetService( typeof( IMenuCommandService ) ) as IMenuCommandService;

			if( ui == null ) { throw new NullReferenceException( "Failed to acquire the IUserInterface service" ); }
			if( tabCtrl == null ) { throw new NullReferenceException( "Failed to acquire the ITabControlService service" ); }
			if( engineData == null ) { throw new NullReferenceException( "Failed to acquire the IDataService service" ); }
			if( plotInfo == null ) { throw new NullReferenceException( "Failed to acquire the ICanTellYouHowToPlot service" ); }
			if( connection == null ) { throw new NullReferenceException( "Failed to acquire the IConnection service" ); }
			if( menuCommandSvc == null ) { throw new NullReferenceException( "Failed to acquire the IMenuCommandService service" ); }

			//	First, setup our menu command
			Guid menuGuid = new Guid( "900e1843-0979-4a3a-aed3-6d1754ac1fb1" );
			// The command is identified by this fixed Guid together with id 1.
			CommandID menuCmdId = new CommandID( menuGuid, 1 );
			Bitmap bm = new Bitmap( GetType(), "PlotTabExtender.bmp" );
			menuCommand = new PIDMonitorMenuCommand(
				new EventHandler( OnConfigurePlot ), menuCmdId,
				PIDMonitorMenu.Tools, "Configure Plot...", bm, bm.GetPixel( 0, 0 ), Keys.None );
			menuCommand.AddToToolbar = true;
			menuCommand.ToolbarPriority = 500;
			menuCommandSvc.AddCommand( menuCommand );

			// Must run before CreatePlot, since ConfigurePlot builds traces and Y axes only from
			// these maps.
			InitializeChannelMap();

			//	Create the plot component and add it to a tab
			CreatePlot();
			tabCtrl.AddTab( tabCtrl.GetPageCount() - 1, new TabPageInfo( "Plot", bm, plot ) );

			//	Setup our update timer
			timer = new Timer();
			timer.Tick += OnTimerTick;
			timer.Interval = 100;
			timer.Enabled = false;

			connection.Connected += OnConnectChange;
			connection.Disconnected += OnConnectChange;

			// When already connected, one sample is taken at once and the timer started; plotStart
			// then still holds the time the field was initialized.
			if( connection.IsConnected )
			{
				OnTimerTick( this, EventArgs.Empty );
				timer.Enabled = true;
			}
		}

		/// <summary>
		/// X is the seconds elapsed since plotStart, so a tick 2.5 s after a restart adds points at
		/// X = 2.5; each trace's Name is the value name used to look up its current value.
		/// </summary>
		private void OnTimerTick( object sender, EventArgs e )
		{
			TimeSpan ts = DateTime.Now - plotStart;
			foreach( PlotChannelBase c in plot.Channels )
			{
				PlotChannelTrace trace = c as PlotChannelTrace;
				Debug.Assert( trace != null );
				object val = engineData.GetValue( trace.Name );
				// Values of any other type, such as int or string, leave no point for that tick.
				if( val.GetType() != typeof( double ) )
				{
					//	We can only plot doubles
					continue;
				}
				// A point is added only when the trace's ValidNextX accepts the elapsed time.
				if( trace.ValidNextX( ts.TotalSeconds ) )
					//	We don't use AddXYNow() as it appies the time shift
					//	to the time, and we don't want that to happen
					trace.AddXY( ts.TotalSeconds, (double)val );
			}
		}

		/// <summary>
		/// Serves both Connected and Disconnected and checks IsConnected instead of which event
		/// fired; a reconnect clears old data before sampling restarts.
		/// </summary>
		private void OnConnectChange( object sender, EventArgs e )
		{
			if( connection.IsConnected )
			{
				RestartPlot();
				timer.Enabled = true;
			}
			else
			{
				timer.Enabled = false;
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				timer.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Private

		/// <summary>
		/// Only channels for which ShouldPlot returns true enter either map, and each starts
		/// unselected.
		/// </summary>
		private void InitializeChannelMap()
		{
			//	Start by initializing all the channels as unselected, ensuring
			//	that they can be plotted (ie. that they have min/max values)
			foreach( string ch in engineData.GetValueNames() )
			{
				if( plotInfo.ShouldPlot( ch ) )
				{
					channelAxisMap.Add( ch, plotInfo.GetParametereAxis( ch ) );
					channelSelectMap.Add( ch, false );
				}
			}

			//	Now the some defaults for the plot
			if( channelSelectMap.ContainsKey( "EngineSpeed" ) )
			{
				// EngineSpeed and PedalPosition, when present, are selected by default.
				channelSelectMap[ "EngineSpeed" ] = true;
			}

			if( channelSelectMap.ContainsKey( "PedalPosition" ) )
			{
				channelSelectMap[ "PedalPosition" ] = true;
			}

			//	Now the axes
			foreach( AxisDef a in plotInfo.GetAxes() )
			{
				// Each axis is stored under its AxisName as a Clone, so the entries here are
				// separate objects from those returned by GetAxes; a repeated AxisName would make
				// Add throw.
				axes.Add( a.AxisName, (AxisDef)a.Clone() );
			}
		}

		/// <summary>
		/// Resets the time origin, drops all points and puts the X axis back to start at 0, so the
		/// next sample is near X = 0.
		/// </summary>
		private void RestartPlot()
		{
			plotStart = DateTime.Now;
			plot.ClearAllData();
			( (PlotAxis)plot.XAxes[ 0 ] ).ScaleRange.Min = 0;
		}

		/// <summary>
		/// While connected, any answer but Yes aborts without opening the dialog; after OK the plot
		/// is rebuilt and then restarted, so existing data is lost either way.
		/// </summary>
		private void OnConfigurePlot( object src, EventArgs e )
		{
			if( connection.IsConnected )
			{
				if( DialogResult.Yes != ui.ShowMessage( "Changing the plot configuration will result in the plot data being " +
					"released. Are you sure you want to do that?", "Plot Data Will Be Lost", MessageBoxButtons.YesNo ) )
					//	We're doing nothing
					return;
			}

			if( ui.ShowDialog( new PlotConfigForm( this ) ) == DialogResult.OK )
			{
				ConfigurePlot();
				RestartPlot();
			}
		}

		#region Plot Operations

		/// <summary>
		/// ConfigurePlot runs inside LoadingBegin/LoadingEnd for the first build only; later
		/// rebuilds from OnConfigurePlot are not bracketed.
		/// </summary>
		private void CreatePlot()
		{
			plot = new Plot();
			plot.LoadingBegin();

			ConfigurePlot();

			plot.LoadingEnd();
		}

		/// <summary>
		/// Empties every plot collection and rebuilds from the maps; traces refer to the X axis by
		/// the name "Time", to Y axes by AxisName and to the legend by "Legend", so those names
		/// must match.
		/// </summary>
		private void ConfigurePlot()
		{
			plot.DataViews.Clear();
			plot.Legends.Clear();
			plot.XAxes.Clear();
			plot.YAxes.Clear();
			plot.Channels.Clear();

			PlotDataView view = new PlotDataView();
			PlotLabelBasic dataLabel = new PlotLabelBasic();
			PlotLegendBasic dataLegend = new PlotLegendBasic();

			///	Create our plot data view
			view.DockOrder = 0;
			view.Name = "Data-View 1";
			view.TitleText = "Data-View 1";
			view.UserCanEdit = false;
			plot.DataViews.Add( view );

			//	create our legend
			dataLegend.DockDataViewName = "";
			dataLegend.DockOrder = 1;
			dataLegend.DockSide = AlignmentQuadSide.Bottom;
			dataLegend.Name = "Legend";
			dataLegend.TitleText = "Legend";
			dataLegend.UserCanEdit = false;
			plot.Legends.Add( dataLegend );

			//	Create our X axis (time)
			PlotXAxis axisX = new PlotXAxis();
			axisX.Color = Color.White;
			axisX.DockOrder = 0;
			axisX.Name = "Time";
			axisX.Title.Text = "Time";
			axisX.UserCanEdit = false;
			axisX.Min = 0;
			axisX.Span = plotTimeExtent;
			axisX.ScaleDisplay.GeneratorFixed.MajorCount = 6;
			axisX.ScaleDisplay.GeneratorStyle = ScaleGeneratorStyle.Fixed;
			axisX.UserCanEdit = false;
			plot.XAxes.Add( axisX );

			var channelNames = new System.Collections.Generic.List<string>();
			var axisIndices = new System.Collections.Generic.List<int>();
			var axesList = new System.Collections.Generic.List<AxisDef>();
			// Builds parallel lists where channelNames[i] plots on axesList[axisIndices[i]]; for
			// example, with two selected channels on axis A and one on axis B, in that order,
			// axesList is [A, B] and axisIndices is [0, 0, 1], so shared axes appear once.
			foreach( string s in channelSelectMap.Keys )
			{
				if( channelSelectMap[ s ] )
				{
					AxisDef axis;
					if( !axes.TryGetValue( channelAxisMap[ s ], out axis ) )
						//	This will happen in the channel doesn't have a
						//	min/max, so it wasn't added to the axis map
						continue;
					//	Add it to the channel name list
					channelNames.Add( s );
					//	If it needs a new YAxis, make that
					if( !axesList.Contains( axis ) )
						axesList.Add( axis );
					//	Always add to the axis lookup list
					axisIndices.Add( axesList.IndexOf( axis ) );
				}
			}

			//	Now create all the Y axes
			var plotAxes = new System.Collections.Generic.List<PlotYAxis>();
			// One Y axis per distinct axis definition, in first-use order; Span is Max minus Min,
			// so Min 0 and Max 3000 give a Span of 3000.
			for( int i = 0; i < axesList.Count; ++i )
			{
				PlotYAxis axisY = new PlotYAxis();
				axisY.DockOrder = i;	//	overcome bug with IOComp - Bug 116731
				axisY.Color = Color.White;	//	Ignored for all but first

				axisY.Name = axesList[ i ].AxisName;
				axisY.Min = axesList[ i ].Min;
				axisY.Span = axesList[ i ].Max - axesList[ i ].Min;
				axisY.UserCanEdit = false;
				axisY.TitleText = axesList[ i ].AxisName;
				axisY.TextFormatting.UnitsText = " " + axesList[ i ].Units;
				axisY.ScaleDisplay.GeneratorFixed.MajorCount = 6;
				axisY.ScaleDisplay.GeneratorStyle = ScaleGeneratorStyle.Fixed;
				axisY.UserCanEdit = false;
				plotAxes.Add( axisY );
			}
			foreach( PlotYAxis a in plotAxes )
				plot.YAxes.Add( a );


			//	Now lines
			for( int i = 0; i < channelNames.Count; ++i )
			{
				// Each selected channel becomes one trace on its axis from the lookup built above.
				string channel = channelNames[ i ];
				AxisDef axis = axesList[ axisIndices[ i ] ];
				PlotChannelTrace line = new PlotChannelTrace();
				line.Name = channel;		//	so that we can plot the data with value name we give to it
				line.TitleText = channel;
				line.XAxisName = "Time";
				line.YAxisName = axis.AxisName;
				line.LegendName = "Legend";
				line.UserCanEdit = false;
				plot.Channels.Add( line );
			}
		}

		#endregion

		private Plot plot;
		private Timer timer;
		private IUserInterfaceService ui;
		private ITabControlService tabCtrl;
		private IDataService engineData;
		private IPlotInfoService plotInfo;
		private IMenuCommandService menuCommandSvc;
		private PIDMonitorMenuCommand menuCommand;
		private IConnection connection;
		/// <summary>
		/// Also serves as the time origin when the constructor starts sampling on an existing
		/// connection.
		/// </summary>
		private DateTime plotStart = DateTime.Now;
		private System.Collections.Generic.Dictionary<string, AxisDef> axes =
			new System.Collections.Generic.Dictionary<string, AxisDef>();
		private System.Collections.Generic.Dictionary<string, string> channelAxisMap =
			new System.Collections.Generic.Dictionary<string, string>();
		private System.Collections.Generic.Dictionary<string, bool> channelSelectMap =
			new System.Collections.Generic.Dictionary<string, bool>();

		#endregion

	}
}
