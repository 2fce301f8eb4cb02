// Stand-in for the flex grid (C1.Win.C1FlexGrid): its columns and rows. Column 0 is the row header column;
// the others are the view's columns, one per property of the data when the grid is bound.
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
	public class Column
	{
		private C1FlexGrid grid;
		internal DataGridViewColumn Inner;
		internal PropertyDescriptor Property;

		internal Column(C1FlexGrid grid, DataGridViewColumn inner)
		{
			this.grid = grid;
			Inner = inner;
		}

		public string Name
		{
			get { return Inner != null ? Inner.Name : ""; }
		}

		// The text in the column's header cell.
		public string Caption
		{
			get { return Inner != null ? Inner.HeaderText : ""; }
			set { if (Inner != null) Inner.HeaderText = value; }
		}

		public int Width
		{
			get { return Inner != null ? Inner.Width : grid.View.RowHeadersWidth; }
			set
			{
				if (Inner != null)
					Inner.Width = value;
				else
					grid.View.RowHeadersWidth = Math.Max(4, value);
			}
		}

		public bool Visible
		{
			get { return Inner != null ? Inner.Visible : grid.View.RowHeadersVisible; }
			set
			{
				if (Inner != null)
					Inner.Visible = value;
				else
					grid.View.RowHeadersVisible = value;
				grid.Cols.Extend();
			}
		}
	}

	public class ColumnCollection
	{
		private C1FlexGrid grid;
		private ArrayList list = new ArrayList();
		internal int DefaultWidth = 85;

		internal ColumnCollection(C1FlexGrid grid)
		{
			this.grid = grid;
		}

		public int Count { get { return list.Count; } }

		// Columns at the left that are row headers, not data.
		public int Fixed { get; internal set; }

		public Column this[int index] { get { return (Column)list[index]; } }

		public Column this[string name]
		{
			get
			{
				foreach (Column c in list)
					if (c.Name == name)
						return c;
				throw new ArgumentException("No column named " + name);
			}
		}

		public Column Add()
		{
			Column c = new Column(grid, NewColumn(typeof(string), "Column" + list.Count));
			list.Add(c);
			grid.Fill();
			return c;
		}

		internal int IndexOf(DataGridViewColumn inner)
		{
			for (int i = 0; i < list.Count; i++)
				if (this[i].Inner == inner)
					return i;
			return -1;
		}

		private DataGridViewColumn NewColumn(Type type, string name)
		{
			DataGridViewColumn c = type == typeof(bool) ? (DataGridViewColumn)new DataGridViewCheckBoxColumn() : new DataGridViewTextBoxColumn();
			c.Name = name;
			c.HeaderText = "";
			c.Width = DefaultWidth;
			c.SortMode = grid.AllowSorting == AllowSortingEnum.None ? DataGridViewColumnSortMode.NotSortable : DataGridViewColumnSortMode.Programmatic;
			grid.View.Columns.Add(c);
			return c;
		}

		private void Start()
		{
			grid.View.Columns.Clear();
			list.Clear();
			for (int i = 0; i < Fixed; i++)
				list.Add(new Column(grid, null));
		}

		// An unbound grid with count columns.
		internal void Reset(int count)
		{
			Start();
			while (list.Count < count)
				list.Add(new Column(grid, NewColumn(typeof(string), "")));
		}

		// One column for each property of the data, captioned with the property's name.
		internal void Bind(PropertyDescriptorCollection properties)
		{
			Start();
			foreach (PropertyDescriptor p in properties)
			{
				Column c = new Column(grid, NewColumn(p.PropertyType, p.Name));
				c.Caption = p.DisplayName;
				c.Property = p;
				c.Inner.ReadOnly = p.IsReadOnly;
				list.Add(c);
			}
		}

		internal void Extend()
		{
			DataGridViewColumn last = grid.View.Columns.GetLastColumn(DataGridViewElementStates.Visible, DataGridViewElementStates.None);
			foreach (DataGridViewColumn c in grid.View.Columns)
			{
				DataGridViewAutoSizeColumnMode mode = grid.ExtendLastCol && c == last ? DataGridViewAutoSizeColumnMode.Fill : DataGridViewAutoSizeColumnMode.None;
				if (c.AutoSizeMode != mode)
					c.AutoSizeMode = mode;
			}
		}
	}

	public class RowCollection
	{
		private C1FlexGrid grid;
		private int fixedRows = 1;

		internal RowCollection(C1FlexGrid grid)
		{
			this.grid = grid;
		}

		// The fixed rows and then the rows of the data.
		public int Count { get { return fixedRows + grid.DataCount; } }

		// Rows at the top that are not data: row 0 holds the captions.
		public int Fixed
		{
			get { return fixedRows; }
			set
			{
				fixedRows = Math.Max(1, value);
				grid.Fill();
			}
		}
	}
}
