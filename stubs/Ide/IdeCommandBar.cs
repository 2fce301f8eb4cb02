// Stand-in for the IDE (Visual Studio): one command bar (EnvDTE CommandBar): a tool strip, or the drop-down of a menu bar popup.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio.CommandBars;

namespace Ide
{
	public sealed class IdeCommandBar
	{
		private readonly IdeWindow ide;
		private readonly List<IdeCommandBarControl> controls = new List<IdeCommandBarControl>();
		private readonly ToolStrip strip;
		private readonly ToolStripMenuItem popup;

		internal IdeCommandBar(IdeWindow ide, string name, ToolStrip strip, ToolStripMenuItem popup)
		{
			this.ide = ide;
			Name = name;
			this.strip = strip;
			this.popup = popup;
			Position = MsoBarPosition.msoBarTop;
			if (strip != null)
				strip.Text = name;
		}

		public string Name { get; private set; }

		// The command UI context (GUID) whose documents show this toolbar, or empty.
		public Guid Context { get; internal set; }

		public IList<IdeCommandBarControl> Items
		{
			get { return controls.AsReadOnly(); }
		}

		public CommandBar Com
		{
			get { return ComObject.Of<CommandBar>(this); }
		}

		internal IdeCommandBar AddPopup(string caption, string name)
		{
			ToolStripMenuItem item = new ToolStripMenuItem(caption);
			strip.Items.Add(item);
			IdeCommandBar bar = new IdeCommandBar(ide, string.IsNullOrEmpty(name) ? caption.Replace("&", "") : name, null, item);
			controls.Add(new IdeCommandBarControl(ide, this, item, bar, Guid.Empty, 0, null));
			return bar;
		}

		internal IdeCommandBarControl AddButton(string caption, Guid group, int id, Action action)
		{
			ToolStripItem item = popup != null ? (ToolStripItem)new ToolStripMenuItem(caption) : new ToolStripButton(caption);
			if (popup != null)
				popup.DropDownItems.Add(item);
			else
				strip.Items.Add(item);
			IdeCommandBarControl control = new IdeCommandBarControl(ide, this, item, null, group, id, action);
			controls.Add(control);
			return control;
		}

		internal void Remove(IdeCommandBarControl control, ToolStripItem item)
		{
			controls.Remove(control);
			item.Dispose();
		}

		// Members of EnvDTE CommandBar the code calls.
		public string NameLocal
		{
			get { return Name; }
		}

		public CommandBarControls get_Controls()
		{
			return ComObject.Of<CommandBarControls>(new IdeCommandBarControls(this, controls));
		}

		public bool Visible
		{
			get { return strip != null ? strip.Visible : popup.Visible; }
			set
			{
				if (strip != null)
					strip.Visible = value;
				else
					popup.Visible = value;
			}
		}

		/// <summary>
		/// Position, RowIndex and Protection are only stored. Unlike the IDE, they neither move the
		/// tool strip nor lock it against changes.
		/// </summary>
		public MsoBarPosition Position { get; set; }

		public int RowIndex { get; set; }

		public MsoBarProtection Protection { get; set; }
	}
}
