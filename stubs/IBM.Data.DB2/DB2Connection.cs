// Stand-in for the database client's connection (IBM.Data.DB2): takes the client's connection strings
// (Database=;Server=host:port;UID=;PWD=) and hands on to an Npgsql connection to the PostgreSQL stand-in server.
using System;
using System.Data;
using System.Data.Common;
using Npgsql;

namespace IBM.Data.DB2
{
	/// <summary>
	/// All of this class's work goes through an Npgsql connection to a PostgreSQL server. The real
	/// client talks to a DB2 server, so the server's version, SQL dialect and errors are
	/// PostgreSQL's.
	/// </summary>
	public class DB2Connection : DbConnection
	{
		private readonly NpgsqlConnection inner = new NpgsqlConnection();
		private string connectionString = "";
		private string serverType;

		public DB2Connection()
		{
			inner.StateChange += delegate(object sender, StateChangeEventArgs e) { OnStateChange(e); };
		}

		public DB2Connection(string connectionString) : this()
		{
			ConnectionString = connectionString;
		}

		// The client's own settings: the server, user and password used when a connection string names none.
		public static string DefaultServer
		{
			// The default server, user, password and database come from PostgreSQL's environment
			// variables (PGHOST, PGPORT, PGUSER, PGPASSWORD, PGDATABASE), with fixed fallbacks;
			// the real client reads none of these.
			get { return Setting("PGHOST", "127.0.0.1") + ":" + Setting("PGPORT", "5432"); }
		}

		public static string DefaultUserID
		{
			get { return Setting("PGUSER", "db2inst1"); }
		}

		public static string DefaultPassword
		{
			get { return Setting("PGPASSWORD", "db2inst1"); }
		}

		public static string DefaultDatabase
		{
			get { return Setting("PGDATABASE", "sample"); }
		}

		private static string Setting(string name, string defaultValue)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? defaultValue : value;
		}

		public override string ConnectionString
		{
			get { return connectionString; }
			set
			{
				inner.ConnectionString = Translate(value);
				connectionString = value ?? "";
				serverType = null;
			}
		}

		// The client's keywords turned into Npgsql's. Without a database the connection attaches to the
		// server's maintenance database, as the client attaches to an instance.
		internal static string Translate(string db2ConnectionString)
		{
			DbConnectionStringBuilder db2 = new DbConnectionStringBuilder();
			db2.ConnectionString = db2ConnectionString ?? "";
			NpgsqlConnectionStringBuilder pg = new NpgsqlConnectionStringBuilder();
			string server = DefaultServer;
			pg.Username = DefaultUserID;
			pg.Password = DefaultPassword;
			pg.Database = "postgres";
			foreach (string key in db2.Keys)
			{
				string value = Convert.ToString(db2[key]);
				switch (key.ToUpperInvariant())
				{
					case "DATABASE":
						pg.Database = value;
						break;
					case "SERVER":
						server = value;
						break;
					case "UID":
					case "USER ID":
						pg.Username = value;
						break;
					case "PWD":
					case "PASSWORD":
						pg.Password = value;
						break;
					case "CONNECT TIMEOUT":
					case "CONNECTION TIMEOUT":
						pg.Timeout = int.Parse(value);
						break;
					case "POOLING":
						pg.Pooling = bool.Parse(value);
						break;
					case "CURRENTSCHEMA":
						pg.SearchPath = value;
						break;
					default:
						// Only the keywords above are taken, and any other keyword throws here,
						// where the real client accepts many more.
						throw new ArgumentException("Invalid connection string keyword: " + key);
				}
			}
			int colon = server.LastIndexOf(':');
			pg.Host = colon < 0 ? server : server.Substring(0, colon);
			pg.Port = colon < 0 ? int.Parse(Setting("PGPORT", "5432")) : int.Parse(server.Substring(colon + 1));
			return pg.ConnectionString;
		}

		public override string Database
		{
			get { return inner.Database; }
		}

		public override string DataSource
		{
			get { return inner.Host + ":" + inner.Port; }
		}

		public string UserID
		{
			get { return inner.UserName; }
		}

		public override string ServerVersion
		{
			get { return inner.ServerVersion; }
		}

		// The server's platform as the client names it, e.g. DB2/LINUXX8664 or DB2/NT64; the connection must be open.
		public string ServerType
		{
			get
			{
				if (serverType == null)
				{
					string version;
					// The platform name is guessed from the text of PostgreSQL's version() rather
					// than reported by a DB2 server. It is cached until the connection string is
					// set again.
					using (NpgsqlCommand cmd = new NpgsqlCommand("SELECT version()", inner))
						version = ((string)cmd.ExecuteScalar()).ToLowerInvariant();
					string os = version.Contains("linux") ? "LINUX" : version.Contains("w64") || version.Contains("windows") || version.Contains("visual c++") ? "NT" : version.Contains("darwin") ? "DARWIN" : "UNIX";
					bool x64 = version.Contains("x86_64") || version.Contains("64-bit");
					serverType = "DB2/" + os + (x64 ? (os == "LINUX" ? "X8664" : "64") : "");
				}
				return serverType;
			}
		}

		public override ConnectionState State
		{
			get { return inner.State; }
		}

		public override void Open()
		{
			inner.Open();
		}

		public override void Close()
		{
			inner.Close();
		}

		public override void ChangeDatabase(string databaseName)
		{
			inner.ChangeDatabase(databaseName);
		}

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			// The transaction handed back is an Npgsql one, not a DB2Transaction, so a cast to the
			// client's type fails.
			return inner.BeginTransaction(isolationLevel);
		}

		protected override DbCommand CreateDbCommand()
		{
			// The command is an NpgsqlCommand, not a DB2Command.
			return inner.CreateCommand();
		}

		protected override DbProviderFactory DbProviderFactory
		{
			get { return DB2Factory.Instance; }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				inner.Dispose();
			base.Dispose(disposing);
		}
	}
}
