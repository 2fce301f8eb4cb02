using System;
using IBM.Data.Tools.db2vcxml;

namespace IBM.Data.Tools.Utilities.Common
{
	/// <summary>
	/// Object type names in the wizard and project XML. a(ObjectType) gives the file type text
	/// ("TABLE", "VIEW", "TRIGGER", "INDEX", "PROCEDURE", "FUNCTION"); a(string) reads that text
	/// or the enum name, in any case.
	/// </summary>
	public static class ConnectionInfoParser
	{
		private static readonly string[] fileTypes = { "TABLE", "VIEW", "TRIGGER", "INDEX", "PROCEDURE", "FUNCTION" };
		private static readonly ObjectType[] types = { ObjectType.Table, ObjectType.View, ObjectType.Trigger, ObjectType.Index, ObjectType.Procedure, ObjectType.UDF };

		public static ObjectType a(string objectType)
		{
			for (int i = 0; i < types.Length; i++)
			{
				if (string.Compare(objectType, fileTypes[i], true) == 0 || string.Compare(objectType, types[i].ToString(), true) == 0)
					return types[i];
			}
			throw new ArgumentException("Unknown object type: " + objectType);
		}

		public static string a(ObjectType objectType)
		{
			return fileTypes[Array.IndexOf(types, objectType)];
		}
	}
}
