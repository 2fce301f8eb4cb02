using System.Data;

namespace IBM.Data.Tools.Provider.Common
{
	/// <summary>
	/// The Tables folder of a connection, read from the catalog views SYSCAT.TABLES and SYSCAT.COLUMNS.
	/// </summary>
	public class TablesFolderProvider
	{
		private readonly VSConnection connection;

		internal TablesFolderProvider(VSConnection connection)
		{
			this.connection = connection;
		}

		/// <summary>
		/// The tables, in the columns TABSCHEMA, TABNAME, OWNER, TYPE, REMARKS; only the schemas that
		/// start with one of the connection's schema filters, when it has one.
		/// </summary>
		public DataTable GetDataTableDbObject()
		{
			VSCommand command = connection.CreateCommand("SELECT TABSCHEMA, TABNAME, OWNER, TYPE, REMARKS FROM SYSCAT.TABLES WHERE TYPE = 'T'");
			string[] filters = connection.ConnFilterInfo == null ? new string[0] : connection.ConnFilterInfo.SchemaFilter.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < filters.Length; i++)
			{
				command.DbCommandInst.CommandText += (i == 0 ? " AND (" : " OR ") + "TABSCHEMA LIKE @schema" + i + (i == filters.Length - 1 ? ")" : "");
				command.AddParameter("schema" + i, filters[i] + "%");
			}
			command.DbCommandInst.CommandText += " ORDER BY TABSCHEMA, TABNAME";
			return command.GetDataTable();
		}

		/// <summary>
		/// The columns of one table, in the columns TABSCHEMA, TABNAME, COLNAME, COLNO, TYPESCHEMA,
		/// TYPENAME, LENGTH, SCALE, NULLS, REMARKS.
		/// </summary>
		public DataTable GetDataTableDbObjectDetails(string schema, string name)
		{
			VSCommand command = connection.CreateCommand("SELECT TABSCHEMA, TABNAME, COLNAME, COLNO, TYPESCHEMA, TYPENAME, LENGTH, SCALE, NULLS, REMARKS FROM SYSCAT.COLUMNS WHERE TABSCHEMA = @schema AND TABNAME = @name ORDER BY COLNO");
			command.AddParameter("schema", schema);
			command.AddParameter("name", name);
			return command.GetDataTable();
		}
	}
}
