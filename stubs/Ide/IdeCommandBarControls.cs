// Stand-in for the IDE (Visual Studio): the controls of a command bar (EnvDTE CommandBarControls), 1-based as in the IDE.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.CommandBars;

namespace Ide
{
	internal sealed class IdeCommandBarControls
	{
		private readonly IdeCommandBar bar;
		private readonly List<IdeCommandBarControl> controls;

		internal IdeCommandBarControls(IdeCommandBar bar, List<IdeCommandBarControl> controls)
		{
			this.bar = bar;
			this.controls = controls;
		}

		// A new button at the end of the bar, running no command until a click handler is added (Id, Parameter, Before, Temporary are not used here).
		public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
		{
			if (Type is MsoControlType && (MsoControlType)Type != MsoControlType.msoControlButton)
				throw new ArgumentException("This IDE adds buttons only.");
			return (CommandBarControl)bar.AddButton("", Guid.Empty, 0, null).Com;
		}

		public IEnumerator GetEnumerator()
		{
			return controls.Select(c => c.Com).ToList().GetEnumerator();
		}

		public CommandBarControl get_Item(object index)
		{
			string caption = index as string;
			IdeCommandBarControl control = caption != null
				? controls.FirstOrDefault(c => c.Caption.Replace("&", "") == caption.Replace("&", ""))
				: controls[Convert.ToInt32(index) - 1];
			if (control == null)
				throw new ArgumentException("No control " + index + " on the command bar.");
			return (CommandBarControl)control.Com;
		}

		public int Count
		{
			get { return controls.Count; }
		}
	}
}
