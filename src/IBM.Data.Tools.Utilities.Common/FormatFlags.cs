namespace IBM.Data.Tools.Utilities.Common
{
	/// <summary>
	/// Options of a connection for writing catalog names into SQL text; None applies the default
	/// rules of SQLIdentifierFormatter.
	/// </summary>
	[System.Flags]
	public enum FormatFlags
	{
		None = 0
	}
}
