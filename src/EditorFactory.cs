/*
 * Creates and opens designer document windows in the Visual Studio shell. OpenTheDesigner
 * registers a FenveRa designer in the virtual project hierarchy, keeps it in the designer field
 * and asks the shell to open it with this factory's GUID. CreateEditorInstance then builds a
 * MultiViewEditor that serves as both document view and document data, and links it to that
 * designer. The designer field must be set before CreateEditorInstance runs, because that method
 * reads it first.
 */
namespace IBM.Data.Tools.GUI.Designers
{
	using System;
	using System.Runtime.InteropServices;
	using System.ComponentModel.Design;
	using System.Diagnostics;
	using System.Globalization;
	using Microsoft.VisualStudio.Shell.Interop;
	using Microsoft.VisualStudio.OLE.Interop;
	using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
	using Microsoft.VisualStudio;

	[GuidAttribute("6ABE3BE6-9870-427e-843B-9B1F7DCD54CF")]
	public class EditorFactory : IVsEditorFactory
	{
		private IOleServiceProvider serviceProvider = null;
		/// <summary>
		/// Reference to the package.
		/// </summary>
		private MireRio package = null;

		/// <summary>
		/// Assigned in OpenTheDesigner and read by CreateEditorInstance, which needs it non-null.
		/// </summary>
		internal IBM.Data.Tools.GUI.Designers.FenveRa designer;
		/// <summary>
		/// Copied from the designer's inTestMode flag; when true, OpenTheDesigner leaves the opened
		/// frame hidden.
		/// </summary>
		internal bool isActiveViewOpen = false;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="pkg">parent package</param>
		public EditorFactory(MireRio pkg)
		{
			Trace.WriteLine(string.Format(CultureInfo.CurrentCulture, "Entering {0} constructor", this.ToString()));

			// Store the package
			package = pkg;
		}

		public int SetSite(Microsoft.VisualStudio.OLE.Interop.IServiceProvider psp)
		{
			// OpenTheDesigner does not use this field; it fetches its own provider from
			// MireRio.Instance into a local of the same name.
			this.serviceProvider = psp;
			return VSConstants.S_OK;
		}

		public int MapLogicalView(ref Guid rguidLogicalView, out string pbstrPhysicalView)
		{
			// Every logical view maps to the empty physical view name, that is, the default view.
			pbstrPhysicalView = "";  // initialize output parameter
			return VSConstants.S_OK;
		}

		public int Close()
		{
			return VSConstants.S_OK;
		}
		/// <summary>
		/// Create an instance of the designer document
		/// </summary>
		/// <param name="grfCreateDoc"></param>
		/// <param name="pszMkDocument"></param>
		/// <param name="pszPhysicalView"></param>
		/// <param name="pvHier"></param>
		/// <param name="itemid"></param>
		/// <param name="punkDocDataExisting"></param>
		/// <param name="ppunkDocView"></param>
		/// <param name="ppunkDocData"></param>
		/// <param name="pbstrEditorCaption"></param>
		/// <param name="pguidCmdUI"></param>
		/// <param name="pgrfCDW"></param>
		/// <returns></returns>
		public int CreateEditorInstance(uint grfCreateDoc, string pszMkDocument,
			string pszPhysicalView, IVsHierarchy pvHier, uint itemid,
			System.IntPtr punkDocDataExisting,
			out System.IntPtr ppunkDocView, out System.IntPtr ppunkDocData,
			out string pbstrEditorCaption, out Guid pguidCmdUI, out int pgrfCDW)
		{
			// Initialize output parameters
			ppunkDocView = IntPtr.Zero;
			// Every out parameter is assigned before any early return, as C# requires; the command
			// UI GUID comes from designer.FactoryID.
			ppunkDocData = IntPtr.Zero;
			pguidCmdUI = new Guid(designer.FactoryID);
			pgrfCDW = 0;
			pbstrEditorCaption = "";
			// Validate inputs
			if ((grfCreateDoc & (VSConstants.CEF_OPENFILE | VSConstants.CEF_SILENT)) == 0)
			{
				// Refused when neither CEF_OPENFILE nor CEF_SILENT is set: a grfCreateDoc of 0
				// fails, and either bit alone passes.
				return VSConstants.E_INVALIDARG;
			}
			if (punkDocDataExisting != IntPtr.Zero)
			{
				// Existing document data is never reused, so a new MultiViewEditor always supplies
				// both view and data.
				return VSConstants.VS_E_INCOMPATIBLEDOCDATA;
			}

			// Create the Document (editor)
			MultiViewEditor multiViewEditor = new MultiViewEditor();
			// The same object is returned as view and as data, and each call yields its own
			// IUnknown reference.
			ppunkDocView = Marshal.GetIUnknownForObject(multiViewEditor);
			ppunkDocData = Marshal.GetIUnknownForObject(multiViewEditor);
			// The links run both ways: the editor knows its factory and designer, and the designer
			// records the editor as its owner.
			multiViewEditor.editorFactory = this;
			multiViewEditor.designer = designer;
			this.designer.m_multiViewEditorOwner = multiViewEditor;
			return VSConstants.S_OK;
		}

