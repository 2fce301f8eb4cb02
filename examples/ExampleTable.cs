using System.Collections.Generic;
using IBM.Data.Tools.IBMObjects;

namespace Examples
{
	/// <summary>
	/// The object the example designer edits: a table with its column definitions, one per entry
	/// (e.g. "ID INTEGER NOT NULL").
	/// </summary>
	public class ExampleTable : DatabaseObject
	{
		public List<string> Columns = new List<string>();

		public ExampleTable(string schema, string name) : base(schema, name)
		{
		}

		public override Core Clone()
		{
			ExampleTable copy = (ExampleTable)base.Clone();
			copy.Columns = new List<string>(Columns);
			return copy;
		}
	}
}
