// Stand-in for the IDE (Visual Studio): the shell service (SVsShell): loading packages by GUID; only the packages this IDE has loaded are known.
using System;
using Microsoft.VisualStudio.Shell.Interop;

namespace Ide
{
	internal sealed class IdeShell
	{
		private const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);
		private readonly IdeWindow ide;

		internal IdeShell(IdeWindow ide)
		{
			this.ide = ide;
		}

		public int LoadPackage(ref Guid guidPackage, out IVsPackage ppPackage)
		{
			ppPackage = ide.FindPackage(guidPackage);
			return ppPackage == null ? REGDB_E_CLASSNOTREG : 0;
		}
	}
}
