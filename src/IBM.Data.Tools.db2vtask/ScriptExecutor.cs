using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Text.RegularExpressions;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Provider.Package.Common;
using IBM.Data.Tools.GUI.Designers;

namespace IBM.Data.Tools.db2vtask
{
	/// <summary>
	/// Runs a designer script on a connection, in one transaction: the statements are split at the
	/// separator that the script's "-- &lt;ScriptOptions statementSeparator=.../&gt;" line names
	/// (a script without it runs as one command), and statements inside
	/// "-- &lt;ScriptOptions errors="off"/&gt;" ... errors="on" may fail without ending the run.
	/// The first other failure rolls everything back and is returned as the error; the statement
	/// and the server's message go to the output pane.
	/// </summary>
	public class ScriptExecutor
	{
		private static readonly Regex scriptOption = new Regex("^\\s*--\\s*<ScriptOptions\\s+(\\w+)\\s*=\\s*\"([^\"]*)\"\\s*/>\\s*$");
		private object connection;

		private ScriptExecutor(object connection)
		{
			this.connection = connection;
		}

		/// <summary>
		/// An executor for the given connection (a DataConn, VSConnection or DbConnection); with null
		/// it runs on the connection of the active designer.
		/// </summary>
		public static ScriptExecutor a(object arg)
		{
			return new ScriptExecutor(arg);
		}

		/// <summary>
		/// Executes the script; arg, when not null, is the connection to use instead of the
		/// executor's. configXml holds the OS/390 build options (CONFIG/OS390OPTIONS), which apply to
		/// z/OS servers only. errorString is null on success.
		/// </summary>
		public void a(string script, string configXml, object arg, out string errorString)
		{
			errorString = null;
			if (script == null || script.Trim().Length == 0)
				return;
			DbConnection conn = GetConnection(arg != null ? arg : connection);
			if (conn == null)
			{
				errorString = "No database connection to run the script on.";
				return;
			}
			if (conn.State != ConnectionState.Open)
				conn.Open();

			bool errorsOff = false;
			string running = null;
			DbTransaction transaction = conn.BeginTransaction();
			try
			{
				foreach (string chunk in Split(script))
				{
					StringBuilder statement = new StringBuilder();
					ArrayList optionsAfter = new ArrayList();
					foreach (string line in chunk.Split('\n'))
					{
						Match option = scriptOption.Match(line.TrimEnd('\r'));
						if (!option.Success)
						{
							if (line.Trim().Length > 0)
								statement.Append(line.TrimEnd('\r')).Append('\n');
							continue;
						}
						// Options before the statement take effect for it, those after it for the
						// statements that follow.
						if (statement.Length == 0)
							errorsOff = IsErrorsOff(option, errorsOff);
						else
							optionsAfter.Add(option);
					}
					running = statement.ToString();
					if (running.Trim().Length > 0)
						Execute(conn, transaction, running, errorsOff);
					foreach (Match option in optionsAfter)
						errorsOff = IsErrorsOff(option, errorsOff);
				}
				transaction.Commit();
			}
			catch (DbException ex)
			{
				transaction.Rollback();
				errorString = ex.Message;
				VSServiceProvider.OutputManagerInst.AddMessage(running + errorString);
			}
		}

		private static bool IsErrorsOff(Match option, bool errorsOff)
		{
			if (option.Groups[1].Value != "errors")
				return errorsOff;
			return string.Compare(option.Groups[2].Value, "off", true) == 0;
		}

		private static void Execute(DbConnection conn, DbTransaction transaction, string sql, bool errorsOff)
		{
			if (!errorsOff)
			{
				Run(conn, transaction, sql);
				return;
			}
			// A failing statement must not spoil the transaction, so it runs inside a savepoint.
			Run(conn, transaction, "SAVEPOINT SCRIPT_STATEMENT");
			try
			{
				Run(conn, transaction, sql);
			}
			catch (DbException)
			{
				Run(conn, transaction, "ROLLBACK TO SAVEPOINT SCRIPT_STATEMENT");
			}
			Run(conn, transaction, "RELEASE SAVEPOINT SCRIPT_STATEMENT");
		}

		private static void Run(DbConnection conn, DbTransaction transaction, string sql)
		{
			using (DbCommand command = conn.CreateCommand())
			{
				command.Transaction = transaction;
				command.CommandText = sql;
				command.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Splits the script at the separator where it stands outside of string literals, delimited
		/// identifiers and comments.
		/// </summary>
		private static ArrayList Split(string script)
		{
			ArrayList chunks = new ArrayList();
			Match first = scriptOption.Match(script.Split('\n')[0].TrimEnd('\r'));
			string separator = null;
			if (first.Success && first.Groups[1].Value == "statementSeparator")
				separator = first.Groups[2].Value;
			if (separator == null || separator.Length == 0)
			{
				chunks.Add(script);
				return chunks;
			}
			int start = 0;
			int i = 0;
			while (i < script.Length)
			{
				char c = script[i];
				if (c == '\'' || c == '"')
				{
					int end = script.IndexOf(c, i + 1);
					i = end < 0 ? script.Length : end + 1;
				}
				else if (c == '-' && i + 1 < script.Length && script[i + 1] == '-')
				{
					int end = script.IndexOf('\n', i);
					i = end < 0 ? script.Length : end + 1;
				}
				else if (string.CompareOrdinal(script, i, separator, 0, separator.Length) == 0)
				{
					chunks.Add(script.Substring(start, i - start));
					i += separator.Length;
					start = i;
				}
				else
					i++;
			}
			chunks.Add(script.Substring(start));
			return chunks;
		}

		private static DbConnection GetConnection(object arg)
		{
			if (arg == null)
			{
				FenveRa designer = FenveRaManager.CurrentActiveDesigner;
				if (designer == null)
					return null;
				arg = designer.GetDataConn();
			}
			if (arg is DataConn)
				arg = ((DataConn)arg).VsConnInst;
			if (arg is VSConnection)
				arg = ((VSConnection)arg).DbConnectionInst;
			return arg as DbConnection;
		}
	}
}
