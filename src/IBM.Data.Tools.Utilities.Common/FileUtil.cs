using System;
using System.IO;
using IBM.Data.Tools.db2vcxml;

namespace IBM.Data.Tools.Utilities.Common
{
	/// <summary>
	/// Locations of the connection cache. The cache folder is
	/// &lt;local application data&gt;\IBM\DB2 Tools\cache, one folder per connection below it;
	/// files exported for a connection go to the sibling folder server_files\&lt;connection&gt;.
	/// Paths are joined with backslashes like the rest of the program.
	/// </summary>
	public static class FileUtil
	{
		/// <summary>
		/// Returns the cache folder, created first when create is true; "" when it cannot be
		/// created.
		/// </summary>
		public static string getDefaultCacheLocation(bool create)
		{
			string location = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\IBM\\DB2 Tools\\cache";
			try
			{
				if (create && !Directory.Exists(location))
					Directory.CreateDirectory(location);
			}
			catch (IOException)
			{
				return "";
			}
			catch (UnauthorizedAccessException)
			{
				return "";
			}
			return location;
		}

		/// <summary>
		/// Replaces every character that a file name may not hold on any platform with '_', e.g.
		/// "DB:SAMPLE/1" becomes "DB_SAMPLE_1".
		/// </summary>
		public static void fixNameToFileFriendly(ref string name)
		{
			if (name == null)
				return;
			char[] bad = "\\/:*?\"<>|".ToCharArray();
			foreach (char c in Path.GetInvalidFileNameChars())
				name = name.Replace(c, '_');
			foreach (char c in bad)
				name = name.Replace(c, '_');
		}

		/// <summary>
		/// Makes sure the cache folder of the connection and its server_files folder exist,
		/// creating them when create is true. Returns whether both exist afterwards.
		/// </summary>
		public static bool createCacheLocation(bool create, string connName)
		{
			string location = getDefaultCacheLocation(create);
			if (!StringValidator.b(location) || !StringValidator.b(connName))
				return false;
			fixNameToFileFriendly(ref connName);
			string connFolder = location + "\\" + connName;
			string serverFiles = location.Substring(0, location.LastIndexOf("\\")) + "\\server_files\\" + connName;
			try
			{
				if (create)
				{
					Directory.CreateDirectory(connFolder);
					Directory.CreateDirectory(serverFiles);
				}
			}
			catch (IOException)
			{
				return false;
			}
			catch (UnauthorizedAccessException)
			{
				return false;
			}
			return Directory.Exists(connFolder) && Directory.Exists(serverFiles);
		}

		/// <summary>
		/// Creates a new file in dir named prefix + number + suffix + ".sql", taking the lowest
		/// number from 1 whose file does not exist yet; an empty prefix becomes the object type's
		/// name in lower case, e.g. "ibmdbtbl1_tmp.sql" or "trigger3_tmp.sql". Returns false,
		/// with fs null, when no file could be created.
		/// </summary>
		public static bool createUniqueFile(string dir, ObjectType objType, string prefix, string suffix, out FileStream fs)
		{
			fs = null;
			if (!StringValidator.b(prefix))
				prefix = objType.ToString().ToLower();
			for (int i = 1; i < 100000; i++)
			{
				string fileName = dir + "\\" + prefix + i.ToString() + suffix + ".sql";
				if (File.Exists(fileName))
					continue;
				try
				{
					fs = new FileStream(fileName, FileMode.CreateNew, FileAccess.Write);
					return true;
				}
				catch (IOException)
				{
					if (!Directory.Exists(dir))
						return false;
				}
			}
			return false;
		}
	}
}
