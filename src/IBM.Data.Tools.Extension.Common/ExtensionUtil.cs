using IBM.Data.Tools.Provider.Package.Common;

namespace IBM.Data.Tools.Extension.Common
{
	/// <summary>
	/// Where the package's own files are: its designer list, language files and designer
	/// assemblies all lie in the package's install folder.
	/// </summary>
	public static class ExtensionUtil
	{
		public static string ToolsVSNetLocation
		{
			get { return VSHelperFncs.GetToolsInstallPath(); }
		}

		public static string ToolsLocation
		{
			get { return VSHelperFncs.GetToolsInstallPath(); }
		}
	}
}
