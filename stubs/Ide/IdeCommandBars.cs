// Stand-in for the IDE (Visual Studio): its command bars (EnvDTE CommandBars), built from the IDE's own menus and the command tables of the packages it loads; each bar is shown as a tool strip, each popup as a menu.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Microsoft.VisualStudio.CommandBars;

namespace Ide
{
	public sealed class IdeCommandBars
	{
		private readonly List<IdeCommandBar> bars = new List<IdeCommandBar>();
		private readonly IdeWindow ide;

		internal IdeCommandBars(IdeWindow ide)
		{
			this.ide = ide;
			MenuBar = Add("Menubar", ide.MainMenuStrip);
			IdeCommandBar file = MenuBar.AddPopup("&File", "File");
			file.AddButton("Save", Guid.Empty, 0, ide.SaveActiveDocument);
			file.AddButton("Save As", Guid.Empty, 0, ide.SaveActiveDocument);
			Standard = Add("Standard", new ToolStrip());
			Standard.AddButton("Save", Guid.Empty, 0, ide.SaveActiveDocument);
		}

		public IdeCommandBar MenuBar { get; private set; }

		public IdeCommandBar Standard { get; private set; }

		// The COM face the code gets from DTE.CommandBars.
		public object Com
		{
			get { return ComObject.Of(this, typeof(CommandBars), typeof(_CommandBars)); }
		}

		// Every control of every bar, the popups' bars included.
		public IEnumerable<IdeCommandBarControl> AllControls
		{
			get { return bars.SelectMany(Controls); }
		}

		private static IEnumerable<IdeCommandBarControl> Controls(IdeCommandBar bar)
		{
			return bar.Items.SelectMany(c => c.PopupBar == null ? new[] { c } : new[] { c }.Concat(Controls(c.PopupBar)));
		}

		public IdeCommandBar this[string name]
		{
			get { return bars.FirstOrDefault(b => b.Name == name); }
		}

		internal IdeCommandBar Add(string name, ToolStrip strip)
		{
			IdeCommandBar bar = new IdeCommandBar(ide, name, strip, null);
			bars.Add(bar);
			if (!(strip is MenuStrip))
				ide.AddToolStrip(strip);
			return bar;
		}

		// A package's command table (the menu resource named by its ProvideMenuResource): <Menu> popups on the menu bar and <Toolbar> bars, each holding <Button guid id text/>; a toolbar with a context shows while the active document's command UI is that context.
		internal void Load(XmlDocument table)
		{
			foreach (XmlElement element in table.DocumentElement.ChildNodes.OfType<XmlElement>())
			{
				// A package's toolbars stay hidden until the package shows them.
				IdeCommandBar bar = element.Name == "Menu"
					? MenuBar.AddPopup(element.GetAttribute("text"), element.GetAttribute("name"))
					: Add(element.GetAttribute("name"), new ToolStrip { Visible = false });
				if (element.HasAttribute("context"))
					bar.Context = new Guid(element.GetAttribute("context"));
				foreach (XmlElement button in element.ChildNodes.OfType<XmlElement>())
					bar.AddButton(button.GetAttribute("text"), new Guid(button.GetAttribute("guid")), int.Parse(button.GetAttribute("id")), null);
			}
		}

		// Shows the toolbars of the active document's command UI context, hides those of other contexts.
		internal void ShowContext(Guid context)
		{
			foreach (IdeCommandBar bar in bars.Where(b => b.Context != Guid.Empty))
				bar.Visible = bar.Context == context;
		}

		// Members of EnvDTE CommandBars the code calls.
		public IEnumerator GetEnumerator()
		{
			return bars.Select(b => b.Com).ToList().GetEnumerator();
		}

		// A new, hidden toolbar of that name at the position (the menu-bar and temporary flags change nothing here).
		public CommandBar Add(object Name, object Position, object MenuBar, object Temporary)
		{
			IdeCommandBar bar = Add((string)Name, new ToolStrip { Visible = false });
			if (Position is MsoBarPosition)
				bar.Position = (MsoBarPosition)Position;
			return bar.Com;
		}

		public CommandBar get_Item(object index)
		{
			IdeCommandBar bar = index is string ? this[(string)index] : bars[Convert.ToInt32(index) - 1];
			if (bar == null)
				throw new ArgumentException("No command bar named " + index);
			return bar.Com;
		}
	}
}
