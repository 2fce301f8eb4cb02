using System;
using System.Data.Common;
using System.Xml;

namespace IBM.Data.Tools.Provider.Common
{
	/// <summary>
	/// Makes providers by invariant name, and connections from the connection XML of a Server
	/// Explorer connection (see VSConnection.GetXml).
	/// </summary>
	public class VSProviderFactory
	{
		public VSProvider CreateProvider(string invariantName)
		{
			return ProviderManager.GetManager().GetProvider(invariantName);
		}

		/// <summary>
		/// The connection is not opened here. Null when there is no connection XML.
		/// </summary>
		public VSConnection CreateConnectionFromConnStr(string connStr, string invariantName)
		{
			if (connStr == null || connStr.Trim().Length == 0)
				return null;
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.LoadXml(connStr);
			XmlElement conn = doc.DocumentElement;
			DbConnection dbConn = CreateProvider(invariantName).CreateDbConnection();
			dbConn.ConnectionString = conn.GetAttribute(VSConnection.ConnStrAttribute);
			VSConnection vsConn = new VSConnection(dbConn, conn.GetAttribute(VSConnection.NameAttribute));
			XmlElement filter = conn.SelectSingleNode(VSConnection.FilterElement) as XmlElement;
			if (filter != null)
				vsConn.ConnFilterInfo = new ConnFilterInfo(vsConn.DataConn.ConnectionName, filter);
			return vsConn;
		}
	}
}
