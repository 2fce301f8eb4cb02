// Stand-in for the IDE's ToolWindowPane (Microsoft.VisualStudio.Shell): a pane whose Window the IDE's tool window frame hosts.
using System;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell.Interop;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace Microsoft.VisualStudio.Shell
{
	public class ToolWindowPane : IVsWindowPane
	{
		private IServiceProvider provider;
		private IOleServiceProvider site;

		protected ToolWindowPane(IServiceProvider provider)
		{
			this.provider = provider;
		}

		public virtual IWin32Window Window
		{
			get { return null; }
		}

		public string Caption { get; set; }

		public int BitmapResourceID { get; set; }

		public int BitmapIndex { get; set; }

		public object Frame { get; internal set; }

		internal IServiceProvider Provider
		{
			get { return provider; }
			set { provider = value; }
		}

		public virtual void OnToolWindowCreated()
		{
		}

		protected virtual bool PreProcessMessage(ref Message m)
		{
			Control control = Control.FromChildHandle(m.HWnd);
			return control != null && control.PreProcessMessage(ref m);
		}

		protected virtual object GetService(Type serviceType)
		{
			object service = null;
			if (site != null)
				service = ServiceProvider.QueryService(site, serviceType);
			if (service == null && provider != null)
				service = provider.GetService(serviceType);
			return service;
		}

		int IVsWindowPane.SetSite(IOleServiceProvider psp)
		{
			site = psp;
			return 0;
		}

		/// <summary>
		/// This stub ignores hwndParent and the given bounds and only hands back the handle of
		/// Window. The shell's pane also places its window inside the parent.
		/// </summary>
		int IVsWindowPane.CreatePaneWindow(IntPtr hwndParent, int x, int y, int cx, int cy, out IntPtr hwnd)
		{
			Control control = Window as Control;
			hwnd = control == null ? IntPtr.Zero : control.Handle;
			return control == null ? VSConstants.E_FAIL : VSConstants.S_OK;
		}

		int IVsWindowPane.GetDefaultSize(Microsoft.VisualStudio.OLE.Interop.SIZE[] pSize)
		{
			return VSConstants.E_NOTIMPL;
		}

		int IVsWindowPane.ClosePane()
		{
			IDisposable window = Window as IDisposable;
			if (window != null)
				window.Dispose();
			return VSConstants.S_OK;
		}

		int IVsWindowPane.LoadViewState(Microsoft.VisualStudio.OLE.Interop.IStream pStream)
		{
			return VSConstants.E_NOTIMPL;
		}

		int IVsWindowPane.SaveViewState(Microsoft.VisualStudio.OLE.Interop.IStream pStream)
		{
			return VSConstants.E_NOTIMPL;
		}

		int IVsWindowPane.TranslateAccelerator(Microsoft.VisualStudio.OLE.Interop.MSG[] lpmsg)
		{
			Message m = Message.Create(lpmsg[0].hwnd, (int)lpmsg[0].message, lpmsg[0].wParam, lpmsg[0].lParam);
			return PreProcessMessage(ref m) ? VSConstants.S_OK : VSConstants.E_FAIL;
		}
	}
}
