using System.Data;

namespace db2utillex91.Profiler
{
	/// <summary>
	/// The connections of a capture configuration, one row per connection.
	/// </summary>
	public class capturefrmConnection
	{
		private DataTable connections = new DataTable();

		public DataTable Connections
		{
			get { return connections; }
			set { connections = value; }
		}
	}
}
