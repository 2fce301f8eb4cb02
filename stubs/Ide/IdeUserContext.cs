// Stand-in for the IDE (Visual Studio): the help user context (SVsMonitorUserContext, IVsUserContext): the active window's owner keeps attributes such as the F1 keyword in it; the stand-in shows no help, so nothing reads them.
using Microsoft.VisualStudio.Shell.Interop;

namespace Ide
{
	public sealed class IdeUserContext
	{
		private uint lastCookie;

		public IVsUserContext Com
		{
			get { return ComObject.Of<IVsUserContext>(this); }
		}

		public int AddAttribute(VSUSERCONTEXTATTRIBUTEUSAGE usage, string szName, string szValue)
		{
			return 0;
		}

		public int RemoveAttribute(string szName, string szValue)
		{
			return 0;
		}

		public int SetDirty(int fDirty)
		{
			return 0;
		}

		public int AdviseUpdate(IVsUserContextUpdate pUpdate, out uint pdwCookie)
		{
			pdwCookie = ++lastCookie;
			return 0;
		}

		public int UnadviseUpdate(uint dwCookie)
		{
			return 0;
		}
	}
}
