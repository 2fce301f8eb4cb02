using System.Xml;

namespace IBM.Data.Tools.IBMObjects
{
	/// <summary>
	/// One entry of a member list: an element named after its DbObjectType whose child elements
	/// hold the catalog fields (TABNAME, COLNAME, PROCNAME, FUNCNAME, REMARKS).
	/// </summary>
	public class XMLNode
	{
		private XmlNode node;

		public XMLNode(XmlNode node)
		{
			this.node = node;
		}

		public XmlNode getChild()
		{
			return node;
		}
	}
}
