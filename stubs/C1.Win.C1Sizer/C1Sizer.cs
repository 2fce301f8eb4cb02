// Stand-in for the sizer container (C1.Win.C1Sizer): lays its child controls out on a grid of row and column
// bands; each child fills the cell its location falls in, and the user drags splitters between bands.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace C1.Win.C1Sizer
{
	public class C1Sizer : Control, ISupportInitialize
	{
		private Grid grid;
		private int borderWidth = 1;
		private int splitterWidth = 4;
		private Hashtable cells = new Hashtable();
		private int arranging;
		private int initializing;
		private BandCollection dragBands;
		private int dragIndex = -1;
		private int dragFrom;

		public event C1SizerEventHandler SplitterMoving;
		public event C1SizerEventHandler SplitterMoved;

		public C1Sizer()
		{
			grid = new Grid(this);
			SetStyle(ControlStyles.ResizeRedraw, true);
		}

		public Grid Grid { get { return grid; } }

		public int BorderWidth
		{
			get { return borderWidth; }
			set { borderWidth = value; Fit(); }
		}

		public int SplitterWidth
		{
			get { return splitterWidth; }
			set { splitterWidth = value; Fit(); }
		}

		// Rows, a tab, then columns; each band "size in percent of the sizer:IsFixedSize:IsSplitter;".
		public string GridDefinition
		{
			set
			{
				string[] parts = value.Split('\t');
				Define(grid.Rows, parts[0], ClientSize.Height);
				Define(grid.Columns, parts.Length > 1 ? parts[1] : "", ClientSize.Width);
				Fit();
			}
		}

		private static void Define(BandCollection bands, string text, int extent)
		{
			ArrayList list = new ArrayList();
			foreach (string entry in text.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] f = entry.Trim().Split(':');
				Band band = new Band(bands);
				band.size = (int)Math.Round(double.Parse(f[0], CultureInfo.InvariantCulture) * extent / 100);
				band.isFixedSize = f.Length > 1 && bool.Parse(f[1]);
				band.isSplitter = f.Length > 2 && bool.Parse(f[2]);
				list.Add(band);
			}
			bands.list = list;
		}

		void ISupportInitialize.BeginInit()
		{
			initializing++;
		}

		void ISupportInitialize.EndInit()
		{
			initializing--;
			Fit();
		}

		// Space the bands of one direction share after the borders and splitters.
		internal int Available(BandCollection bands)
		{
			int extent = bands == grid.Rows ? ClientSize.Height : ClientSize.Width;
			return Math.Max(0, extent - 2 * borderWidth - splitterWidth * Math.Max(0, bands.Count - 1));
		}

		private void Fit()
		{
			grid.Rows.Fit(null);
			grid.Columns.Fit(null);
			Arrange();
		}

		// A child takes the cell that holds its top left corner, whenever someone else moves it.
		private void Assign(Control ctl)
		{
			if (arranging > 0)
				return;
			cells[ctl] = new int[] { grid.Rows.IndexAt(ctl.Top), grid.Columns.IndexAt(ctl.Left) };
			Arrange();
		}

		// Puts every child onto its cell.
		internal void Arrange()
		{
			if (initializing > 0)
				return;
			arranging++;
			try
			{
				foreach (Control ctl in Controls)
				{
					int[] cell = (int[])cells[ctl];
					if (cell == null || cell[0] >= grid.Rows.Count || cell[1] >= grid.Columns.Count)
						continue;
					ctl.Bounds = new Rectangle(grid.Columns.Start(cell[1]), grid.Rows.Start(cell[0]), grid.Columns[cell[1]].Size, grid.Rows[cell[0]].Size);
				}
			}
			finally
			{
				arranging--;
			}
			Invalidate();
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			e.Control.LocationChanged += new EventHandler(Child_LocationChanged);
			Assign(e.Control);
		}

		protected override void OnControlRemoved(ControlEventArgs e)
		{
			base.OnControlRemoved(e);
			e.Control.LocationChanged -= new EventHandler(Child_LocationChanged);
			cells.Remove(e.Control);
		}

		private void Child_LocationChanged(object sender, EventArgs e)
		{
			Assign((Control)sender);
		}

		protected override void OnResize(EventArgs e)
		{
			Fit();
			base.OnResize(e);
		}

		// The splitter after a band that is a splitter, under the point, or -1.
		private int SplitterAt(BandCollection bands, int pos)
		{
			for (int i = 0; i < bands.Count - 1; i++)
			{
				int end = bands.Start(i) + bands[i].Size;
				if (bands[i].IsSplitter && pos >= end && pos < end + splitterWidth)
					return i;
			}
			return -1;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.Button != MouseButtons.Left)
				return;
			dragBands = grid.Rows;
			dragIndex = SplitterAt(grid.Rows, e.Y);
			dragFrom = e.Y;
			if (dragIndex < 0)
			{
				dragBands = grid.Columns;
				dragIndex = SplitterAt(grid.Columns, e.X);
				dragFrom = e.X;
			}
			if (dragIndex >= 0)
				Capture = true;
		}

		// Dragging a splitter moves space between the two bands beside it.
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (dragIndex < 0)
			{
				Cursor = SplitterAt(grid.Rows, e.Y) >= 0 ? Cursors.HSplit : SplitterAt(grid.Columns, e.X) >= 0 ? Cursors.VSplit : Cursors.Default;
				return;
			}
			int pos = dragBands == grid.Rows ? e.Y : e.X;
			Band a = dragBands[dragIndex], b = dragBands[dragIndex + 1];
			int delta = Math.Max(-a.size, Math.Min(b.size, pos - dragFrom));
			if (delta == 0)
				return;
			if (SplitterMoving != null)
				SplitterMoving(this, new C1SizerEventArgs());
			a.size += delta;
			b.size -= delta;
			dragFrom += delta;
			Arrange();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (dragIndex < 0)
				return;
			dragIndex = -1;
			Capture = false;
			if (SplitterMoved != null)
				SplitterMoved(this, new C1SizerEventArgs());
		}
	}

	public class Grid
	{
		private BandCollection rows;
		private BandCollection columns;

		internal Grid(C1Sizer sizer)
		{
			rows = new BandCollection(sizer);
			columns = new BandCollection(sizer);
		}

		public BandCollection Rows { get { return rows; } }
		public BandCollection Columns { get { return columns; } }
	}

	public class BandCollection
	{
		internal C1Sizer Sizer;
		internal ArrayList list = new ArrayList();

		internal BandCollection(C1Sizer sizer)
		{
			Sizer = sizer;
			list.Add(new Band(this));
		}

		public Band this[int index] { get { return (Band)list[index]; } }

		// Setting the count starts the bands afresh, sharing the space evenly.
		public int Count
		{
			get { return list.Count; }
			set
			{
				list = new ArrayList();
				for (int i = 0; i < value; i++)
					list.Add(new Band(this));
				int each = value > 0 ? Sizer.Available(this) / value : 0;
				foreach (Band band in list)
					band.size = each;
				Fit(null);
				Sizer.Arrange();
			}
		}

		internal int Start(int index)
		{
			int pos = Sizer.BorderWidth;
			for (int i = 0; i < index; i++)
				pos += this[i].size + Sizer.SplitterWidth;
			return pos;
		}

		internal int IndexAt(int pos)
		{
			for (int i = 0; i < list.Count - 1; i++)
				if (pos < Start(i + 1))
					return i;
			return Math.Max(0, list.Count - 1);
		}

		// Gives the space left over (or takes the space missing) to the bands that are not of fixed size, other
		// than the one just set, in proportion to their sizes.
		internal void Fit(Band changed)
		{
			int slack = Sizer.Available(this);
			ArrayList free = new ArrayList();
			int total = 0;
			foreach (Band band in list)
			{
				slack -= band.size;
				if (!band.isFixedSize && band != changed)
				{
					free.Add(band);
					total += band.size;
				}
			}
			if (slack == 0 || free.Count == 0)
				return;
			int left = slack;
			for (int i = 0; i < free.Count; i++)
			{
				Band band = (Band)free[i];
				int share = i == free.Count - 1 ? left : (total > 0 ? (int)((long)slack * band.size / total) : slack / free.Count);
				int size = Math.Max(0, band.size + share);
				left -= size - band.size;
				band.size = size;
			}
		}
	}

	public class Band
	{
		private BandCollection owner;
		internal int size;
		internal bool isSplitter;
		internal bool isFixedSize;

		internal Band(BandCollection owner)
		{
			this.owner = owner;
		}

		// Setting the size moves the difference into the other bands that are not of fixed size.
		public int Size
		{
			get { return size; }
			set
			{
				size = Math.Max(0, value);
				owner.Fit(this);
				owner.Sizer.Arrange();
			}
		}

		// A splitter after this band lets the user drag the boundary with the next band.
		public bool IsSplitter
		{
			get { return isSplitter; }
			set { isSplitter = value; }
		}

		// A band of fixed size keeps its size when the sizer or another band changes size.
		public bool IsFixedSize
		{
			get { return isFixedSize; }
			set { isFixedSize = value; }
		}
	}

	public delegate void C1SizerEventHandler(object sender, C1SizerEventArgs e);

	public class C1SizerEventArgs : EventArgs
	{
	}
}
