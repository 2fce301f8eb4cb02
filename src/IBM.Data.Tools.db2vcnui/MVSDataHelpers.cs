using System;
using System.Collections.Generic;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.Package.Common;
using Microsoft.VisualStudio.Data;

namespace IBM.Data.Tools.db2vcnui
{
	/// <summary>
	/// The connections of the IDE's Server Explorer: their names by provider, their nodes and their
	/// connection XML.
	/// </summary>
	public static class MVSDataHelpers
	{
		public static bool GetViewHierarchyAccessor(DataExplorerConnection conn, out DataViewHierarchyAccessor accessor)
		{
			accessor = null;
			if (conn == null)
				return false;
			accessor = new DataViewHierarchyAccessor(conn);
			return accessor.Connection != null;
		}

		/// <summary>
		/// The names, in order, of the connections whose provider has one of the invariant names.
		/// </summary>
		public static bool GetAllConnectionNames(DataExplorerConnectionManager cm, DataProviderManager dm, string[] invariantNames, out List<string> names)
		{
			names = new List<string>();
			if (cm == null || dm == null)
				return false;
			foreach (DataExplorerConnection conn in cm.Connections.Values)
			{
				if (Array.IndexOf(invariantNames, dm.GetInvariantName(conn.Provider)) >= 0)
					names.Add(conn.DisplayName);
			}
			names.Sort(StringComparer.CurrentCultureIgnoreCase);
			return true;
		}

		public static bool GetAllConnectionNames(DataExplorerConnectionManager cm, DataProviderManager dm, string invariantName, out List<string> names)
		{
			return GetAllConnectionNames(cm, dm, new string[] { invariantName }, out names);
		}

		/// <summary>
		/// The XML of the named connection: its name, its provider's invariant name and its connection
		/// string (VSConnection.GetXml describes the element). False when there is no such connection
		/// or it is not of a provider of this package.
		/// </summary>
		public static bool GetConnectionXml(DataConnectionFactory dcf, DataExplorerConnectionManager cm, string connectionName, ref string connXml)
		{
			DataExplorerConnection explorerConn = cm.FindConnection(connectionName);
			if (explorerConn == null)
				return false;
			DataConnection conn = dcf.CreateConnection(explorerConn.Provider, explorerConn.Connection.ConnectionSupport.ConnectionString, false);
			VSConnectionSupport support = conn.ConnectionSupport as VSConnectionSupport;
			if (support == null)
				return false;
			connXml = VSConnection.CreateXmlElement(connectionName, support.InvariantName, support.ConnectionString).OuterXml;
			return true;
		}
	}
}
