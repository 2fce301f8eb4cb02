using System;
using System.Collections;
using System.Data;
using C1.Win.C1FlexGrid;

namespace RenbeVio.XML
{
	/// <summary>
	/// Turns the first row below a flex grid's headers into a filter row: text typed into one of
	/// its cells keeps only the data rows whose value in that column starts with the text. The
	/// row is made fixed, so data rows start one row lower.
	/// </summary>
	public class FilterRow
	{
		private C1FlexGrid _flex;
		private int _row;

		public FilterRow(C1FlexGrid flex)
		{
			_flex = flex;
			_row = _flex.Rows.Fixed;
			_flex.Rows.Fixed = _row + 1;
			_flex.AfterEdit += new RowColEventHandler(_flex_AfterEdit);
		}

		private void _flex_AfterEdit(object sender, RowColEventArgs e)
		{
			if (e.Row != _row)
				return;
			DataTable table = _flex.DataSource as DataTable;
			if (table == null)
				return;
			ArrayList conditions = new ArrayList();
			for (int c = _flex.Cols.Fixed; c < _flex.Cols.Count; c++)
			{
				object text = _flex[_row, c];
				string name = _flex.Cols[c].Name;
				if (text == null || text.ToString().Length == 0 || !table.Columns.Contains(name) || table.Columns[name].DataType != typeof(string))
					continue;
				string value = text.ToString().Replace("'", "''").Replace("[", "[[]").Replace("*", "[*]").Replace("%", "[%]");
				conditions.Add("[" + name.Replace("]", "\\]") + "] LIKE '" + value + "*'");
			}
			table.DefaultView.RowFilter = string.Join(" AND ", (string[])conditions.ToArray(typeof(string)));
		}
	}
}
