namespace IBM.Data.Tools.db2vcxml
{
	/// <summary>
	/// Kinds of database object that the wizards export and the project commands name.
	/// </summary>
	public enum ObjectType
	{
		Table,
		View,
		Trigger,
		Index,
		Procedure,
		UDF
	}
}
