namespace PIDMonitor.Utils
{
	/// <summary>
	/// The program's settings, as PIDMonitorSettings reads them from PIDMonitor.exe.config and the
	/// user's user.config.
	/// </summary>
	public interface IPIDMonitorSettings
	{
		UserSettingsGroup UserSettings { get; }
	}
}
