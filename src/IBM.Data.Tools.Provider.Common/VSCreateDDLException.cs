using System;

namespace IBM.Data.Tools.Provider.Common
{
	/// <summary>
	/// Creating a database object failed; DDL is the script that was run.
	/// </summary>
	public class VSCreateDDLException : Exception
	{
		private string ddl;

		public VSCreateDDLException(string message, string ddl) : base(message)
		{
			this.ddl = ddl;
		}

		public string DDL
		{
			get { return ddl; }
			set { ddl = value; }
		}
	}
}
