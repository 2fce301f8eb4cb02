// Stand-in for the IDE (Visual Studio): the help context monitor (SVsMonitorUserContext), making empty user contexts.
using Microsoft.VisualStudio.Shell.Interop;

namespace Ide
{
	internal sealed class IdeMonitorUserContext
	{
		public int CreateEmptyContext(out IVsUserContext ppContext)
		{
			ppContext = new IdeUserContext().Com;
			return 0;
		}
	}
}
