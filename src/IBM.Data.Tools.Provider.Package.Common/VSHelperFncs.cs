using System;
using System.IO;

namespace IBM.Data.Tools.Provider.Package.Common
{
	public static class VSHelperFncs
	{
		/// <summary>
		/// The folder the package is installed in: the folder its assembly was loaded from (its code
		/// base, not a shadow copy), where the files it ships lie beside it.
		/// </summary>
		public static string GetToolsInstallPath()
		{
			return Path.GetDirectoryName(new Uri(typeof(VSHelperFncs).Assembly.CodeBase).LocalPath);
		}
	}
}
