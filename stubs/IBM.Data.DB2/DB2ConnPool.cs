// Stand-in for the database client's connection pool (IBM.Data.DB2): the client version and the licence file check.
using System;
using Npgsql;

namespace IBM.Data.DB2
{
	public class DB2ConnPool
	{
		public DB2ConnPool()
		{
		}

		// The client's version: the version of the library that the stand-in hands its connections on to.
		public static string InternalOperation7()
		{
			return typeof(NpgsqlConnection).Assembly.GetName().Version.ToString();
		}

		// The licence file check. No licence is installed with this client, so it never passes.
		public bool InternalOperation23(string licenseFile)
		{
			return false;
		}
	}
}
