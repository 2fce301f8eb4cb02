/*
 * Sits in an editor text view's command chain to show a custom context menu on right click. It
 * also reports one command as enabled. Every other command and query is passed to the next target
 * in the chain.
 */
using System;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.TextManager.Interop;
using IOleCommandTarget = Microsoft.VisualStudio.OLE.Interop.IOleCommandTarget;
using OLECMD = Microsoft.VisualStudio.OLE.Interop.OLECMD;
using OLECMDF = Microsoft.VisualStudio.OLE.Interop.OLECMDF;
using POINTS = Microsoft.VisualStudio.Shell.Interop.POINTS;
using IVsUIShell = Microsoft.VisualStudio.Shell.Interop.IVsUIShell;
using SVsUIShell = Microsoft.VisualStudio.Shell.Interop.SVsUIShell;
using VsMenus = Microsoft.VisualStudio.Shell.VsMenus;
using Point = System.Drawing.Point;

namespace IBM.Data.Tools.GUI.Designers
{
    internal class TextViewCommandFilter : IOleCommandTarget
  {
    private IVsTextView txtView;
    /// <summary>
    /// The next target returned when this filter is added; unhandled commands must go to it so the
    /// editor keeps its normal behaviour.
    /// </summary>
    private IOleCommandTarget nextTarget;
    
    public TextViewCommandFilter(IVsTextView txtViewAdapter)
    {
      this.txtView = txtViewAdapter;
      this.txtView.AddCommandFilter(this,out nextTarget);
    }
    
    /// <summary>
    /// Takes this filter out of the view's chain, after which right clicks reach the view's own
    /// handling.
    /// </summary>
    public void Detach()
    {
      txtView.RemoveCommandFilter(this);
    }
    
    #region IOleCommandTarget Members
    
    public int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
    {
        // Command 102 of the editor command set is the right click in the SQL editor. The SQL
        // context menu is shown at the cursor, and the command is not forwarded.
        if (pguidCmdGroup == VSConstants.VSStd2K && nCmdID == 102) //mouse right click on SQL Editor
        {
            IVsUIShell vsUIShell = (IVsUIShell)MireRio.Instance.GetService(typeof(SVsUIShell));
            Point cp = System.Windows.Forms.Cursor.Position;
            POINTS[] pts = new POINTS[1];
            // The cursor's screen coordinates are cast to short as POINTS requires, so values
            // outside the short range wrap.
            pts[0].x = (short)cp.X;
            pts[0].y = (short)cp.Y;
            Guid menuGroup = VsMenus.guidSHLMainMenu;
            // This filter is passed as the command target, so the menu's commands come back
            // through its Exec and QueryStatus.
            vsUIShell.ShowContextMenu(0, ref menuGroup, 1037, pts, this); //SQL context menu
            return VSConstants.S_OK;
        }

        return nextTarget.Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);
    }
    
    public int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
    {
      // Only the first entry of prgCmds is checked. When it matches, it is marked enabled and the
      // call returns without going to the next target.
      if (pguidCmdGroup == EditorGuids.EditorGuid34 && prgCmds[0].cmdID == 4)
      {
        prgCmds[0].cmdf = (uint)OLECMDF.OLECMDF_ENABLED;
        return VSConstants.S_OK;
      }
      return nextTarget.QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText);
    }
    #endregion
  }
}
