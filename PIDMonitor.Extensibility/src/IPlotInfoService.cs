/*
 * Answers, per named value, whether to plot it and which axis it uses, and lists the AxisDef axes.
 */
namespace PIDMonitor.Extensibility
{
	/// <summary>
	/// PlotInfoService interface.
	/// </summary>
	public interface IPlotInfoService
	{
        bool ShouldPlot( string valueName );

		AxisDef[] GetAxes();

		string GetParametereAxis( string valueName );
    }
}
