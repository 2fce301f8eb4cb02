// Stand-in for the IDE (Visual Studio): the editor registry (SVsRegisterEditors): editor factories by GUID, sited on the IDE when registered.
using System;
using Microsoft.VisualStudio;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.Shell.Interop;

namespace Ide
{
	public sealed class IdeRegisterEditors : IVsRegisterEditors
	{
		private readonly IdeWindow ide;
		private readonly Dictionary<uint, KeyValuePair<Guid, IVsEditorFactory>> editors = new Dictionary<uint, KeyValuePair<Guid, IVsEditorFactory>>();
		private uint lastCookie;

		internal IdeRegisterEditors(IdeWindow ide)
		{
			this.ide = ide;
		}

		public IVsEditorFactory Find(Guid editor)
		{
			return editors.Values.Where(e => e.Key == editor).Select(e => e.Value).FirstOrDefault();
		}

		public int RegisterEditor(ref Guid rguidEditor, IVsEditorFactory pVsPF, out uint pdwCookie)
		{
			pdwCookie = ++lastCookie;
			editors[pdwCookie] = new KeyValuePair<Guid, IVsEditorFactory>(rguidEditor, pVsPF);
			return pVsPF.SetSite(ide.Services);
		}

		public int UnregisterEditor(uint dwCookie)
		{
			return editors.Remove(dwCookie) ? 0 : VSConstants.E_INVALIDARG;
		}
	}
}
