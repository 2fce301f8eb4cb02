using System;
using System.Data.Common;

namespace IBM.Data.Tools.Provider.Common
{
	/// <summary>
	/// The provider of one database client: its connections, and creating and dropping databases on
	/// a server.
	/// </summary>
	public class VSProvider
	{
		private readonly string invariantName;
		private readonly DbProviderFactory factory;

		internal VSProvider(string invariantName, DbProviderFactory factory)
		{
			this.invariantName = invariantName;
			this.factory = factory;
		}

		/// <summary>
		/// Wraps a connection of this provider, named after the Server Explorer connection with the
		/// same connection string, else after its database.
		/// </summary>
		public VSConnection CreateConnection(DbConnection conn)
		{
			if (conn == null)
				return null;
			string name = IBM.Data.Tools.VSCache.Model.createMaster().GetConnNameFromConnStr(conn.ConnectionString);
			return new VSConnection(conn, name ?? conn.Database);
		}

		/// <summary>
		/// Creating and dropping databases needs a client that attaches to a server instance, as the
		/// DB2 client does.
		/// </summary>
		public bool DbCreateDropDbSupport()
		{
			return invariantName == IBM.Data.DB2.DB2Factory.InvariantName;
		}

		internal DbConnection CreateDbConnection()
		{
			return factory.CreateConnection();
		}

		internal void CreateDatabase(string name, string server, string user, string password)
		{
			RunOnServer("CREATE DATABASE " + QuoteIdentifier(name), server, user, password);
		}

		internal void DropDatabase(string name, string server, string user, string password)
		{
			RunOnServer("DROP DATABASE " + QuoteIdentifier(name), server, user, password);
		}

		// Runs a statement attached to the server instance (no database); an empty server, user or
		// password leaves the client's own setting in force.
		private void RunOnServer(string sql, string server, string user, string password)
		{
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
			if (!string.IsNullOrEmpty(server))
				builder["Server"] = server;
			if (!string.IsNullOrEmpty(user))
				builder["UID"] = user;
			if (!string.IsNullOrEmpty(password))
				builder["PWD"] = password;
			using (DbConnection conn = CreateDbConnection())
			{
				conn.ConnectionString = builder.ConnectionString;
				conn.Open();
				using (DbCommand cmd = conn.CreateCommand())
				{
					cmd.CommandText = sql;
					cmd.ExecuteNonQuery();
				}
			}
		}

		// A database name is an identifier, not a value: it is delimited, so it is taken as written.
		private static string QuoteIdentifier(string name)
		{
			return "\"" + name.Replace("\"", "\"\"") + "\"";
		}
	}
}
