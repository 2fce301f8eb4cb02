// Stand-in for the IDE's data view hierarchy accessor (Microsoft.VisualStudio.Data): the Server Explorer node of a
// connection, giving its data connection.
namespace Microsoft.VisualStudio.Data
{
	public class DataViewHierarchyAccessor
	{
		private readonly DataExplorerConnection explorerConnection;

		public DataViewHierarchyAccessor(DataExplorerConnection explorerConnection)
		{
			this.explorerConnection = explorerConnection;
		}

		public DataConnection Connection
		{
			get { return explorerConnection.Connection; }
		}
	}
}
