using Microsoft.VisualStudio.Data;

namespace IBM.Data.Tools.Provider.Package.Common
{
	/// <summary>
	/// The connection support that the DB2 data provider registers with the IDE's Server Explorer.
	/// </summary>
	public class VSConnectionSupport : DataConnectionSupport
	{
		public string InvariantName
		{
			get { return IBM.Data.DB2.DB2Factory.InvariantName; }
		}
	}
}
