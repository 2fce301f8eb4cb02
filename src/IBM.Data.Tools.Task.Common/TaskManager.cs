using System;
using System.Threading;
using IBM.Data.Tools.Provider.Package.Common;

namespace IBM.Data.Tools.Task.Common
{
	/// <summary>
	/// Runs the package's tasks in the background and tells the user in the output pane when each
	/// starts, ends or fails.
	/// </summary>
	public class TaskManager
	{
		internal void Start(string starting, string done, string failed, Action work)
		{
			VSServiceProvider.OutputManagerInst.AddMessage(starting);
			Thread thread = new Thread(delegate()
			{
				try
				{
					work();
					VSServiceProvider.OutputManagerInst.AddMessage(done);
				}
				catch (Exception e)
				{
					VSServiceProvider.OutputManagerInst.AddMessage(failed + " " + e.Message);
				}
			});
			thread.IsBackground = true;
			thread.Start();
		}
	}
}
