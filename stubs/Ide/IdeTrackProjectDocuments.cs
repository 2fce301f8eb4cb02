// Stand-in for the IDE (Visual Studio): project document tracking (SVsTrackProjectDocuments): projects report their renames; nothing here reads them.
using Microsoft.VisualStudio.Shell.Interop;

namespace Ide
{
	public sealed class IdeTrackProjectDocuments
	{
		public int OnAfterRenameFile(IVsProject pProject, string pszMkOldName, string pszMkNewName, VSRENAMEFILEFLAGS flags)
		{
			return 0;
		}
	}
}
