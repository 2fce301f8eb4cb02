using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using IBM.Data.Tools.GUI.Designers;
using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.IBMObjects
{
	/// <summary>
	/// Answers the SQL editors of a designer from the catalog of the designer's connection: member
	/// lists (tables, views, columns, procedures, functions), parameter tips of routines and syntax
	/// checks. parentForm is the designer view the asking editor sits in; without it the active
	/// designer's connection is used.
	/// </summary>
	public class SqlAnalysisEngine
	{
		public Control parentForm;
		private bool dontDisplay;

		private const string TablesOfSchemaSql =
			"SELECT TABNAME, TYPE, REMARKS FROM SYSCAT.TABLES WHERE UPPER(TABSCHEMA) = UPPER(@p0) AND TYPE IN ('T', 'V') ORDER BY TABNAME";
		private const string RoutinesOfSchemaSql =
			"SELECT ROUTINENAME, ROUTINETYPE, REMARKS FROM SYSCAT.ROUTINES WHERE UPPER(ROUTINESCHEMA) = UPPER(@p0) AND ROUTINETYPE IN ('P', 'F') ORDER BY ROUTINENAME";
		private const string ColumnsOfTableSql =
			"SELECT COLNAME, REMARKS FROM SYSCAT.COLUMNS WHERE UPPER(TABNAME) = UPPER(@p0) ORDER BY TABSCHEMA, COLNO";
		private const string ColumnsOfSchemaTableSql =
			"SELECT COLNAME, REMARKS FROM SYSCAT.COLUMNS WHERE UPPER(TABSCHEMA) = UPPER(@p0) AND UPPER(TABNAME) = UPPER(@p1) ORDER BY COLNO";
		private const string RoutinesSql =
			"SELECT ROUTINESCHEMA, ROUTINENAME, SPECIFICNAME, ROUTINETYPE, REMARKS FROM SYSCAT.ROUTINES WHERE UPPER(ROUTINENAME) = UPPER(@p0) AND (@p1 = '' OR UPPER(ROUTINESCHEMA) = UPPER(@p1)) ORDER BY ROUTINESCHEMA, SPECIFICNAME";
		private const string RoutineParmsSql =
			"SELECT PARMNAME, ROWTYPE, TYPENAME FROM SYSCAT.ROUTINEPARMS WHERE ROUTINESCHEMA = @p0 AND SPECIFICNAME = @p1 AND ROWTYPE IN ('P', 'O', 'B') ORDER BY ORDINAL";

		/// <summary>
		/// Checks the text by preparing it on the connection; it is never executed. The error is kept
		/// in the editor's SQLSyntaxError and shown unless display is switched off; with
		/// showSuccess a passed check is shown as well.
		/// </summary>
		public void AutomaticCheckText_custom_40(string text, bool showSuccess, Control editor)
		{
			string error = null;
			try
			{
				VSConnection connection = GetConnection();
				if (connection == null)
					return;
				connection.CreateCommand(text).DbCommandInst.Prepare();
			}
			catch (Exception ex)
			{
				error = ex.Message;
			}
			IBMIntellisenseEditor sqlEditor = editor as IBMIntellisenseEditor;
			if (sqlEditor != null)
				sqlEditor.SQLSyntaxError = error;
			if (dontDisplay)
				return;
			if (error != null)
				MessageBox.Show(editor, "Error in SQL \r\n" + error, "Validate SQL");
			else if (showSuccess)
				MessageBox.Show(editor, "Command passed the syntax check.", "Validate SQL");
		}

		/// <summary>
		/// The members of the object the identifier names: the tables, views, procedures and
		/// functions of a schema, the columns of a table or view (SCHEMA.TABLE or TABLE). Each entry
		/// is an XMLNode whose element is named after its DbObjectType. Names match without regard to
		/// case.
		/// </summary>
		public ArrayList GetCustomIntellisense40(string line)
		{
			string[] parts = SplitIdentifier(line);
			VSConnection connection;
			if (parts.Length == 0 || parts.Length > 2 || (connection = GetConnection()) == null)
				return new ArrayList();
			// The editor asks from a worker thread of its own, so a failing query ends in an empty
			// list instead of escaping.
			try
			{
				return GetMembers(connection, parts);
			}
			catch (VSCommandException)
			{
				return new ArrayList();
			}
		}

		private static ArrayList GetMembers(VSConnection connection, string[] parts)
		{
			ArrayList members = new ArrayList();
			XmlDocument doc = new XmlDocument();
			if (parts.Length == 2)
			{
				foreach (DataRow row in Query(connection, ColumnsOfSchemaTableSql, parts[0], parts[1]).Rows)
					members.Add(Entry(doc, DbObjectType.Column, "COLNAME", row["COLNAME"], row["REMARKS"]));
				return members;
			}
			foreach (DataRow row in Query(connection, TablesOfSchemaSql, parts[0]).Rows)
			{
				DbObjectType type = row["TYPE"].ToString().Trim() == "V" ? DbObjectType.View : DbObjectType.Table;
				members.Add(Entry(doc, type, "TABNAME", row["TABNAME"], row["REMARKS"]));
			}
			foreach (DataRow row in Query(connection, RoutinesOfSchemaSql, parts[0]).Rows)
			{
				if (row["ROUTINETYPE"].ToString().Trim() == "P")
					members.Add(Entry(doc, DbObjectType.Procedure, "PROCNAME", row["ROUTINENAME"], row["REMARKS"]));
				else
					members.Add(Entry(doc, DbObjectType.Function, "FUNCNAME", row["ROUTINENAME"], row["REMARKS"]));
			}
			foreach (DataRow row in Query(connection, ColumnsOfTableSql, parts[0]).Rows)
				members.Add(Entry(doc, DbObjectType.Column, "COLNAME", row["COLNAME"], row["REMARKS"]));
			return members;
		}

		/// <summary>
		/// The signatures (OverloadMethod) of the procedures and functions named str, optionally
		/// qualified by its schema.
		/// </summary>
		public ArrayList GetOverloadList(string str)
		{
			string[] parts = SplitIdentifier(str);
			VSConnection connection;
			if (parts.Length == 0 || parts.Length > 2 || (connection = GetConnection()) == null)
				return new ArrayList();
			try
			{
				return GetOverloads(connection, parts.Length == 2 ? parts[0] : "", parts[parts.Length - 1]);
			}
			catch (VSCommandException)
			{
				return new ArrayList();
			}
		}

		private static ArrayList GetOverloads(VSConnection connection, string schema, string name)
		{
			ArrayList overloads = new ArrayList();
			foreach (DataRow routine in Query(connection, RoutinesSql, name, schema).Rows)
			{
				OverloadMethod method = new OverloadMethod(routine["ROUTINENAME"].ToString(), routine["REMARKS"] as string);
				bool isProcedure = routine["ROUTINETYPE"].ToString().Trim() == "P";
				foreach (DataRow parm in Query(connection, RoutineParmsSql, routine["ROUTINESCHEMA"].ToString(), routine["SPECIFICNAME"].ToString()).Rows)
					method.AddParameter(isProcedure ? ParameterMode(parm["ROWTYPE"].ToString().Trim()) : null, parm["PARMNAME"] as string, parm["TYPENAME"].ToString());
				overloads.Add(method);
			}
			return overloads;
		}

		public bool isDontDisplay()
		{
			return dontDisplay;
		}

		public void setDontDisplay(bool value)
		{
			dontDisplay = value;
		}

		private static string ParameterMode(string rowType)
		{
			if (rowType == "O")
				return "OUT";
			if (rowType == "B")
				return "INOUT";
			return "IN";
		}

		private static XMLNode Entry(XmlDocument doc, DbObjectType type, string nameField, object name, object remarks)
		{
			XmlElement element = doc.CreateElement(type.ToString());
			element.AppendChild(doc.CreateElement(nameField)).InnerText = name.ToString();
			element.AppendChild(doc.CreateElement("REMARKS")).InnerText = remarks == DBNull.Value ? "" : remarks.ToString();
			return new XMLNode(element);
		}

		/// <summary>
		/// The parts of a possibly qualified name: delimited parts lose their quotes (a doubled quote
		/// inside stands for one), a trailing dot is dropped.
		/// </summary>
		private static string[] SplitIdentifier(string line)
		{
			ArrayList parts = new ArrayList();
			if (line == null)
				return new string[0];
			line = line.Trim().TrimEnd('.');
			int i = 0;
			while (i < line.Length)
			{
				string part;
				if (line[i] == '"')
				{
					int end = i + 1;
					part = "";
					while (end < line.Length)
					{
						if (line[end] == '"' && end + 1 < line.Length && line[end + 1] == '"')
						{
							part += "\"";
							end += 2;
						}
						else if (line[end] == '"')
							break;
						else
							part += line[end++];
					}
					i = end + 1;
				}
				else
				{
					int end = line.IndexOf('.', i);
					if (end < 0)
						end = line.Length;
					part = line.Substring(i, end - i).Trim();
					i = end;
				}
				parts.Add(part);
				// The next part starts after the next dot.
				int dot = line.IndexOf('.', i);
				i = dot < 0 ? line.Length : dot + 1;
			}
			return (string[])parts.ToArray(typeof(string));
		}

		private static DataTable Query(VSConnection connection, string sql, params string[] values)
		{
			VSCommand command = connection.CreateCommand(sql);
			for (int i = 0; i < values.Length; i++)
				command.AddParameter("p" + i, values[i]);
			return command.GetDataTable();
		}

		/// <summary>
		/// The connection of the designer that holds parentForm, else of the active designer.
		/// </summary>
		private VSConnection GetConnection()
		{
			FenveRa designer = null;
			FenveRaView view = parentForm as FenveRaView;
			if (view != null)
				designer = view.ParentDesigner;
			if (designer == null)
				designer = FenveRaManager.CurrentActiveDesigner;
			if (designer == null)
				return null;
			DataConn dataConn = designer.GetDataConn();
			return dataConn == null ? null : dataConn.VsConnInst;
		}
	}
}
