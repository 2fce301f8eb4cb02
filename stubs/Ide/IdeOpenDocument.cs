// Stand-in for the IDE (Visual Studio): opening documents (SVsUIShellOpenDocument) with a registered editor factory into a document window frame, registered in the running document table.
using System;
using Microsoft.VisualStudio;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell.Interop;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace Ide
{
	internal sealed class IdeOpenDocument
	{
		private readonly IdeWindow ide;

		internal IdeOpenDocument(IdeWindow ide)
		{
			this.ide = ide;
		}

		/// <summary>
		/// The grfOpenSpecific flags are ignored in this stub, unlike Visual Studio, which reads
		/// them (__VSOSPEFLAGS) to choose how the editor is opened; here the editor factory named
		/// by rguidEditorType is always used, and each new document is created with CEF_OPENFILE.
		/// </summary>
		public int OpenSpecificEditor(uint grfOpenSpecific, string pszMkDocument, ref Guid rguidEditorType, string pszPhysicalView, ref Guid rguidLogicalView, string pszOwnerCaption, IVsUIHierarchy pHier, uint itemid, IntPtr punkDocDataExisting, IOleServiceProvider pSPHierContext, out IVsWindowFrame ppWindowFrame)
		{
			ppWindowFrame = null;
			IdeWindowFrame open = ide.Frames.FirstOrDefault(f => f.IsDocument && string.Equals(f.Moniker, pszMkDocument, StringComparison.OrdinalIgnoreCase));
			if (open != null)
			{
				ppWindowFrame = (IVsWindowFrame)open.COM;
				return 0;
			}
			IVsEditorFactory factory = ide.Editors.Find(rguidEditorType);
			if (factory == null)
				return VSConstants.E_INVALIDARG;
			IntPtr viewUnknown, dataUnknown;
			string editorCaption;
			Guid cmdUI;
			int flags;
			int hr = factory.CreateEditorInstance(VSConstants.CEF_OPENFILE, pszMkDocument, pszPhysicalView, pHier, itemid, punkDocDataExisting,
				out viewUnknown, out dataUnknown, out editorCaption, out cmdUI, out flags);
			if (hr < 0)
				return hr;
			object view = Marshal.GetObjectForIUnknown(viewUnknown);
			object data = Marshal.GetObjectForIUnknown(dataUnknown);
			Marshal.Release(viewUnknown);
			Marshal.Release(dataUnknown);

			IdeWindowFrame frame = new IdeWindowFrame(ide, true, (IVsWindowPane)view, editorCaption);
			frame.SetProperties(new Dictionary<__VSFPROPID, object>
			{
				{ __VSFPROPID.VSFPROPID_pszMkDocument, pszMkDocument },
				{ __VSFPROPID.VSFPROPID_DocData, data },
				{ __VSFPROPID.VSFPROPID_Hierarchy, pHier },
				{ __VSFPROPID.VSFPROPID_ItemID, itemid },
				{ __VSFPROPID.VSFPROPID_OwnerCaption, pszOwnerCaption ?? "" },
				{ __VSFPROPID.VSFPROPID_EditorCaption, editorCaption ?? "" },
				{ __VSFPROPID.VSFPROPID_SPProjContext, pSPHierContext }
			});
			frame.SetGuidProperty((int)__VSFPROPID.VSFPROPID_guidEditorType, ref rguidEditorType);
			frame.SetGuidProperty((int)__VSFPROPID.VSFPROPID_CmdUIGuid, ref cmdUI);
			uint cookie = ide.RunningDocuments.Register(frame, pszMkDocument);
			frame.SetProperties(new Dictionary<__VSFPROPID, object> { { __VSFPROPID.VSFPROPID_DocCookie, cookie } });

			// As the IDE does: site the view on its frame, load the document data, make the pane's window, then show the logical view asked for.
			IdeWindow.ErrorCheck(frame.Pane.SetSite((IOleServiceProvider)frame.COM));
			IVsPersistDocData persist = data as IVsPersistDocData;
			if (persist != null)
			{
				persist.OnRegisterDocData(cookie, pHier, itemid);
				IdeWindow.ErrorCheck(persist.LoadDocData(pszMkDocument));
			}
			frame.CreatePaneWindow();
			IVsMultiViewDocumentView multiView = view as IVsMultiViewDocumentView;
			if (multiView != null && rguidLogicalView != Guid.Empty)
				IdeWindow.ErrorCheck(multiView.ActivateLogicalView(ref rguidLogicalView));
			ppWindowFrame = (IVsWindowFrame)frame.COM;
			return 0;
		}
	}
}
