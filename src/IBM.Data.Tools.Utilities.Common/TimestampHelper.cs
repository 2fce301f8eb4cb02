using System;
using System.Globalization;

namespace IBM.Data.Tools.Utilities.Common
{
	public static class TimestampHelper
	{
		/// <summary>
		/// The current local date and time in the user's culture, for status texts.
		/// </summary>
		public static string a()
		{
			return DateTime.Now.ToString(CultureInfo.CurrentCulture);
		}
	}
}
