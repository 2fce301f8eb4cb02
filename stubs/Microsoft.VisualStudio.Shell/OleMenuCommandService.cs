// Stand-in for the IDE's OleMenuCommandService (Microsoft.VisualStudio.Shell): the package's menu command service, which answers the IDE's command routing (IOleCommandTarget); keeps the order of its commands so the IDE can list them.
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using Microsoft.VisualStudio.OLE.Interop;

namespace Microsoft.VisualStudio.Shell
{
	public class OleMenuCommandService : MenuCommandService, IOleCommandTarget
	{
		private readonly List<MenuCommand> commands = new List<MenuCommand>();

		public OleMenuCommandService(System.IServiceProvider serviceProvider)
			: base(serviceProvider)
		{
		}

		public IList<MenuCommand> Commands
		{
			get { return commands.AsReadOnly(); }
		}

		public override void AddCommand(MenuCommand command)
		{
			base.AddCommand(command);
			commands.Add(command);
		}

		public override void RemoveCommand(MenuCommand command)
		{
			base.RemoveCommand(command);
			commands.Remove(command);
		}

		int IOleCommandTarget.QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
		{
			for (uint i = 0; i < cCmds; i++)
			{
				MenuCommand command = FindCommand(new CommandID(pguidCmdGroup, (int)prgCmds[i].cmdID));
				if (command == null)
					return (int)Constants.OLECMDERR_E_NOTSUPPORTED;
				// OleStatus runs the command's before-query-status handler and reports Supported/Enabled/Visible/Checked.
				prgCmds[i].cmdf = (uint)command.OleStatus;
				if ((prgCmds[i].cmdf & (uint)OLECMDF.OLECMDF_SUPPORTED) == 0)
					return (int)Constants.OLECMDERR_E_NOTSUPPORTED;
			}
			return VSConstants.S_OK;
		}

		int IOleCommandTarget.Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
		{
			MenuCommand command = FindCommand(new CommandID(pguidCmdGroup, (int)nCmdID));
			if (command == null)
				return (int)Constants.OLECMDERR_E_NOTSUPPORTED;
			command.Invoke();
			return VSConstants.S_OK;
		}
	}
}
