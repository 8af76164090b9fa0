namespace PIDMonitor.Extensibility
{
	/// <summary>
	/// This service allows other objects to manipulate the contents
	/// of the PIDMonitor main window/tab control.
	///
	/// This service is typically determined dynamically from an extender
	/// object like this:
	/// <code>
	/// ITabControlService pidMonitorTabService =
	/// null; pidMonitorTabService =
	/// GetService(typeof(ITabControlService)) as ITabControlService;
	///
	/// // Determine how many tabs currently exist.
	/// int tabCount = pidMonitorTabService.GetPageCount();
	/// </code>
	/// </summary>
	public interface ITabControlService
	{
        /// <summary>
        /// Gets the number of tabs currently defined by PIDMonitor and extenders.
        /// </summary>
        /// <returns>Returns the number of pages defined.</returns>
        int GetPageCount();

		/// <summary>
		/// Adds a new page with the given tab.
		/// </summary>
		/// <param name="requestedIndex">Requested page index in tab control.  -1 == append.</param>
		/// <param name="page">Page  the add.</param>
		void AddTab( int requestedIndex, TabPageInfo page );
	}
}
