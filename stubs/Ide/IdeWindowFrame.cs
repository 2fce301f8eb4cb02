// Stand-in for the IDE (Visual Studio): a window frame (IVsWindowFrame) holding a document view (a tab) or a tool window pane (a docked tab, or a form of its own when floating); also the service provider it sites its pane on.
using System;
using Microsoft.VisualStudio;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell.Interop;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace Ide
{
	public sealed class IdeWindowFrame
	{
		private readonly IdeWindow ide;
		private readonly Dictionary<int, object> properties = new Dictionary<int, object>();
		private readonly Dictionary<int, Guid> guidProperties = new Dictionary<int, Guid>();
		private readonly Panel host = new Panel { Dock = DockStyle.Fill };
		private Form floating;
		private bool closed;

		internal IdeWindowFrame(IdeWindow ide, bool isDocument, IVsWindowPane pane, string caption)
		{
			this.ide = ide;
			IsDocument = isDocument;
			Pane = pane;
			Page = new TabPage(caption ?? "");
			Page.Controls.Add(host);
			properties[(int)__VSFPROPID.VSFPROPID_Type] = isDocument ? 1 : 2;
			properties[(int)__VSFPROPID.VSFPROPID_Caption] = caption ?? "";
			if (pane != null)
				properties[(int)__VSFPROPID.VSFPROPID_DocView] = pane;
			ide.AddFrame(this);
		}

		public bool IsDocument { get; private set; }

		internal Panel Host
		{
			get { return host; }
		}

		public IVsWindowPane Pane { get; private set; }

		// The text document shown, for a file opened in the IDE's text editor.
		public IdeDteDocument Document { get; internal set; }

		public TabPage Page { get; private set; }

		// The control the pane created (CreatePaneWindow), hosted in this frame.
		public Control Content { get; private set; }

		public object DocView
		{
			get { return Pane; }
		}

		public object DocData
		{
			get { return Property(__VSFPROPID.VSFPROPID_DocData); }
		}

		public string Moniker
		{
			get { return Property(__VSFPROPID.VSFPROPID_pszMkDocument) as string; }
		}

		public string Caption
		{
			get { return Page.Text; }
		}

		public bool IsFloating
		{
			get { return floating != null; }
			set
			{
				if (value == IsFloating)
					return;
				if (value)
				{
					floating = new Form { Text = Caption, Owner = ide, StartPosition = FormStartPosition.Manual, ShowInTaskbar = false, Bounds = new Rectangle(ide.Left + 100, ide.Top + 100, 600, 600) };
					ide.HideFrame(this);
					floating.Controls.Add(host);
					floating.FormClosing += (s, e) => { if (e.CloseReason == CloseReason.UserClosing) { e.Cancel = true; CloseFrame(0); } };
					floating.Show(ide);
				}
				else
				{
					Page.Controls.Add(host);
					Form form = floating;
					floating = null;
					form.Dispose();
					ide.ShowFrame(this);
				}
			}
		}

		// Bounds of the floating form, or of the tab when docked.
		public Rectangle Bounds
		{
			get { return floating != null ? floating.Bounds : Page.RectangleToScreen(Page.ClientRectangle); }
			set
			{
				if (floating != null)
					floating.Bounds = value;
			}
		}

		public object COM
		{
			get { return ComObject.Of(this, typeof(IVsWindowFrame), typeof(IOleServiceProvider)); }
		}

		internal object Property(__VSFPROPID id)
		{
			object value;
			return properties.TryGetValue((int)id, out value) ? value : null;
		}

		internal void SetProperties(IDictionary<__VSFPROPID, object> values)
		{
			foreach (KeyValuePair<__VSFPROPID, object> value in values)
				properties[(int)value.Key] = value.Value;
			UpdateCaption();
		}

		// The pane makes its window as a child of this frame (IVsWindowPane.CreatePaneWindow).
		internal void CreatePaneWindow()
		{
			IntPtr hwnd;
			host.CreateControl();
			IdeWindow.ErrorCheck(Pane.CreatePaneWindow(host.Handle, 0, 0, host.Width, host.Height, out hwnd));
			Content = Control.FromHandle(hwnd);
			if (Content != null)
			{
				if (Content.Parent != host)
					host.Controls.Add(Content);
				Content.Dock = DockStyle.Fill;
				Content.Visible = true;
			}
		}

		internal void NotifyShow(__FRAMESHOW show)
		{
			object helper = Property(__VSFPROPID.VSFPROPID_ViewHelper);
			if (helper is UnknownWrapper)
				helper = ((UnknownWrapper)helper).WrappedObject;
			IVsWindowFrameNotify notify = helper as IVsWindowFrameNotify ?? Pane as IVsWindowFrameNotify;
			if (notify != null)
				notify.OnShow((int)show);
		}

		internal void Save()
		{
			IVsPersistDocData data = DocData as IVsPersistDocData;
			string newMoniker;
			int canceled;
			if (data != null)
				IdeWindow.ErrorCheck(data.SaveDocData(VSSAVEFLAGS.VSSAVE_Save, out newMoniker, out canceled));
			else if (Document != null)
				Document.Save("");
		}

		private void UpdateCaption()
		{
			string caption = IsDocument
				? (Property(__VSFPROPID.VSFPROPID_OwnerCaption) as string ?? "") + (Property(__VSFPROPID.VSFPROPID_EditorCaption) as string ?? "")
				: Property(__VSFPROPID.VSFPROPID_Caption) as string ?? "";
			if (caption.Length == 0)
				caption = Property(__VSFPROPID.VSFPROPID_Caption) as string ?? Moniker ?? "";
			Page.Text = caption;
			if (floating != null)
				floating.Text = caption;
		}

		// Members of IVsWindowFrame the code calls.
		public int Show()
		{
			if (closed)
				return unchecked((int)0x8000FFFF);
			if (floating != null)
			{
				floating.Show(ide);
				ide.Dte.ActiveFrame = this;
			}
			else
				ide.ShowFrame(this);
			if (!IsDocument)
				NotifyShow(__FRAMESHOW.FRAMESHOW_WinShown);
			return 0;
		}

		public int Hide()
		{
			if (floating != null)
				floating.Hide();
			else
				ide.HideFrame(this);
			NotifyShow(__FRAMESHOW.FRAMESHOW_WinHidden);
			return 0;
		}

		public int IsVisible()
		{
			return (floating != null ? floating.Visible : Page.Parent != null) ? 0 : 1;
		}

		public int CloseFrame(uint grfSaveOptions)
		{
			if (closed)
				return 0;
			if (!IsDocument)
			{
				// A tool window is hidden, not destroyed: its package finds the same pane again.
				return Hide();
			}
			IVsPersistDocData data = DocData as IVsPersistDocData;
			int dirty = 0;
			if (data != null && grfSaveOptions != (uint)__FRAMECLOSE.FRAMECLOSE_NoSave)
				data.IsDocDataDirty(out dirty);
			else if (Document != null && grfSaveOptions != (uint)__FRAMECLOSE.FRAMECLOSE_NoSave && !Document.get_Saved())
				dirty = 1;
			if (dirty != 0)
			{
				DialogResult answer = grfSaveOptions == (uint)__FRAMECLOSE.FRAMECLOSE_PromptSave
					? MessageBox.Show(ide, "Save changes to " + Caption + "?", ide.Text, MessageBoxButtons.YesNoCancel)
					: DialogResult.Yes;
				// A cancelled save prompt returns 1 (S_FALSE) here and the frame stays open; the
				// IDE's frame reports OLE_E_PROMPTSAVECANCELLED instead, so here a cancel passes
				// ErrorHandler.Succeeded.
				if (answer == DialogResult.Cancel)
					return 1;
				if (answer == DialogResult.Yes)
					Save();
			}
			IVsWindowFrameNotify2 notify2 = Pane as IVsWindowFrameNotify2;
			uint options = grfSaveOptions;
			if (notify2 != null)
				AsHResult(() => notify2.OnClose(ref options));
			closed = true;
			AsHResult(() => { NotifyShow(__FRAMESHOW.FRAMESHOW_WinClosed); return 0; });
			AsHResult(Pane.ClosePane);
			ide.RemoveFrame(this);
			if (ide.Dte.ActiveFrame == this)
				ide.Dte.ActiveFrame = null;
			ide.RunningDocuments.Unregister(this);
			if (data != null)
				AsHResult(data.Close);
			return 0;
		}

		// A call into a package's object crosses a COM boundary: its exception comes back as a failed HRESULT, and closing goes on.
		private static int AsHResult(Func<int> call)
		{
			try
			{
				return call();
			}
			catch (Exception e)
			{
				return Marshal.GetHRForException(e);
			}
		}

		public int GetProperty(int propid, out object pvar)
		{
			if (propid == (int)__VSFPROPID.VSFPROPID_ExtWindowObject)
			{
				pvar = ide.Dte.WindowOf(this);
				return 0;
			}
			return properties.TryGetValue(propid, out pvar) ? 0 : VSConstants.E_INVALIDARG;
		}

		public int SetProperty(int propid, object var)
		{
			// Any property id is accepted and only stored, then the caption is recomputed: setting
			// VSFPROPID_FrameMode, for one, neither floats nor docks the frame here as it does in
			// the IDE, where IsFloating does that.
			properties[propid] = var;
			UpdateCaption();
			return 0;
		}

		public int GetGuidProperty(int propid, out Guid pguid)
		{
			return guidProperties.TryGetValue(propid, out pguid) ? 0 : VSConstants.E_INVALIDARG;
		}

		public int SetGuidProperty(int propid, ref Guid rguid)
		{
			guidProperties[propid] = rguid;
			return 0;
		}

		// The frame's service provider (the site of its pane): the frame itself, then the IDE's services.
		public int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
		{
			// For the frame's own service, riid is not honored: its IUnknown comes back whatever
			// interface is asked, where a COM service provider's QueryService returns the
			// requested interface.
			if (guidService == typeof(IVsWindowFrame).GUID || guidService == typeof(SVsWindowFrame).GUID)
			{
				ppvObject = Marshal.GetIUnknownForObject(COM);
				return 0;
			}
			return ide.Services.QueryService(ref guidService, ref riid, out ppvObject);
		}
	}
}
