namespace IBM.Data.Tools.db2vcmui.nongui
{
	/// <summary>
	/// What the program reads from a connection's XML: the platform of its database server.
	/// </summary>
	public class ConnectionInfo
	{
		private DbPlatformName platform;

		public ConnectionInfo(DbPlatformName platform)
		{
			this.platform = platform;
		}

		public DbPlatformName a()
		{
			return platform;
		}
	}
}
