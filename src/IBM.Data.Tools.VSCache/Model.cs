using IBM.Data.Tools.GUI.Designers;
using IBM.Data.Tools.Provider.Package.Common;
using IBM.Data.Tools.db2vcnui;
using Microsoft.VisualStudio.Data;

namespace IBM.Data.Tools.VSCache
{
	/// <summary>
	/// The package's view of the connections in the IDE's Server Explorer.
	/// </summary>
	public class Model
	{
		public static Model createMaster()
		{
			return new Model();
		}

		/// <summary>
		/// The connection XML of the Server Explorer connection with the name (see
		/// VSConnection.GetXml), to make a VSConnection from; null when there is no such connection.
		/// </summary>
		public string GetVSConnStrFromConnName(string connName)
		{
			DataExplorerConnectionManager cm = MireRio.Instance.GetService<DataExplorerConnectionManager>();
			DataConnectionFactory dcf = (DataConnectionFactory)VSServiceProvider.GetService(typeof(DataConnectionFactory).GUID);
			string connXml = null;
			MVSDataHelpers.GetConnectionXml(dcf, cm, connName, ref connXml);
			return connXml;
		}

		/// <summary>
		/// The name of the Server Explorer connection with the connection string, null when there is none.
		/// </summary>
		internal string GetConnNameFromConnStr(string connStr)
		{
			DataExplorerConnectionManager cm = MireRio.Instance.GetService<DataExplorerConnectionManager>();
			foreach (DataExplorerConnection conn in cm.Connections.Values)
			{
				if (string.Compare(conn.Connection.ConnectionSupport.ConnectionString, connStr, true) == 0)
					return conn.DisplayName;
			}
			return null;
		}
	}
}
