// Stand-in for the IDE (Visual Studio): the last command target of a text view's chain, the view's own editing commands.
using System;
using Microsoft.VisualStudio.OLE.Interop;

namespace Ide
{
	internal sealed class IdeTextViewCommands : IOleCommandTarget
	{
		private readonly IdeTextView view;

		internal IdeTextViewCommands(IdeTextView view)
		{
			this.view = view;
		}

		public int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
		{
			return view.StandardQueryStatus(pguidCmdGroup, prgCmds);
		}

		public int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
		{
			return view.StandardExec(pguidCmdGroup, nCmdID);
		}
	}
}
