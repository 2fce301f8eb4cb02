using System;
using IBM.Data.Tools.GUI.Designers;
using IBM.Data.Tools.Task.Common;
using IBM.Data.Tools.db2vcmui;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace IBM.Data.Tools.Provider.Package.Common
{
	/// <summary>
	/// The IDE's services for the package's own code: the output pane, the background tasks, the
	/// help, services by GUID through the package's site, and the registry root of the product.
	/// </summary>
	public static class VSServiceProvider
	{
		private static readonly OutputManager outputManager = new OutputManager();
		private static readonly TaskManager taskManager = new TaskManager();

		public static OutputManager OutputManagerInst
		{
			get { return outputManager; }
		}

		public static TaskManager TaskManagerInst
		{
			get { return taskManager; }
		}

		/// <summary>
		/// The registry root the package is registered under.
		/// </summary>
		public static string RegistryRootProductInstall
		{
			get { return ((DefaultRegistryRootAttribute)Attribute.GetCustomAttribute(typeof(MireRio), typeof(DefaultRegistryRootAttribute))).Root; }
		}

		/// <summary>
		/// The IDE's help system shows the topics of the keyword; without one the user is told.
		/// </summary>
		public static void HelpDisplayHelpFromKeyword(string keyword)
		{
			IVsHelpSystem help = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SVsHelpService)) as IVsHelpSystem;
			if (help == null || help.KeywordSearch(keyword, IntPtr.Zero, IntPtr.Zero) < 0)
				System.Windows.Forms.MessageBox.Show("No help is installed for " + keyword + ".", "Help");
		}

		/// <summary>
		/// The service with the GUID from the package's site; null when the IDE does not offer it.
		/// </summary>
		public static object GetService(Guid guid)
		{
			return ServiceLocator.GetService(Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(IOleServiceProvider)) as IOleServiceProvider, guid);
		}
	}
}
