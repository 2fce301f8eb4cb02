// Stand-in for the flex grid (C1.Win.C1FlexGrid): the grid's named cell styles, read from their text form
// "Name{BackColor:c;ForeColor:c;...}\tName{...}".
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1FlexGrid
{
	public class CellStyleCollection
	{
		private Hashtable styles = new Hashtable();

		public CellStyleCollection(string styles)
		{
			foreach (string entry in (styles == null ? "" : styles).Split(new char[] { '\t' }, StringSplitOptions.RemoveEmptyEntries))
			{
				int brace = entry.IndexOf('{');
				if (brace < 0)
					continue;
				Hashtable settings = new Hashtable();
				foreach (string setting in entry.Substring(brace + 1).TrimEnd('}').Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string[] kv = setting.Split(new char[] { ':' }, 2);
					if (kv.Length == 2)
						settings[kv[0].Trim()] = kv[1].Trim();
				}
				this.styles[entry.Substring(0, brace).Trim()] = settings;
			}
		}

		/// <summary>
		/// Only BackColor and ForeColor are taken from a style's settings, and any other setting,
		/// such as a font or an alignment, is ignored. The real grid's cell styles apply those
		/// settings as well.
		/// </summary>
		private void Apply(string name, DataGridViewCellStyle style, bool selection)
		{
			Hashtable s = (Hashtable)styles[name];
			if (s == null)
				return;
			ColorConverter converter = new ColorConverter();
			if (s.ContainsKey("BackColor"))
			{
				Color c = (Color)converter.ConvertFromInvariantString((string)s["BackColor"]);
				if (selection) style.SelectionBackColor = c; else style.BackColor = c;
			}
			if (s.ContainsKey("ForeColor"))
			{
				Color c = (Color)converter.ConvertFromInvariantString((string)s["ForeColor"]);
				if (selection) style.SelectionForeColor = c; else style.ForeColor = c;
			}
		}

		// Normal and Alternate colour the data cells, Fixed the headers, Highlight the selection, EmptyArea the rest.
		internal void ApplyTo(DataGridView view)
		{
			Apply("Normal", view.DefaultCellStyle, false);
			Apply("Alternate", view.AlternatingRowsDefaultCellStyle, false);
			Apply("Fixed", view.ColumnHeadersDefaultCellStyle, false);
			Apply("Fixed", view.RowHeadersDefaultCellStyle, false);
			Apply("Highlight", view.DefaultCellStyle, true);
			Hashtable empty = (Hashtable)styles["EmptyArea"];
			if (empty != null && empty.ContainsKey("BackColor"))
				view.BackgroundColor = (Color)new ColorConverter().ConvertFromInvariantString((string)empty["BackColor"]);
		}
	}
}
