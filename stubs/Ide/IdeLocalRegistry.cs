// Stand-in for the IDE (Visual Studio): the local registry (SLocalRegistry) creating the IDE's own COM classes: text buffers and code windows.
using System;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.TextManager.Interop;

namespace Ide
{
	internal sealed class IdeLocalRegistry
	{
		private const int REGDB_E_CLASSNOTREG = unchecked((int)0x80040154);

		public int CreateInstance(Guid clsid, object punkOuter, ref Guid riid, uint dwFlags, out IntPtr ppvObj)
		{
			object created = null;
			if (clsid == typeof(VsTextBufferClass).GUID)
				created = new IdeTextBuffer().Com;
			else if (clsid == typeof(VsCodeWindowClass).GUID)
				created = new IdeCodeWindow().Com;
			ppvObj = created == null ? IntPtr.Zero : Marshal.GetIUnknownForObject(created);
			return created == null ? REGDB_E_CLASSNOTREG : 0;
		}
	}
}
