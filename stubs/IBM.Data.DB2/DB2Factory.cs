// Stand-in for the database client's provider factory (IBM.Data.DB2), invariant name "IBM.Data.DB2": connections on PostgreSQL through Npgsql.
using System.Data.Common;
using Npgsql;

namespace IBM.Data.DB2
{
	public sealed class DB2Factory : DbProviderFactory
	{
		public const string InvariantName = "IBM.Data.DB2";
		public static readonly DB2Factory Instance = new DB2Factory();

		private DB2Factory()
		{
		}

		public override DbConnection CreateConnection()
		{
			return new DB2Connection();
		}

		public override DbCommand CreateCommand()
		{
			return new NpgsqlCommand();
		}

		public override DbParameter CreateParameter()
		{
			return new NpgsqlParameter();
		}
	}
}
