using System;
using System.Data;
using System.Data.Common;
using System.Xml;
using IBM.Data.DB2;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.Provider.Common
{
	/// <summary>
	/// A named database connection of the provider. Its XML (GetXml) is one element:
	/// &lt;DATACONNECTION DBCONNNAME="name" PROVIDER="IBM.Data.DB2" CONNSTR="Database=..;Server=host:port;UID=.."
	/// DATABASE=".." SERVER="host:port" USERID=".." PLATFORM="DB2/LINUXX8664"&gt; with an optional
	/// &lt;FILTER SCHEMA="S1 S2"&gt;&lt;FOLDER NAME="XmlSchemas" VALUE="PO"/&gt;&lt;/FILTER&gt; inside.
	/// </summary>
	public class VSConnection
	{
		internal const string ConnectionElement = "DATACONNECTION";
		internal const string NameAttribute = "DBCONNNAME";
		internal const string ProviderAttribute = "PROVIDER";
		internal const string ConnStrAttribute = "CONNSTR";
		internal const string FilterElement = "FILTER";

		private readonly DB2Connection conn;
		private readonly DataConn dataConn;
		private TablesFolderProvider tablesFolderProvider;

		internal VSConnection(DbConnection conn, string connectionName)
		{
			this.conn = (DB2Connection)conn;
			dataConn = new DataConn(this, connectionName);
		}

		public DbConnection DbConnectionInst
		{
			get { return conn; }
		}

		public DataConn DataConn
		{
			get { return dataConn; }
		}

		public string DefaultUserID
		{
			get { return conn.UserID; }
		}

		public ConnFilterInfo ConnFilterInfo { get; internal set; }

		public TablesFolderProvider TablesFolderProvider
		{
			get
			{
				if (tablesFolderProvider == null)
					tablesFolderProvider = new TablesFolderProvider(this);
				return tablesFolderProvider;
			}
		}

		internal string ServerType
		{
			get
			{
				EnsureOpen(conn);
				return conn.ServerType;
			}
		}

		public FormatFlags GetFormatFlags()
		{
			return FormatFlags.None;
		}

		public VSCommand CreateCommand(string sql)
		{
			return CreateCommand(sql, CommandType.Text);
		}

		/// <summary>
		/// The connection is opened for the command, so that it can be prepared or run.
		/// </summary>
		public VSCommand CreateCommand(string sql, CommandType type)
		{
			try
			{
				EnsureOpen(conn);
			}
			catch (Exception e)
			{
				throw new VSCommandException(e.Message, e);
			}
			DbCommand cmd = conn.CreateCommand();
			cmd.CommandText = sql;
			cmd.CommandType = type;
			return new VSCommand(cmd);
		}

		/// <summary>
		/// The connection XML handed to designers; it names the connection but carries no password.
		/// </summary>
		public string GetXml()
		{
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			builder.ConnectionString = conn.ConnectionString;
			builder.Remove("PWD");
			builder.Remove("Password");
			XmlElement element = CreateXmlElement(dataConn.ConnectionName, DB2Factory.InvariantName, builder.ConnectionString);
			element.SetAttribute("DATABASE", conn.Database);
			element.SetAttribute("SERVER", conn.DataSource);
			element.SetAttribute("USERID", DefaultUserID);
			element.SetAttribute("PLATFORM", ServerType);
			if (ConnFilterInfo != null)
				element.AppendChild(element.OwnerDocument.ImportNode(ConnFilterInfo.ToXml(), true));
			return element.OuterXml;
		}

		internal static XmlElement CreateXmlElement(string connectionName, string invariantName, string connectionString)
		{
			XmlDocument doc = new XmlDocument();
			XmlElement element = doc.CreateElement(ConnectionElement);
			element.SetAttribute(NameAttribute, connectionName);
			element.SetAttribute(ProviderAttribute, invariantName);
			element.SetAttribute(ConnStrAttribute, connectionString);
			doc.AppendChild(element);
			return element;
		}

		// Opens the connection unless it is open, closing it first from a broken or busy state.
		internal static void EnsureOpen(DbConnection conn)
		{
			if (conn.State != ConnectionState.Open)
			{
				if (conn.State != ConnectionState.Closed)
					conn.Close();
				conn.Open();
			}
		}
	}
}
