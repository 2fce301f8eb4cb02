// Stand-in for the IDE (Visual Studio): the running document table (SVsRunningDocumentTable): the open documents by moniker and cookie.
using System;
using Microsoft.VisualStudio;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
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
			internal IVsHierarchy Hierarchy;
			internal uint ItemId;
			internal object DocData;
		}

		internal IdeRunningDocumentTable(IdeWindow ide)
		{
			this.ide = ide;
		}

		public object Com
		{
			get { return ComObject.Of<IVsRunningDocumentTable>(this); }
		}

		// Monikers of the open documents.
		public IList<string> Monikers
		{
			get { return documents.Values.Select(d => d.Moniker).ToList(); }
		}

		internal uint Register(IdeWindowFrame frame, string moniker, IVsHierarchy hierarchy, uint itemId, object docData)
		{
			documents[++lastCookie] = new Entry { Frame = frame, Moniker = moniker, Hierarchy = hierarchy, ItemId = itemId, DocData = docData };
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
			Entry entry = documents.Values.FirstOrDefault(d => string.Equals(d.Moniker, pszMkDocumentOld, StringComparison.OrdinalIgnoreCase));
			if (entry == null)
				return VSConstants.E_INVALIDARG;
			entry.Moniker = pszMkDocumentNew;
			// -1 keeps the hierarchy (HIERARCHY_DONTCHANGE).
			if (pHier != new IntPtr(-1) && pHier != IntPtr.Zero)
			{
				entry.Hierarchy = (IVsHierarchy)Marshal.GetObjectForIUnknown(pHier);
				entry.ItemId = itemidNew;
			}
			if (entry.Frame != null)
				entry.Frame.SetProperty((int)__VSFPROPID.VSFPROPID_pszMkDocument, pszMkDocumentNew);
			return 0;
		}
	}
}
