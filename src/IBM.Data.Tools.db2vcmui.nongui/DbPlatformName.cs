namespace IBM.Data.Tools.db2vcmui.nongui
{
	/// <summary>
	/// The platform family of a database server: Linux/Unix/Windows, z/OS (server type OS390) or
	/// iSeries (server type AS400).
	/// </summary>
	public enum DbPlatformName
	{
		DB2_LUW,
		DB2_ZOS,
		DB2_ISERIES
	}
}
