// Stand-in for the IDE (Visual Studio): project document tracking (SVsTrackProjectDocuments): it records the renames projects report.
using System.Collections.Generic;
using Microsoft.VisualStudio.Shell.Interop;

namespace Ide
{
	public sealed class IdeTrackProjectDocuments
	{
		private readonly List<KeyValuePair<string, string>> renames = new List<KeyValuePair<string, string>>();

		// Old and new monikers, in the order reported.
		public IList<KeyValuePair<string, string>> Renames
		{
			get { return renames; }
		}

		public int OnAfterRenameFile(IVsProject pProject, string pszMkOldName, string pszMkNewName, VSRENAMEFILEFLAGS flags)
		{
			renames.Add(new KeyValuePair<string, string>(pszMkOldName, pszMkNewName));
			return 0;
		}
	}
}
