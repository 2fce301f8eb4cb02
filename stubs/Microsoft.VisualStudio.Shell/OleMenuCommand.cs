// Stand-in for the IDE's OleMenuCommand (Microsoft.VisualStudio.Shell): a menu command with a status handler and a parameters description.
using System;
using System.ComponentModel.Design;

namespace Microsoft.VisualStudio.Shell
{
	public class OleMenuCommand : MenuCommand
	{
		private readonly EventHandler beforeQueryStatus;

		public OleMenuCommand(EventHandler invokeHandler, EventHandler changeHandler, CommandID id)
			: this(invokeHandler, changeHandler, null, id)
		{
		}

		public OleMenuCommand(EventHandler invokeHandler, EventHandler changeHandler, EventHandler beforeQueryStatus, CommandID id)
			: base(invokeHandler, id)
		{
			if (changeHandler != null)
				CommandChanged += changeHandler;
			this.beforeQueryStatus = beforeQueryStatus;
		}

		public string ParametersDescription { get; set; }

		// Status as the IDE asks it before it shows the command: the handler may set Visible, Enabled, Supported.
		public override int OleStatus
		{
			get
			{
				if (beforeQueryStatus != null)
					beforeQueryStatus(this, EventArgs.Empty);
				return base.OleStatus;
			}
		}
	}
}
