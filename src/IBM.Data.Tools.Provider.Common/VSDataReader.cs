using System.Data.Common;

namespace IBM.Data.Tools.Provider.Common
{
	/// <summary>
	/// The rows of a VSCommand.
	/// </summary>
	public class VSDataReader
	{
		private readonly DbDataReader reader;

		internal VSDataReader(DbDataReader reader)
		{
			this.reader = reader;
		}

		public DbDataReader DbDataReaderInst
		{
			get { return reader; }
		}
	}
}
