using System;

namespace IBM.Data.Tools.Provider.Common
{
	/// <summary>
	/// A command failed on the database; InnerException is the database's error.
	/// </summary>
	public class VSCommandException : Exception
	{
		public VSCommandException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
