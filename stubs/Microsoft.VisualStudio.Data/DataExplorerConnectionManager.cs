// Stand-in for the IDE's Server Explorer connection list (Microsoft.VisualStudio.Data): named connections, first the
// one from this machine's setting (env PGHOST/PGPORT/PGUSER/PGPASSWORD/PGDATABASE), then those added by the user
// (PromptAndAddConnection), the start or the tests (AddConnection).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using IBM.Data.DB2;

namespace Microsoft.VisualStudio.Data
{
	[Guid("ee307366-4db1-4d2e-a689-220c7f1d1ad0")]
	public class DataExplorerConnectionManager
	{
		private readonly Dictionary<string, DataExplorerConnection> connections = new Dictionary<string, DataExplorerConnection>();
		private readonly DataConnectionFactory factory = new DataConnectionFactory();
		private readonly DataProviderManager providers = new DataProviderManager();

		public DataExplorerConnectionManager()
		{
			AddConnection(DB2Connection.DefaultDatabase, providers.GetProviderGuid(DB2Factory.InvariantName),
				"Database=" + DB2Connection.DefaultDatabase + ";Server=" + DB2Connection.DefaultServer + ";UID=" + DB2Connection.DefaultUserID + ";PWD=" + DB2Connection.DefaultPassword, false);
		}

		public IDictionary<string, DataExplorerConnection> Connections
		{
			get { return connections; }
		}

		// A connection of the same name is replaced.
		public DataExplorerConnection AddConnection(string name, Guid provider, string connectionString, bool encrypt)
		{
			DataExplorerConnection connection = new DataExplorerConnection(name, provider, factory.CreateConnection(provider, connectionString, encrypt));
			connections[name] = connection;
			return connection;
		}

		public DataExplorerConnection FindConnection(string name)
		{
			DataExplorerConnection connection;
			return name != null && connections.TryGetValue(name, out connection) ? connection : null;
		}

		// The IDE's Add Connection dialog; null when the user cancels.
		public DataExplorerConnection PromptAndAddConnection()
		{
			using (AddConnectionDialog dialog = new AddConnectionDialog())
			{
				if (dialog.ShowDialog() != DialogResult.OK || dialog.ConnectionName.Length == 0)
					return null;
				return AddConnection(dialog.ConnectionName, providers.GetProviderGuid(DB2Factory.InvariantName), dialog.ConnectionString, false);
			}
		}
	}
}
