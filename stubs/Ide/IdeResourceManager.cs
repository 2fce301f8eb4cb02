// Stand-in for the IDE (Visual Studio): the resource manager (SVsResourceManager): strings from a loaded package's resources.
using System;
using Microsoft.VisualStudio;
using System.Globalization;
using System.Resources;

namespace Ide
{
	internal sealed class IdeResourceManager
	{
		private readonly IdeWindow ide;

		internal IdeResourceManager(IdeWindow ide)
		{
			this.ide = ide;
		}

		// culture -1 is the IDE's UI culture.
		public int LoadResourceString(ref Guid guidPackage, int culture, string pszResourceName, out string pbstrValue)
		{
			Microsoft.VisualStudio.Shell.Package package = ide.FindPackage(guidPackage);
			pbstrValue = package == null ? null : new ResourceManager(package.GetType()).GetString(pszResourceName, culture == -1 ? CultureInfo.CurrentUICulture : new CultureInfo(culture));
			return pbstrValue == null ? VSConstants.E_INVALIDARG : 0;
		}
	}
}
