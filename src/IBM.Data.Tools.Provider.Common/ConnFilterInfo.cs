using System.Data;
using System.Xml;

namespace IBM.Data.Tools.Provider.Common
{
	/// <summary>
	/// The filters of a Server Explorer connection, from the FILTER element of its XML: the schema
	/// filter (prefixes separated by spaces) and a name prefix per folder. FolderOptions.Tables[0]
	/// has the columns CONNECTION, FOLDER and FILTER.
	/// </summary>
	public class ConnFilterInfo
	{
		private readonly DataSet folderOptions = new DataSet("FOLDEROPTIONS");
		private readonly string schemaFilter;

		internal ConnFilterInfo(string connectionName, XmlElement filter)
		{
			DataTable folders = folderOptions.Tables.Add("FOLDER");
			folders.Columns.Add("CONNECTION");
			folders.Columns.Add("FOLDER");
			folders.Columns.Add("FILTER");
			foreach (XmlElement folder in filter.SelectNodes("FOLDER"))
				folders.Rows.Add(connectionName, folder.GetAttribute("NAME"), folder.GetAttribute("VALUE"));
			schemaFilter = filter.GetAttribute("SCHEMA");
		}

		public DataSet FolderOptions
		{
			get { return folderOptions; }
		}

		public string SchemaFilter
		{
			get { return schemaFilter; }
		}

		internal XmlElement ToXml()
		{
			XmlDocument doc = new XmlDocument();
			XmlElement filter = doc.CreateElement(VSConnection.FilterElement);
			filter.SetAttribute("SCHEMA", schemaFilter);
			foreach (DataRow row in folderOptions.Tables[0].Rows)
			{
				XmlElement folder = doc.CreateElement("FOLDER");
				folder.SetAttribute("NAME", row["FOLDER"].ToString());
				folder.SetAttribute("VALUE", row["FILTER"].ToString());
				filter.AppendChild(folder);
			}
			return filter;
		}
	}
}
