namespace IBM.Data.Tools.db2vcxml
{
	/// <summary>
	/// Element names of the connection cache XML.
	/// </summary>
	public enum CacheElem
	{
		CONNECTION_NAME,
		ONMASTER,
		SCHEMAINFO,
		TIMESTAMP
	}
}
