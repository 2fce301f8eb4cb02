namespace IBM.Data.Tools.IBMObjects
{
	/// <summary>
	/// Kinds of catalog objects; the names are the element names of the member list entries.
	/// </summary>
	public enum DbObjectType
	{
		Table,
		View,
		Column,
		Procedure,
		Function
	}
}
