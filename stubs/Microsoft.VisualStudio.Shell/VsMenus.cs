// Stand-in for the IDE's VsMenus (Microsoft.VisualStudio.Shell): the shell's main menu command set.
using System;

namespace Microsoft.VisualStudio.Shell
{
	public class VsMenus
	{
		public static Guid guidSHLMainMenu = new Guid("d309f791-903f-11d0-9efc-00a0c911004f");
	}
}