		public void OpenTheDesigner(FenveRa des)
		{
			if (des == null || des.CurrentActiveView == null)
			{
				return;
			}

			isActiveViewOpen = des.inTestMode;

			IVsWindowFrame windowFrame = null;
			IVsUIShellOpenDocument documentOpener = (IVsUIShellOpenDocument)MireRio.Instance.GetService(typeof(IVsUIShellOpenDocument));
			IOleServiceProvider serviceProvider = (IOleServiceProvider)MireRio.Instance.GetService(typeof(IOleServiceProvider));
			Guid editorFactoryGuid = EditorGuids.EditorFactoryGuid;
			Guid commandUIGuid = EditorGuids.DesignViewGuid;
			int hr;

			// An initialized designer is opened within a solution, so an empty one is created when
			// none is open.
			if (des.isInitialized)
			{
				IVsSolution solution = (IVsSolution)MireRio.Instance.GetService(typeof(SVsSolution));
				object solutionOpen;
				hr = solution.GetProperty((int)__VSPROPID.VSPROPID_IsSolutionOpen, out solutionOpen);
				if ((bool)solutionOpen == false)
				{
					hr = solution.CreateSolution(string.Empty, string.Empty, 4 /*SHOWSAVEBEFORECLOSE*/);
				}
			}

			// Stored before OpenSpecificEditor, because CreateEditorInstance reads designer when
			// the shell calls back into the factory.
			this.designer = des;

			string physicalView = "";
			// RegisterDesigner overwrites this with the item id that the hierarchy assigns to the
			// designer.
			uint itemId = 0xffffffff; //VSITEMID_ROOT;
			string documentMoniker = des.Moniker;

			IBM.Data.Tools.GUI.Designers.VirtualProjectHierarchy projectHierarchy = (
				IBM.Data.Tools.GUI.Designers.VirtualProjectHierarchy)MireRio.Instance.GetService(typeof(
				IBM.Data.Tools.GUI.Designers.VirtualProjectHierarchy));

			IVsUIHierarchy root = projectHierarchy;
			// The returned item id ties the document to the virtual hierarchy, and a failing
			// HRESULT is raised as an exception before anything opens.
			hr = projectHierarchy.RegisterDesigner(des, out itemId);
			Microsoft.VisualStudio.ErrorHandler.ThrowOnFailure(hr);

			hr = documentOpener.OpenSpecificEditor(
					0, // flags
					documentMoniker, // full document path
					ref editorFactoryGuid,	// editor factory
					null,	// Optional: relative path to project containing file
					ref commandUIGuid, // logical view
					physicalView,	// physical view
					root, // hierarchy for document
					itemId, // itemid for document
					IntPtr.Zero, // registered document data external to IVsPersistDocData
					serviceProvider, // service provider for document
					out windowFrame); // document window frame
			// On success the frame inherits key bindings and is shown unless test mode was set. On
			// failure the frame setup is skipped and the next call throws.
			if (Microsoft.VisualStudio.ErrorHandler.Succeeded(hr))
			{
				windowFrame.SetGuidProperty(
					(int)__VSFPROPID.VSFPROPID_InheritKeyBindings,
					ref EditorGuids.HierarchyPropertyGuid);

				if (isActiveViewOpen == false)
				{
					windowFrame.Show();
				}
			}
			Microsoft.VisualStudio.ErrorHandler.ThrowOnFailure(hr);
		}
	}
}
