using System;
using System.Xml;

namespace IBM.Data.Tools.db2vcmui.nongui
{
	public static class ConnectionInfoParser
	{
		/// <summary>
		/// Reads a connection's XML (the DATACONNECTION element of VSConnection.GetXml): a PLATFORM
		/// naming OS390 is z/OS, one naming AS400 is iSeries, anything else, or no PLATFORM, is
		/// Linux/Unix/Windows.
		/// </summary>
		public static ConnectionInfo a(string connXml)
		{
			string platform = "";
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			try
			{
				doc.LoadXml(connXml);
				platform = doc.DocumentElement.GetAttribute("PLATFORM").ToUpperInvariant();
			}
			catch (XmlException)
			{
			}
			if (platform.Contains("OS390"))
				return new ConnectionInfo(DbPlatformName.DB2_ZOS);
			if (platform.Contains("AS400"))
				return new ConnectionInfo(DbPlatformName.DB2_ISERIES);
			return new ConnectionInfo(DbPlatformName.DB2_LUW);
		}
	}
}
