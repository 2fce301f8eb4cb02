namespace IBM.Data.Tools.IBMObjects
{
	/// <summary>
	/// An XML schema of the schema repository, the object that the create XML schema designer
	/// edits; its Parent is the connection it belongs to.
	/// </summary>
	public class XmlSchemaObject2 : Core
	{
	}
}
