using System.Text.RegularExpressions;

namespace IBM.Data.Tools.Utilities.Common
{
	/// <summary>
	/// Writes a name as the catalog (model) holds it in the form SQL text needs: an ordinary
	/// identifier (upper case letters, digits, _, #, @, $, not starting with a digit) stays as it is,
	/// any other name is delimited with double quotes, inner quotes doubled.
	/// </summary>
	public static class SQLIdentifierFormatter
	{
		private static readonly Regex ordinaryIdentifier = new Regex(@"^[A-Z_#@$][A-Z0-9_#@$]*$");

		public static string FormatModelIdentifier(string id)
		{
			return FormatModelIdentifier(id, FormatFlags.None);
		}

		public static string FormatModelIdentifier(string id, FormatFlags flags)
		{
			if (id == null || id.Length == 0)
				return id;
			if (ordinaryIdentifier.IsMatch(id))
				return id;
			return "\"" + id.Replace("\"", "\"\"") + "\"";
		}
	}
}
