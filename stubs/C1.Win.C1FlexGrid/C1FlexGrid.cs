// Stand-in for the flex grid (C1.Win.C1FlexGrid): a grid on a DataGridView that shows the rows of its data source
// below its fixed rows (row 0 holds the column captions, column 0 the row headers); moving to a data row moves
// the data source's CurrencyManager, and edits are written back to the data.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
	public class C1FlexGrid : Control, ISupportInitialize
	{
		internal DataGridView View;
		private ColumnCollection cols;
		private RowCollection rows;
		private CellStyleCollection styles;
		private object dataSource;
		private string dataMember = "";
		private CurrencyManager manager;
		private Hashtable fixedValues = new Hashtable();
		private bool extendLastCol;
		private bool showCursor;
		private AllowSortingEnum allowSorting = AllowSortingEnum.Free;
		private SelectionModeEnum selectionMode = SelectionModeEnum.Default;
		private int row = -1;
		private int col = -1;
		private int quiet;

		/// <summary>
		/// Only three events are raised here, while the real grid offers many more, such as
		/// BeforeEdit and AfterSort.
		/// </summary>
		public event RowColEventHandler AfterEdit;
		public event EventHandler EnterCell;
		public event EventHandler RowColChange;

		public C1FlexGrid()
		{
			View = new DataGridView();
			View.Dock = DockStyle.Fill;
			View.AllowUserToAddRows = false;
			View.AllowUserToDeleteRows = false;
			View.AllowUserToResizeRows = false;
			View.MultiSelect = false;
			View.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.EnableResizing;
			View.CurrentCellChanged += new EventHandler(View_CurrentCellChanged);
			View.CellValueChanged += new DataGridViewCellEventHandler(View_CellValueChanged);
			View.CurrentCellDirtyStateChanged += new EventHandler(View_CurrentCellDirtyStateChanged);
			View.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(View_ColumnHeaderMouseClick);
			View.CellPainting += new DataGridViewCellPaintingEventHandler(View_CellPainting);
			View.DataError += delegate(object s, DataGridViewDataErrorEventArgs e) { e.Cancel = true; };
			Controls.Add(View);
			cols = new ColumnCollection(this);
			rows = new RowCollection(this);
			ColumnInfo = "10,1,0,0,0,85,";
		}

		public ColumnCollection Cols { get { return cols; } }
		public RowCollection Rows { get { return rows; } }

		public object DataSource
		{
			get { return dataSource; }
			set { dataSource = value; Bind(); }
		}

		public string DataMember
		{
			get { return dataMember; }
			set { dataMember = value == null ? "" : value; Bind(); }
		}

		// "count,fixed,...,default width,Columns:index{Width:w;}\t...": the columns of an unbound grid.
		public string ColumnInfo
		{
			// ColumnInfo here can only be set, and it reads just the column count, the fixed
			// count, the default width and each column's Width. The real grid's property can also
			// be read back and carries more settings for each column.
			set
			{
				string[] head = value.Split(new string[] { "Columns:" }, 2, StringSplitOptions.None);
				string[] numbers = head[0].Split(',');
				cols.Fixed = int.Parse(numbers[1]);
				cols.DefaultWidth = numbers.Length > 5 && numbers[5].Length > 0 ? int.Parse(numbers[5]) : 85;
				cols.Reset(int.Parse(numbers[0]));
				if (head.Length < 2)
					return;
				foreach (string entry in head[1].Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries))
				{
					int brace = entry.IndexOf('{');
					Column c = cols[int.Parse(entry.Substring(0, brace))];
					foreach (string setting in entry.Substring(brace + 1).TrimEnd('}').Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
					{
						string[] kv = setting.Split(new char[] { ':' }, 2);
						if (kv[0] == "Width")
							c.Width = int.Parse(kv[1]);
					}
				}
			}
		}

		public CellStyleCollection Styles
		{
			get { return styles; }
			set
			{
				styles = value;
				if (value != null)
					value.ApplyTo(View);
			}
		}

		public SelectionModeEnum SelectionMode
		{
			get { return selectionMode; }
			set
			{
				selectionMode = value;
				View.SelectionMode = value == SelectionModeEnum.Row ? DataGridViewSelectionMode.FullRowSelect : DataGridViewSelectionMode.CellSelect;
			}
		}

		// Free: clicking a column header sorts the data source by that column.
		public AllowSortingEnum AllowSorting
		{
			get { return allowSorting; }
			set
			{
				allowSorting = value;
				foreach (DataGridViewColumn c in View.Columns)
					c.SortMode = value == AllowSortingEnum.None ? DataGridViewColumnSortMode.NotSortable : DataGridViewColumnSortMode.Programmatic;
			}
		}

		// The last visible column takes the width left over.
		public bool ExtendLastCol
		{
			get { return extendLastCol; }
			set { extendLastCol = value; cols.Extend(); }
		}

		// Marks the current row in the row header.
		public bool ShowCursor
		{
			get { return showCursor; }
			set { showCursor = value; View.Invalidate(); }
		}

		public int Row
		{
			get { return row; }
			set { MoveTo(value, col); }
		}

		public int Col
		{
			get { return col; }
			set { MoveTo(row, value); }
		}

		// The value shown in a cell: the caption in row 0, the text typed in other fixed rows, the data below (none in a column bound to nothing).
		public object this[int row, int col]
		{
			// This stub's indexer can only be read, while the real grid also lets code write a
			// cell value through it.
			get
			{
				if (row == 0)
					return cols[col].Caption;
				if (row < rows.Fixed)
					return fixedValues[row + "," + col];
				if (col < cols.Fixed || cols[col].Property == null)
					return null;
				return cols[col].Property.GetValue(manager.List[row - rows.Fixed]);
			}
		}

		public Rectangle GetCellRect(int row, int col)
		{
			// Every fixed column maps to the single row-header column (index -1), so all fixed
			// columns share one rectangle. The real grid gives each fixed column a cell of its
			// own.
			Rectangle r = View.GetCellDisplayRectangle(col < cols.Fixed ? -1 : cols[col].Inner.Index, row - 1, false);
			r.Offset(View.Location);
			return r;
		}

		public void AutoSizeCol(int col)
		{
			if (col < cols.Fixed)
				View.AutoResizeRowHeadersWidth(DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders);
			else
				View.AutoResizeColumn(cols[col].Inner.Index, DataGridViewAutoSizeColumnMode.AllCells);
		}

		void ISupportInitialize.BeginInit()
		{
			View.SuspendLayout();
		}

		void ISupportInitialize.EndInit()
		{
			View.ResumeLayout();
		}

		internal int DataCount { get { return manager == null ? 0 : manager.Count; } }

		// Takes the columns from the data source's properties and fills the rows.
		private void Bind()
		{
			if (manager != null)
				manager.ListChanged -= new ListChangedEventHandler(Manager_ListChanged);
			manager = null;
			if (dataSource != null && BindingContext != null)
			{
				manager = (CurrencyManager)BindingContext[dataSource, dataMember];
				manager.ListChanged += new ListChangedEventHandler(Manager_ListChanged);
				cols.Bind(manager.GetItemProperties());
			}
			Fill();
		}

		protected override void OnBindingContextChanged(EventArgs e)
		{
			base.OnBindingContextChanged(e);
			if (dataSource != null)
				Bind();
		}

		private void Manager_ListChanged(object sender, ListChangedEventArgs e)
		{
			if (quiet == 0)
				Fill();
		}

		// Rows of the view: the fixed rows after the caption row, then one per item of the data.
		internal void Fill()
		{
			quiet++;
			try
			{
				View.Rows.Clear();
				for (int r = 1; r < rows.Count && View.Columns.Count > 0; r++)
				{
					object[] values = new object[View.Columns.Count];
					for (int c = cols.Fixed; c < cols.Count; c++)
					{
						object v = this[r, c];
						values[cols[c].Inner.Index] = v is DBNull ? null : (v is bool || v == null ? v : v.ToString());
					}
					int index = View.Rows.Add(values);
					if (r < rows.Fixed)
					{
						DataGridViewRow fixedRow = View.Rows[index];
						foreach (DataGridViewCell cell in fixedRow.Cells)
							if (cell is DataGridViewCheckBoxCell)
								cell.ReadOnly = true;
						fixedRow.DefaultCellStyle = View.ColumnHeadersDefaultCellStyle;
						fixedRow.Frozen = true;
					}
				}
				cols.Extend();
			}
			finally
			{
				quiet--;
			}
			MoveTo(Math.Min(row, rows.Count - 1), col);
		}

		// Makes (row, col) the current cell; data rows move the data source's position.
		private void MoveTo(int newRow, int newCol)
		{
			if (newRow >= rows.Count || newCol >= cols.Count)
				throw new ArgumentOutOfRangeException();
			quiet++;
			try
			{
				DataGridViewColumn c = newCol >= cols.Fixed ? cols[newCol].Inner : null;
				if (c == null || !c.Visible)
					c = View.Columns.GetFirstColumn(DataGridViewElementStates.Visible);
				if (newRow >= 1 && c != null)
					View.CurrentCell = View.Rows[newRow - 1].Cells[c.Index];
				else if (View.CurrentCell != null)
					View.CurrentCell = null;
			}
			finally
			{
				quiet--;
			}
			SetCurrent(newRow, newCol);
		}

		private void SetCurrent(int newRow, int newCol)
		{
			if (newRow == row && newCol == col)
				return;
			row = newRow;
			col = newCol;
			if (manager != null && row >= rows.Fixed && row - rows.Fixed < manager.Count)
				manager.Position = row - rows.Fixed;
			View.Invalidate();
			if (EnterCell != null)
				EnterCell(this, EventArgs.Empty);
			if (RowColChange != null)
				RowColChange(this, EventArgs.Empty);
		}

		private void View_CurrentCellChanged(object sender, EventArgs e)
		{
			if (quiet > 0 || View.CurrentCell == null)
				return;
			SetCurrent(View.CurrentCell.RowIndex + 1, cols.IndexOf(View.Columns[View.CurrentCell.ColumnIndex]));
		}

		private void View_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			if (View.IsCurrentCellDirty && View.CurrentCell is DataGridViewCheckBoxCell)
				View.CommitEdit(DataGridViewDataErrorContexts.Commit);
		}

		// A committed edit goes into the data (or the fixed row), then AfterEdit is raised.
		private void View_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (quiet > 0 || e.RowIndex < 0)
				return;
			int r = e.RowIndex + 1, c = cols.IndexOf(View.Columns[e.ColumnIndex]);
			object value = View.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
			if (r < rows.Fixed)
				fixedValues[r + "," + c] = value;
			else
			{
				PropertyDescriptor p = cols[c].Property;
				object item = manager.List[r - rows.Fixed];
				quiet++;
				try
				{
					if (value == null || (value is string && (string)value == "" && p.PropertyType != typeof(string)))
						value = DBNull.Value;
					else if (!p.PropertyType.IsInstanceOfType(value))
						value = TypeDescriptor.GetConverter(p.PropertyType).ConvertFrom(value);
					p.SetValue(item, value);
					if (item is IEditableObject)
						((IEditableObject)item).EndEdit();
				}
				catch (Exception)
				{
					quiet--;
					Fill();
					return;
				}
				quiet--;
			}
			if (AfterEdit != null)
				AfterEdit(this, new RowColEventArgs(r, c));
		}

		private void View_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			IBindingList list = manager == null ? null : manager.List as IBindingList;
			if (allowSorting == AllowSortingEnum.None || list == null || !list.SupportsSorting)
				return;
			PropertyDescriptor p = cols[cols.IndexOf(View.Columns[e.ColumnIndex])].Property;
			list.ApplySort(p, list.IsSorted && list.SortProperty == p && list.SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending);
		}

		// Without ShowCursor the row headers are painted plain, without the current row mark.
		private void View_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			if (showCursor || e.ColumnIndex != -1 || e.RowIndex < 0)
				return;
			e.Paint(e.CellBounds, DataGridViewPaintParts.All & ~DataGridViewPaintParts.ContentForeground);
			e.Handled = true;
		}

		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);
			View.BackgroundColor = BackColor;
			View.DefaultCellStyle.BackColor = BackColor;
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			View.Focus();
		}

		// Controls placed on the grid (over its cells) stay above the view.
		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			if (e.Control != View)
				e.Control.BringToFront();
		}
	}

	public enum AllowSortingEnum
	{
		/// <summary>
		/// This stub has only None and Free, while the real enum also has SingleColumn and
		/// MultiColumn, among others.
		/// </summary>
		None,
		Free
	}

	public enum SelectionModeEnum
	{
		/// <summary>
		/// This stub has only Default and Row, while the real enum also offers Cell, CellRange,
		/// Column, ListBox and more.
		/// </summary>
		Default,
		Row
	}

	public delegate void RowColEventHandler(object sender, RowColEventArgs e);

	public class RowColEventArgs : EventArgs
	{
		public RowColEventArgs(int row, int col)
		{
			Row = row;
			Col = col;
		}

		/// <summary>
		/// These args carry only Row and Col, while the real ones also have Cancel, which lets a
		/// handler of an event such as BeforeEdit stop the action.
		/// </summary>
		public int Row { get; private set; }
		public int Col { get; private set; }
	}
}
