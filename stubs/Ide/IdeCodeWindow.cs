// Stand-in for the IDE (Visual Studio): a code window (VsCodeWindow: IVsCodeWindow, IVsCodeWindowEx, IVsWindowPane, IOleCommandTarget) holding one text view on its buffer.
using System;
using Microsoft.VisualStudio;
using System.Windows.Forms;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace Ide
{
	public sealed class IdeCodeWindow
	{
		private IdeTextView view;
		private IOleServiceProvider site;

		public object Com
		{
			get { return ComObject.Of(this, typeof(IVsCodeWindow), typeof(IVsCodeWindowEx), typeof(IVsWindowPane), typeof(IOleCommandTarget)); }
		}

		public IdeTextView View
		{
			get { return view; }
		}

		// Members of IVsCodeWindow / IVsCodeWindowEx the code calls.
		public int Initialize(uint grfCodeWindowBehaviorFlags, VSUSERCONTEXTATTRIBUTEUSAGE usageAuxUserContext, string szNameAuxUserContext, string szValueAuxUserContext, uint InitViewFlags, INITVIEW[] pInitView)
		{
			// Every argument is ignored here and nothing is set up; the text view is only made by
			// SetBuffer.
			return 0;
		}

		public int SetBuffer(IVsTextLines pBuffer)
		{
			IdeTextBuffer buffer = ComObject.TargetOf<IdeTextBuffer>(pBuffer);
			if (buffer == null)
				return VSConstants.E_INVALIDARG;
			if (view == null)
				view = new IdeTextView(buffer);
			else
				view.SetBuffer(buffer);
			return 0;
		}

		public int Close()
		{
			return ClosePane();
		}

		public int GetBuffer(out IVsTextLines ppBuffer)
		{
			ppBuffer = view == null ? null : (IVsTextLines)view.Buffer.Com;
			return 0;
		}

		public int GetPrimaryView(out IVsTextView ppView)
		{
			ppView = view == null ? null : (IVsTextView)view.Com;
			return view == null ? unchecked((int)0x8000FFFF) : 0;
		}

		// Members of IVsWindowPane the code calls: the view's text box is the pane's window.
		public int SetSite(IOleServiceProvider psp)
		{
			site = psp;
			return 0;
		}

		public int CreatePaneWindow(IntPtr hwndParent, int x, int y, int cx, int cy, out IntPtr hwnd)
		{
			Control parent = Control.FromHandle(hwndParent);
			TextBox box = view.Control;
			box.Bounds = new System.Drawing.Rectangle(x, y, cx - x, cy - y);
			if (parent != null)
				parent.Controls.Add(box);
			hwnd = box.Handle;
			return 0;
		}

		public int ClosePane()
		{
			if (view != null)
				view.Control.Dispose();
			return 0;
		}

		public int TranslateAccelerator(MSG[] lpmsg)
		{
			return view.TranslateAccelerator(lpmsg);
		}

		// IOleCommandTarget: the commands go to the view's command chain.
		public int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
		{
			return view.QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText);
		}

		public int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
		{
			return view.Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);
		}
	}
}
