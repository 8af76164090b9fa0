namespace PIDMonitor.Extensibility
{
	/// <summary>
	/// This service deals with sets of named parameter values.
	///
	/// This service is typically determined dynamically using code like this:
	/// <code>
	/// IDataService dataService = null;
	/// dataService = GetService(typeof(IDataService)) as IDataService;
	/// </code>
	/// </summary>
	public interface IDataService
	{
		/// <summary>
		/// A name from this list is the key to pass to GetValue; values come back untyped, so
		/// callers must cast.
		/// </summary>
		string[] GetValueNames();

		object GetValue( string name );
	}
}
