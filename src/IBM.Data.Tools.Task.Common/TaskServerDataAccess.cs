using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Task.Common
{
	/// <summary>
	/// Makes the tasks that change databases on a server; null when the provider cannot do it.
	/// </summary>
	public class TaskServerDataAccess
	{
		public TaskCreateDb createTaskCreateDb(string name, string server, string user, string password, string logMode, VSProvider provider, TaskManager mgr)
		{
			if (provider == null || !provider.DbCreateDropDbSupport())
				return null;
			return new TaskCreateDb(name, server, user, password, logMode, provider, mgr);
		}

		public TaskDropDb createTaskDropDb(string name, string server, string user, string password, VSProvider provider, TaskManager mgr)
		{
			if (provider == null || !provider.DbCreateDropDbSupport())
				return null;
			return new TaskDropDb(name, server, user, password, provider, mgr);
		}
	}
}
