using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.Task.Common
{
	/// <summary>
	/// Drops a database on a server. The server, user and password may be empty: the client's own
	/// settings are used then.
	/// </summary>
	public class TaskDropDb
	{
		private readonly string name, server, user, password;
		private readonly VSProvider provider;
		private readonly TaskManager mgr;

		internal TaskDropDb(string name, string server, string user, string password, VSProvider provider, TaskManager mgr)
		{
			this.name = name;
			this.server = server;
			this.user = user;
			this.password = password;
			this.provider = provider;
			this.mgr = mgr;
		}

		public void RunAsync()
		{
			mgr.Start("Dropping database " + name + "...", "Database " + name + " was dropped.", "Dropping database " + name + " failed:",
				delegate { provider.DropDatabase(name, server, user, password); });
		}
	}
}
