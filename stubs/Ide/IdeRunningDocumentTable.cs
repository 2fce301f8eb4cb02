// Stand-in for the IDE (Visual Studio): the running document table (SVsRunningDocumentTable): the open documents by moniker and cookie.
using System;
using Microsoft.VisualStudio;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.Shell.Interop;

namespace Ide
{
	public sealed class IdeRunningDocumentTable
	{
		private readonly IdeWindow ide;
		private readonly Dictionary<uint, Entry> documents = new Dictionary<uint, Entry>();
		private uint lastCookie;

		private sealed class Entry
		{
			internal IdeWindowFrame Frame;
			internal string Moniker;
		}

		internal IdeRunningDocumentTable(IdeWindow ide)
		{
			this.ide = ide;
		}

		public object Com
		{
			get { return ComObject.Of<IVsRunningDocumentTable>(this); }
		}

		internal uint Register(IdeWindowFrame frame, string moniker)
		{
			documents[++lastCookie] = new Entry { Frame = frame, Moniker = moniker };
			return lastCookie;
		}

		internal void Unregister(IdeWindowFrame frame)
		{
			foreach (uint cookie in documents.Where(d => d.Value.Frame == frame).Select(d => d.Key).ToList())
				documents.Remove(cookie);
		}

		// Members of IVsRunningDocumentTable the code calls.
		public int RenameDocument(string pszMkDocumentOld, string pszMkDocumentNew, IntPtr pHier, uint itemidNew)
		{
			// pHier and itemidNew are ignored in this stub, unlike Visual Studio, which moves the
			// entry to that hierarchy and item; here only the moniker changes.
			Entry entry = documents.Values.FirstOrDefault(d => string.Equals(d.Moniker, pszMkDocumentOld, StringComparison.OrdinalIgnoreCase));
			if (entry == null)
				return VSConstants.E_INVALIDARG;
			entry.Moniker = pszMkDocumentNew;
			if (entry.Frame != null)
				entry.Frame.SetProperty((int)__VSFPROPID.VSFPROPID_pszMkDocument, pszMkDocumentNew);
			return 0;
		}
	}
}
