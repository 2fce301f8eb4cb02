using System;
using System.Resources;

namespace IBM.Data.Tools.Utilities.Common
{
	/// <summary>
	/// Loads the package's display strings by key from the string table CNLS.resx.
	/// </summary>
	public static class CNLS
	{
		private static readonly ResourceManager strings = new ResourceManager(typeof(CNLS));

		/// <summary>
		/// The text held under the key; a key the table lacks is handed back as it is.
		/// </summary>
		public static string loadString(string key)
		{
			string text = strings.GetString(key);
			return text == null ? key : text;
		}

		/// <summary>
		/// The text held under the key with {0}, {1}... replaced by the arguments in order.
		/// </summary>
		public static string loadString(string key, string[] args)
		{
			return string.Format(loadString(key), args);
		}
	}
}
