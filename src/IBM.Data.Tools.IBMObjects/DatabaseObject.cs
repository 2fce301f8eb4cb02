using System;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.IBMObjects
{
	/// <summary>
	/// A named object in a schema of the database its parent connection points to. The designers
	/// create it (a(sql)) or alter it (a(obj, sql)) by running their generated script.
	/// </summary>
	public class DatabaseObject : Core
	{
		private static readonly Regex ScriptOption = new Regex("^--\\s*<ScriptOptions\\s+(\\w+)=\"([^\"]*)\"\\s*/>");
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
		/// Creates the object by running the script on the parent connection; returns the number of
		/// statements run, so 0 means nothing was done. A failing statement throws, unless the
		/// script turned errors off around it.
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

		/// <summary>
		/// Splits the script at the statement separator (";" unless a
		/// -- &lt;ScriptOptions statementSeparator="x"/&gt; line sets it) and runs each statement;
		/// a statement begun under -- &lt;ScriptOptions errors="off"/&gt; may fail.
		/// </summary>
		private static int RunScript(DataConn conn, string script)
		{
			if (conn == null || conn.VsConnInst == null || script == null)
				return 0;
			string separator = ";";
			bool errorsOff = false, statementErrorsOff = false;
			StringBuilder statement = new StringBuilder();
			int count = 0;
			foreach (string rawLine in script.Split('\n'))
			{
				string line = rawLine.Trim();
				Match option = ScriptOption.Match(line);
				if (option.Success)
				{
					if (option.Groups[1].Value == "statementSeparator")
						separator = option.Groups[2].Value;
					else if (option.Groups[1].Value == "errors")
						errorsOff = option.Groups[2].Value == "off";
					continue;
				}
				if (line.StartsWith("--") || (line.Length == 0 && statement.Length == 0))
					continue;
				bool ends = line.EndsWith(separator);
				if (ends)
					line = line.Substring(0, line.Length - separator.Length).TrimEnd();
				if (statement.Length == 0)
					statementErrorsOff = errorsOff;
				statement.Append(line).Append('\n');
				if (ends)
				{
					count += Execute(conn.VsConnInst, statement.ToString(), statementErrorsOff);
					statement.Length = 0;
				}
			}
			return count + Execute(conn.VsConnInst, statement.ToString(), statementErrorsOff);
		}

		private static int Execute(VSConnection conn, string statement, bool ignoreErrors)
		{
			if (statement.Trim().Length == 0)
				return 0;
			try
			{
				VSCommand command = conn.CreateCommand(statement.Trim());
				if (command.DbCommandInst.Connection.State != ConnectionState.Open)
					command.DbCommandInst.Connection.Open();
				command.DbCommandInst.ExecuteNonQuery();
				return 1;
			}
			catch (Exception)
			{
				if (ignoreErrors)
					return 0;
				throw;
			}
		}
	}
}
