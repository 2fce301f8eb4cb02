// Stand-in for the IDE (Visual Studio): the UI shell (SVsUIShell): tool window frames, the code window's context menu, message boxes, command UI refresh.
using System;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace Ide
{
	public sealed class IdeUIShell
	{
		private const int IDM_VS_CTXT_CODEWIN = 1037;
		private readonly IdeWindow ide;

		internal IdeUIShell(IdeWindow ide)
		{
			this.ide = ide;
		}

		public int CreateToolWindow(uint grfCTW, uint dwToolWindowId, object punkTool, ref Guid rclsidTool, ref Guid rguidPersistenceSlot, ref Guid rguidAutoActivate, IOleServiceProvider psp, string pszCaption, int[] pfDefaultPosition, out IVsWindowFrame ppWindowFrame)
		{
			// In this stub a tool that is not an IVsWindowPane, null included, gives
			// E_NOINTERFACE, whereas Visual Studio creates the pane from rclsidTool when punkTool
			// is null; the creation flags, tool window ID, auto-activate GUID and default position
			// are ignored.
			ppWindowFrame = null;
			IVsWindowPane pane = punkTool as IVsWindowPane;
			if (pane == null)
				return VSConstants.E_NOINTERFACE;
			IdeWindowFrame frame = new IdeWindowFrame(ide, false, pane, pszCaption);
			frame.SetProperties(new System.Collections.Generic.Dictionary<__VSFPROPID, object>
			{
				{ __VSFPROPID.VSFPROPID_GuidPersistenceSlot, rguidPersistenceSlot }
			});
			IdeWindow.ErrorCheck(pane.SetSite((IOleServiceProvider)frame.COM));
			frame.CreatePaneWindow();
			ppWindowFrame = (IVsWindowFrame)frame.COM;
			return 0;
		}

		// The IDE's context menus; the code window's one holds Cut, Copy and Paste, run on the given command target.
		public int ShowContextMenu(uint dwCompRole, ref Guid rclsidActive, int nMenuId, POINTS[] pos, IOleCommandTarget pCmdTrgtActive)
		{
			if (rclsidActive != VsMenus.guidSHLMainMenu || nMenuId != IDM_VS_CTXT_CODEWIN)
				return VSConstants.E_INVALIDARG;
			ContextMenuStrip menu = new ContextMenuStrip();
			foreach (Tuple<string, uint> entry in new[] { Tuple.Create("Cu&t", (uint)VSConstants.VSStd97CmdID.Cut), Tuple.Create("&Copy", (uint)VSConstants.VSStd97CmdID.Copy), Tuple.Create("&Paste", (uint)VSConstants.VSStd97CmdID.Paste) })
			{
				uint id = entry.Item2;
				Guid group = VSConstants.GUID_VSStandardCommandSet97;
				OLECMD[] state = { new OLECMD { cmdID = id } };
				pCmdTrgtActive.QueryStatus(ref group, 1, state, IntPtr.Zero);
				ToolStripItem item = menu.Items.Add(entry.Item1);
				item.Enabled = (state[0].cmdf & (uint)OLECMDF.OLECMDF_ENABLED) != 0;
				item.Click += delegate { Guid g = VSConstants.GUID_VSStandardCommandSet97; pCmdTrgtActive.Exec(ref g, id, 0, IntPtr.Zero, IntPtr.Zero); };
			}
			menu.Closed += delegate { ide.BeginInvoke((Action)menu.Dispose); };
			menu.Show(pos != null && pos.Length > 0 ? new Point(pos[0].x, pos[0].y) : Cursor.Position);
			return 0;
		}
	}
}
