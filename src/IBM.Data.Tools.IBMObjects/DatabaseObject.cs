using System;
using IBM.Data.Tools.db2vtask;

namespace IBM.Data.Tools.IBMObjects
{
	/// <summary>
	/// A named object in a schema of the database its parent connection points to. The designers
	/// create it (a(sql)) or alter it (a(obj, sql)) by running their generated script.
	/// </summary>
	public class DatabaseObject : Core
	{
		private string schema;

		public DatabaseObject()
		{
		}

		public DatabaseObject(string schema, string name)
		{
			this.schema = schema;
			this.Name = name;
		}

		public string GetSchema()
		{
			return schema;
		}

		/// <summary>
		/// The schema that qualifies the name, null when there is none.
		/// </summary>
		public string af()
		{
			if (schema == null || schema.Trim().Length == 0)
				return null;
			return schema;
		}

		/// <summary>
		/// Creates the object by running the script on the parent connection, in one transaction;
		/// returns 1 when it ran. A failing statement throws and nothing of the script stays done,
		/// unless the script turned errors off around it.
		/// </summary>
		public int a(string sql)
		{
			return RunScript(this.Parent as DataConn, sql);
		}

		/// <summary>
		/// Alters the given object by running the script on that object's connection.
		/// </summary>
		public int a(DatabaseObject obj, string sql)
		{
			return RunScript(obj.Parent as DataConn, sql);
		}

		private static int RunScript(DataConn conn, string script)
		{
			if (conn == null)
				return 0;
			string error;
			ScriptExecutor.a(conn).a(script, null, null, out error);
			if (error != null)
				throw new Exception(error);
			return 1;
		}
	}
}
