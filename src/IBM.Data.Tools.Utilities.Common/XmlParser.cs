using System;
using System.Xml;

namespace IBM.Data.Tools.Utilities.Common
{
	public static class XmlParser
	{
		/// <summary>
		/// Parses xml without fetching external entities. Returns false, with doc null, when the
		/// text is not well-formed XML.
		/// </summary>
		public static bool a(string xml, out XmlDocument doc)
		{
			doc = new XmlDocument();
			doc.XmlResolver = null;
			try
			{
				doc.LoadXml(xml);
				return true;
			}
			catch (XmlException)
			{
				doc = null;
				return false;
			}
		}

		/// <summary>
		/// Returns the value named elementName in the xml fragment: the root's attribute of that
		/// name, else the text of the first element of that name (the root included). Returns ""
		/// when there is none or the fragment does not parse.
		/// </summary>
		public static string a(string xml, string elementName)
		{
			XmlDocument doc;
			if (!a(xml, out doc) || doc.DocumentElement == null)
				return "";
			XmlElement root = doc.DocumentElement;
			if (root.HasAttribute(elementName))
				return root.GetAttribute(elementName);
			if (root.Name == elementName)
				return root.InnerText;
			XmlNode node = root.SelectSingleNode(".//" + elementName);
			return node == null ? "" : node.InnerText;
		}
	}
}
