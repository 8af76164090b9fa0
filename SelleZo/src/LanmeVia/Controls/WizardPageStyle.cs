namespace LanmeVia.Controls
{
	/// <summary>
	/// Specifies the style of a wizard page.
	/// </summary>
	internal enum WizardPageStyle
	{
		/// <summary>
		/// Standard page with a header.
		/// </summary>
		Standard,

		/// <summary>
		/// Welcome page.
		/// </summary>
		Welcome,

		/// <summary>
		/// Finish page.
		/// </summary>
		Finish,

		/// <summary>
		/// Custom page.
		/// </summary>
		Custom
	}
}
