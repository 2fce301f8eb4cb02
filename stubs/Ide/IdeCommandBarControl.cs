// Stand-in for the IDE (Visual Studio): a command bar control (EnvDTE CommandBarButton or CommandBarPopup) shown as a tool strip item; a click runs its command through the IDE's command routing.
using System;
using System.Windows.Forms;
using Microsoft.VisualStudio.CommandBars;

namespace Ide
{
	public sealed class IdeCommandBarControl
	{
		private readonly IdeWindow ide;
		private readonly IdeCommandBar parent;
		private readonly ToolStripItem item;
		private readonly IdeCommandBar popupBar;
		private readonly Action action;

		internal IdeCommandBarControl(IdeWindow ide, IdeCommandBar parent, ToolStripItem item, IdeCommandBar popupBar, Guid group, int id, Action action)
		{
			this.ide = ide;
			this.parent = parent;
			this.item = item;
			this.popupBar = popupBar;
			this.action = action;
			Group = group;
			Id = id;
			Tag = "";
			if (popupBar == null)
				item.Click += delegate { Execute(); };
		}

		// The command the control runs (GUID and number of the command table), or none for the IDE's own items.
		public Guid Group { get; private set; }

		public int Id { get; private set; }

		// The bar of a popup, or null for a button.
		public IdeCommandBar PopupBar
		{
			get { return popupBar; }
		}

		public object Com
		{
			get
			{
				return popupBar != null
					? ComObject.Of(this, typeof(CommandBarPopup), typeof(CommandBarControl))
					: ComObject.Of(this, typeof(_CommandBarButton), typeof(CommandBarButton), typeof(CommandBarControl));
			}
		}

		// Members of EnvDTE CommandBarControl / CommandBarButton / CommandBarPopup the code calls.
		public string Caption
		{
			get { return item.Text; }
			set { item.Text = value; }
		}

		// Without a tooltip of its own a control shows its caption (without the access key), as in the IDE.
		public string TooltipText
		{
			get { return string.IsNullOrEmpty(item.ToolTipText) ? item.Text.Replace("&", "") : item.ToolTipText; }
			set { item.ToolTipText = value; }
		}

		public bool Enabled
		{
			get { return item.Enabled; }
			set { item.Enabled = value; }
		}

		public bool Visible
		{
			get { return item.Available; }
			set { item.Available = value; }
		}

		public string Tag { get; set; }

		public CommandBar Parent
		{
			get { return parent.Com; }
		}

		public CommandBar CommandBar
		{
			get { return popupBar == null ? null : popupBar.Com; }
		}

		// Raised on a click before the control's command runs; a handler may cancel the command.
		public event _CommandBarButtonEvents_ClickEventHandler Click;

		public void Execute()
		{
			bool cancel = false;
			if (Click != null)
				Click((CommandBarButton)Com, ref cancel);
			if (cancel)
				return;
			if (action != null)
				action();
			else if (Group != Guid.Empty)
				ide.ExecCommand(Group, (uint)Id);
		}

		// The button's face becomes the image on the clipboard.
		public void PasteFace()
		{
			if (Clipboard.ContainsImage())
				item.Image = Clipboard.GetImage();
		}

		public void Delete(object Temporary)
		{
			parent.Remove(this, item);
		}
	}
}
