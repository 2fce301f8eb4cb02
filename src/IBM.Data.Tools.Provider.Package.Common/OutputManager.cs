using System;
using Microsoft.VisualStudio.Shell.Interop;

namespace IBM.Data.Tools.Provider.Package.Common
{
	/// <summary>
	/// Messages for the user, in the package's pane of the IDE's output window (made when the first
	/// message comes).
	/// </summary>
	public class OutputManager
	{
		private static readonly Guid paneGuid = new Guid("60ce37a7-2a21-4186-89a2-37d3f8798155");
		private readonly object paneLock = new object();
		private IVsOutputWindowPane pane;

		public void AddMessage(string msg)
		{
			lock (paneLock)
			{
				if (pane == null)
				{
					IVsOutputWindow window = (IVsOutputWindow)Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SVsOutputWindow));
					Guid guid = paneGuid;
					if (window.GetPane(ref guid, out pane) < 0)
					{
						window.CreatePane(ref guid, "Database Tools", 1, 1);
						window.GetPane(ref guid, out pane);
					}
				}
			}
			pane.OutputStringThreadSafe(msg.EndsWith("\n") ? msg : msg + "\n");
		}
	}
}
