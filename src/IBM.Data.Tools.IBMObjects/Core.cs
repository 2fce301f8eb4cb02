namespace IBM.Data.Tools.IBMObjects
{
	/// <summary>
	/// A model object: a named node under its parent (a database object under its connection).
	/// </summary>
	public class Core
	{
		private Core parent;
		private string name;

		public Core Parent
		{
			get { return parent; }
			set { parent = value; }
		}

		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		/// <summary>
		/// A copy of this object under the same parent.
		/// </summary>
		public virtual Core Clone()
		{
			return (Core)MemberwiseClone();
		}
	}
}
