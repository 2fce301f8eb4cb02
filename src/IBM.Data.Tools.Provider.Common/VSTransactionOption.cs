namespace IBM.Data.Tools.Provider.Common
{
	/// <summary>
	/// Whether VSCommand.GetDataTable runs its query in a transaction of its own.
	/// </summary>
	public enum VSTransactionOption
	{
		None,
		BeginTransaction
	}
}
