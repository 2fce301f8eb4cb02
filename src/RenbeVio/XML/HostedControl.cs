using System;
using System.Windows.Forms;

namespace RenbeVio.XML
{
	/// <summary>
	/// A control shown over one cell of a flex grid. Paint moves it onto the cell, or hides it
	/// while the cell's row or column is hidden.
	/// </summary>
	public class HostedControl
	{
		private C1.Win.C1FlexGrid.C1FlexGrid _flex;
		private Control _ctl;
		private int _row;
		private int _col;

		public HostedControl(C1.Win.C1FlexGrid.C1FlexGrid flex, Control ctl, int row, int col)
		{
			_flex = flex;
			_ctl = ctl;
			_row = row;
			_col = col;
			_flex.Controls.Add(_ctl);
		}

		public void Paint()
		{
			bool visible = _row < _flex.Rows.Count && _col < _flex.Cols.Count && _flex.Cols[_col].Visible;
			if (visible)
				_ctl.Bounds = _flex.GetCellRect(_row, _col);
			_ctl.Visible = visible;
		}
	}
}
