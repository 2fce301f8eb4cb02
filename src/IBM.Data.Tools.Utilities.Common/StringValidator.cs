using System;

namespace IBM.Data.Tools.Utilities.Common
{
	/// <summary>
	/// b(s) is true when s holds text: not null and not only white space.
	/// </summary>
	public static class StringValidator
	{
		public static bool b(string s)
		{
			return s != null && s.Trim().Length > 0;
		}
	}
}
