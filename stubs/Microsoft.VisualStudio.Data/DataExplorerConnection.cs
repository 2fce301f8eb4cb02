// Stand-in for a Server Explorer connection (Microsoft.VisualStudio.Data): its name, provider and data connection.
using System;

namespace Microsoft.VisualStudio.Data
{
	public class DataExplorerConnection
	{
		internal DataExplorerConnection(string displayName, Guid provider, DataConnection connection)
		{
			DisplayName = displayName;
			Provider = provider;
			Connection = connection;
		}

		public string DisplayName { get; private set; }

		public Guid Provider { get; private set; }

		public DataConnection Connection { get; private set; }
	}
}
