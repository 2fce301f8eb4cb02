using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Task.Common
{
	/// <summary>
	/// Creates a database on a server. The server, user and password may be empty: the client's own
	/// settings are used then.
	/// </summary>
	public class TaskCreateDb
	{
		private readonly string name, server, user, password, logMode;
		private readonly VSProvider provider;
		private readonly TaskManager mgr;

		internal TaskCreateDb(string name, string server, string user, string password, string logMode, VSProvider provider, TaskManager mgr)
		{
			this.name = name;
			this.server = server;
			this.user = user;
			this.password = password;
			this.logMode = logMode;
			this.provider = provider;
			this.mgr = mgr;
		}

		public void RunAsync()
		{
			mgr.Start("Creating database " + name + " (logging: " + logMode + ")...", "Database " + name + " was created.", "Creating database " + name + " failed:",
				delegate { provider.CreateDatabase(name, server, user, password); });
		}
	}
}
