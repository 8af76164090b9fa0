using System;

namespace SelleZo.Utils
{
	/// <summary> 
	/// Custom assembly attribute for adding extra version information. 
	/// </summary>
	/// 
	[AttributeUsage(AttributeTargets.Assembly,Inherited=false,AllowMultiple=true)]
	public sealed class AssemblyVersionExtraAttribute : Attribute
	{
		private readonly string versionExtra;

		/// <summary>
		/// AllowMultiple is true, so an assembly may carry several of these; AssemblyInfoUtil
		/// returns all of them.
		/// </summary>
		public AssemblyVersionExtraAttribute(string versionExtra)
		{
			this.versionExtra = versionExtra;
		}

		public string VersionExtra { get { return versionExtra; } }
	}
}
