using IBM.Data.Tools.Provider.Common;

namespace IBM.Data.Tools.IBMObjects
{
	/// <summary>
	/// The model object of a database connection: the parent of the database objects that designers
	/// edit. Its name is the connection's name.
	/// </summary>
	public class DataConn : Core
	{
		private readonly VSConnection vsConn;

		internal DataConn(VSConnection vsConn, string connectionName)
		{
			this.vsConn = vsConn;
			Name = connectionName;
		}

		public string ConnectionName
		{
			get { return Name; }
		}

		/// <summary>
		/// The server type the client reports, e.g. DB2/LINUXX8664, OS390 or AS400; the connection
		/// is opened to ask when it is not open.
		/// </summary>
		public string DbPlatformName
		{
			get { return vsConn.ServerType; }
		}

		public string UserName
		{
			get { return vsConn.DefaultUserID; }
		}

		public VSConnection VsConnInst
		{
			get { return vsConn; }
		}
	}
}
