/*
 * Hosts a designer's views inside one Visual Studio document window, acting as that window's pane,
 * command target, service provider, multi-view document view and doc data. SetSite must come
 * first, because m_editorFrame, CreatePaneWindow and QueryService all build on
 * m_vsServiceProvider. LoadDocData then creates the shared text buffer and configures the frame.
 * ActivateLogicalView lazily builds the DesignView and fills it with the designer's views, giving
 * every script view section its own CodeView over that one buffer. ShowView switches the visible
 * view and the active designer held by FenveRaManager, and keeps the frame caption current. Exec
 * and QueryService pass commands and service requests to the focused control, the first code view,
 * the designer or the design view, and hand anything left over back to the environment.
 */
using System;
using System.Text;
using System.Drawing;
using System.Collections;
using System.Diagnostics;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using  Microsoft.VisualStudio.TextManager.Interop;
using  Microsoft.VisualStudio.OLE.Interop;
using System.Runtime.InteropServices;
using IBM.Data.Tools;
using IBM.Data.Tools.GUI.Designers;
using IBM.Data.Tools.Debugger;
using IBM.Data.Tools.db2vcmui;
using IBM.Data.Tools.db2vcmui.nongui;
using IBM.Data.Tools.db2vcnui;
using IBM.Data.Tools.Utilities.Common;
using System.Security.Permissions;

namespace IBM.Data.Tools.GUI.Designers
{ 
  public sealed partial class MultiViewEditor : System.Windows.Forms.UserControl, 
                                        IVsWindowPane,
                                        IOleCommandTarget,
                                        Microsoft.VisualStudio.OLE.Interop.IServiceProvider,
                                        IVsMultiViewDocumentView,
                                        IVsPersistDocData,
                                        IVsWindowFrameNotify,
                                        IVsWindowFrameNotify2,
                                        Microsoft.VisualStudio.Shell.Interop.IVsTextBufferProvider,
                                        IVsUserContextUpdate
  {
    public const string codeWindowGuid = "{8560cecd-dfac-4f7b-9d2a-e6d9810f3443}";
    /// <summary>
    /// Win32 keyboard message ids; TranslateAccelerator only forwards these four and leaves every
    /// other message unhandled.
    /// </summary>
    private const int WM_KEYDOWN = 0x0100;
    private const int WM_CHAR = 0x0102;
    private const int WM_SYSKEYDOWN = 0x0104;
    private const int WM_SYSCHAR = 0x0106;
    /// <summary>
    /// Win32 clipboard messages that Exec sends to the focused window when that window's control is
    /// not itself an IOleCommandTarget.
    /// </summary>
    private const int WM_CUT = 0x0300;
    private const int WM_COPY = 0x0301;
    private const int WM_PASTE = 0x0302;
    /// <summary>
    /// Command ids in the VSStd2K group that Exec answers by moving focus into the first code view.
    /// </summary>
    private const uint cmdidFocusCodeView = 2260;
    private const uint cmdidFocusCodeViewAlt = 2261;
    /// <summary>
    /// Command ids that Exec handles itself only while the code view is visible and focused, and
    /// only when they arrive in the GUID_VSStandardCommandSet97 group held by this class.
    /// </summary>
    private const uint cmdidConvertSelection = 272;
    private const uint cmdidStepInto = 306;
    private const uint cmdidExecute = 307;
    private const uint cmdidCheckSyntax = 336;
    private System.ComponentModel.Container components = null;
    public Microsoft.VisualStudio.OLE.Interop.IServiceProvider m_vsServiceProvider = null;
    internal DesignView designView;
    internal EditorFactory editorFactory;
    /// <summary>
    /// The designer whose views this editor hosts; GetCodeView, the title, save, debug and execute
    /// paths all read it without a null check, except IsDocDataDirty.
    /// </summary>
    internal FenveRa designer = null;
    /// <summary>
    /// Context created in CreatePaneWindow; the cookie from AdviseUpdate is kept so ClosePane can
    /// unadvise it.
    /// </summary>
    private IVsUserContext m_userContext;
    private uint m_userContextCookie;
    public int validHandle = 0;
    private EnvDTE.Document m_dteDocument;
    /// <summary>
    /// The single buffer made by CreateTextBuffer; every CodeView built by CreateCodeViewWindow is
    /// given this same instance.
    /// </summary>
    private IVsTextLines textDoc;
    private EnvDTE.DocumentEvents docEvents;
    /// <summary>
    /// Cache filled by GetCodeView; once set it is never cleared or searched for again.
    /// </summary>
    private CodeView currentCodeView = null;
    /// <summary>
    /// The view last shown; ShowView can also overwrite it with the active view of FenveRaManager's
    /// current designer.
    /// </summary>
    private FenveRaView m_currentView = null;
    /// <summary>
    /// Lazily filled by m_editorFrame; ActivateLogicalView reads the field directly, so it relies
    /// on the frame having been fetched earlier.
    /// </summary>
    internal IVsWindowFrame windowFrame = null;
    static Guid GUID_VSStandardCommandSet97 = new System.Guid("86ac2748-cf07-4bbd-8667-212e537d1749");
    /// <summary>
    /// Shared by every editor instance, so code view names keep counting up across windows rather
    /// than restarting per editor.
    /// </summary>
    static int _codeViewNumber;

    /// <summary>
    /// Finds the first code editor of the designer views that has a code view.
    /// </summary>
    private CodeView GetCodeView()
    {
      // The search only runs while nothing is cached, so a code view found once stays the answer
      // even if views are later replaced.
      if (this.currentCodeView == null)
      {
        bool found = false;
        foreach (FenveRaView view in this.designer.ListOfDesignerViews)
        {
          // The typed foreach casts each section widget, so every widget in a designer view must
          // be an IBMVSIDECodeEditor or the loop throws.
          foreach (IBMVSIDECodeEditor codeEditor in view.SectionWidgets)
          {
            // Only sections that already received a CodeView in ProcessScriptDesignerView have an
            // Editor, so before ActivateLogicalView runs this finds nothing and returns null.
            if (codeEditor.Editor != null)
            {
              this.currentCodeView = codeEditor.Editor;
              found = true;
              break;
            }
          }
          // The flag ends the outer loop too, making the result the first section with an editor
          // in the first view that has one.
          if (found)
            break;
        }
      }
      return this.currentCodeView;
    }

    public FenveRaView CurrentView
    {
      // expose current view for other access
      get
      {
        return this.m_currentView;
      }
    }

    /// <summary>
    ///  Empty constructor.
    /// </summary>
    public MultiViewEditor() : base()
    {
      // This call is required by the Windows.Forms Designer
      InitializeComponent();
    }

    /// <summary>
    /// Create a new editor window for the package.
    /// </summary>
    /// <param name="pkg"></param>
    public MultiViewEditor(MireRio pkg) : base()
    {
      // This call is required by the Windows.Forms Designer
      InitializeComponent();
    }

    /// <summary>
    /// Create the text buffer with the SQL language service and the given content.
    /// </summary>
    private void CreateTextBuffer(string text)
    {        
      IVsTextLines buffer = null;

      // The buffer is created through the local registry as an in-process COM object, asking
      // directly for the IVsTextLines interface.
      ILocalRegistry lr = MireRio.Instance.GetService(typeof(ILocalRegistry)) as ILocalRegistry;
      IntPtr ppv = IntPtr.Zero;
      Guid g = typeof(IVsTextLines).GUID;
      int hr = lr.CreateInstance(
          typeof(VsTextBufferClass).GUID,
          null,
          ref g,
          (uint)CLSCTX.CLSCTX_INPROC_SERVER,
          out ppv);
      // The runtime callable wrapper takes its own reference, so releasing ppv balances the one
      // handed out by CreateInstance without freeing the buffer.
      buffer = (IVsTextLines)Marshal.GetObjectForIUnknown(ppv);
      Marshal.Release(ppv);

      this.textDoc = buffer;

      IObjectWithSite ows = (IObjectWithSite)this.textDoc;

      // Siting the buffer on this editor lets it ask for services through this class's
      // QueryService, which falls back to the environment's provider.
      ows.SetSite(this);

      Guid sqlTLS = new Guid("bacf2a93-67c3-4102-bbd2-f4e1472abff2");
      // The language service id is set before the content is loaded; SetLanguageService can swap
      // it later on the same buffer.
      textDoc.SetLanguageServiceID(ref sqlTLS);

      // The buffer's whole content is the given text; LoadDocData passes only newline characters.
      textDoc.InitializeContent(text, text.Length);
    }

    public void SetDesingerTitle(string title)
    {
      //added this code to overload the caption of the window frame, not the best way!
      ServiceProvider sp = new ServiceProvider(this.m_vsServiceProvider);
      IVsWindowFrame frame = this.m_editorFrame;
      string frameTitle = "";
      // With no input object, the owner caption gets the designer title plus " - " only when that
      // title is not blank, and the editor caption is the raw title.
      if (this.designer.InputObject == null)
      {
        if (this.CurrentView.ParentDesigner.DesignerTitle.Trim().Length > 0)
          frame.SetProperty((int)__VSFPROPID.VSFPROPID_OwnerCaption, this.CurrentView.ParentDesigner.DesignerTitle + " - ");
        frame.SetProperty((int)__VSFPROPID.VSFPROPID_EditorCaption, title);
        return;
      }
      // With an input object, its parent is read as a DataConn, whose connection and user names
      // are used below when the object is a DatabaseObject.
      IBM.Data.Tools.IBMObjects.DataConn conn = this.designer.InputObject.Parent as IBM.Data.Tools.IBMObjects.DataConn;
      IBM.Data.Tools.IBMObjects.DatabaseObject databaseObject = this.designer.InputObject as IBM.Data.Tools.IBMObjects.DatabaseObject;
      string captionName = "";
      if (databaseObject != null)
      {
        // An unnamed object uses the title in place of its name, so the title then appears twice
        // in the caption.
        if (databaseObject.Name != null && databaseObject.Name.Length != 0)
          captionName = databaseObject.Name;
        else
          captionName = title;

        // Example with separator S, title T, name N: without a schema the caption becomes T S user
        // S N, with schema A it becomes T S A S N; the frame then shows connection S that caption.
        if (databaseObject.GetSchema() == null || databaseObject.GetSchema().Length <= 0)
          captionName = title + designer.CaptionSeparator + conn.UserName + designer.CaptionSeparator + captionName;
        else captionName = title + designer.CaptionSeparator + databaseObject.GetSchema() + designer.CaptionSeparator + captionName;
        frameTitle = conn.ConnectionName + designer.CaptionSeparator + captionName;
      }
      else
        frameTitle = this.designer.DesignerTitle;
      frame.SetProperty((int)__VSFPROPID.VSFPROPID_EditorCaption, frameTitle);
    }

    public void UpdateDesingerTitle(string title)
    {
      SetDesingerTitle(title);
    }
    
    internal void SetCaptionText(string input)
    {
      return;
    }

    /// <summary>
    /// Re-shows m_currentView; when it is null, ShowView only clears it and returns true.
    /// </summary>
    private bool ShowCurrentView()
    {
      return ShowView(this.m_currentView);
    }
    
    private bool EnableToolBarSaveAs()
    {
      try
      {
        FenveRaToolBarImp.EnableSaveAsMenu(true);
      }
      catch (Exception)
      { }
      // The save-as menu is re-enabled before any view check, and failures to toggle the menu are
      // ignored. If no view was current, the designer's active view is taken here; with none,
      // nothing is shown.
      if (this.m_currentView == null)
        this.m_currentView = this.designer.CurrentActiveView;
      if (this.designer.isClosed == false && this.m_currentView != null)
      {
        // Only a view that is still marked visible is shown again; its ShowMyView result becomes
        // the return value.
        if (this.m_currentView.Visible == true)
          return this.m_currentView.ShowMyView(null, this.m_currentView);
      }
      return true;
    }

    /// <summary>
    /// Show the specified view and hide the current view. 
    /// If the specified view is null the current view is cleared.
    /// </summary>
    /// <param name="view">Specified view to show</param>
    /// <returns>true on successful show, false otherwise</returns>
    public bool ShowView(FenveRaView view)
    {
      try
      {
        // The save-as menu is switched off on every call, including calls that return early;
        // EnableToolBarSaveAs switches it back on when the frame is hidden.
        FenveRaToolBarImp.EnableSaveAsMenu(false);
      }
      catch (Exception)
      { }
      // A closed designer reports success without touching any view.
      if (this.designer.isClosed)
        return true;

      if (view == null)
      {
        this.m_currentView = null;
        return true;
      }

      // m_currentView is first brought in line with the globally active designer's view, so the
      // comparison below is against what is really active, not just what this editor showed last.
      if (FenveRaManager.CurrentActiveDesigner != null)
        this.m_currentView = FenveRaManager.CurrentActiveDesigner.CurrentActiveView;

      // Showing the view that is already current only makes the editor, view and design view
      // visible; a refusal or failure from ActivateRefresh is ignored here.
      if (this.m_currentView != null && view.Equals(this.m_currentView))
      {
        this.Visible = true;
        this.m_currentView.Visible = true;
        this.designView.Visible = true;
        try
        {
          ActivateRefresh(view);
        }
        catch
        { }
        return true;
      }

      // A different view is shown only if its designer allows the switch; on refusal nothing
      // changes and false is returned.
      if (!ActivateRefresh(view))
        return false;
      FenveRaManager.CurrentActiveDesigner = view.ParentDesigner;

      // The previous view is hidden only when both views belong to the same designer; a view of
      // another designer keeps its own visibility.
      if (this.m_currentView != null)
      {
        if (this.m_currentView.ParentDesigner == view.ParentDesigner)
          this.m_currentView.Visible = false;
      }

      // Views not added during InitializeView, such as script views, are added on first show,
      // which hides them, so the Visible assignment must come after this.
      if (this.designView.Contains(view) == false)
        AddView(view);
      this.m_currentView = view;
      this.m_currentView.Visible = true;
      this.SetDesingerTitle(view.DesignerTitle);
      return true;
    }

    #region Get current code view
    /// <summary>
    /// Return the code view of the designer
    /// </summary>
    internal CodeView m_codeView
    {
      get
      {
        return GetCodeView();
      }
    }
    #endregion
        
    private bool ActivateRefresh(FenveRaView view)
    {
      // Within the designer that is already active only CanSwitchDesigners is asked; when
      // switching from another designer, CanActivate must pass first and then the strict check
      // decides.
      if (FenveRaManager.CurrentActiveDesigner == view.ParentDesigner)
        return view.ParentDesigner.core.CanSwitchDesigners(view, this.m_currentView);
      if (view.ParentDesigner.CanActivate(view.ParentDesigner, FenveRaManager.CurrentActiveDesigner) == false)
        return false;
      return view.ParentDesigner.core.CanSwitchDesignersStrict(view, this.m_currentView);
    }

    /// <summary>
    /// Adds a view to the MultiViewEditor so it is visible in the edit area, has to be added before shown
    /// </summary>
    /// <param name="view">Defined FenveRaView object</param>
    public void AddView(FenveRaView view)
    {
      // Views start hidden and fill the design view; ShowView is what makes one visible, and
      // multiViewEditor lets the view reach back to this editor.
      view.Dock = DockStyle.Fill;
      view.multiViewEditor = this;
      designView.Controls.Add(view);
      view.Visible = false;
      return;
    }

    /// <summary>
    /// Handles disposing of the MultiviewEditor
    /// </summary>
    /// <param name="disposing">boolean</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.Name = "MultiViewEditor";
    }
    #endregion // "Windows Form Designer generated code" region
        
    #region IServiceProvider Members
    /// <summary>
    /// Returns a new COM reference in ppvObject for each service it answers itself; the caller owns
    /// that reference.
    /// </summary>
    public int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
    {
      CodeView codeView;
      IBM.Data.Tools.Debugger.ISupportBreakpoints breakpoints;

      ppvObject = IntPtr.Zero;
      // Both the SVsCodeWindow service and the IVsCodeWindow interface id resolve to the first
      // code view's window; with no code view, both fall through to the environment's provider.
      if (guidService == typeof(SVsCodeWindow).GUID)
      {
        if ((codeView = m_codeView) != null)
	      {
          ppvObject = Marshal.GetIUnknownForObject(codeView.CodeWindow);
          return VSConstants.S_OK;
        }
      }
      if (guidService == typeof(IBM.Data.Tools.Debugger.ISupportBreakpoints).GUID)
      {
        // The breakpoint service is answered only when the designer itself implements
        // ISupportBreakpoints; otherwise E_NOINTERFACE is returned without asking the environment.
        breakpoints = this.designer as IBM.Data.Tools.Debugger.ISupportBreakpoints;
        if (breakpoints == null)
          return VSConstants.E_NOINTERFACE;
        ppvObject = Marshal.GetIUnknownForObject(breakpoints);    
        return VSConstants.S_OK;
      }
      else if (guidService == typeof(IVsCodeWindow).GUID)
      {
        if (m_codeView != null && m_codeView.CodeWindow != null)
        {
          ppvObject = Marshal.GetIUnknownForObject(m_codeView.CodeWindow);        
          return VSConstants.S_OK;
        }
      }
      // Every other request goes to the provider given in SetSite, which must have been set by
      // then.
      return m_vsServiceProvider.QueryService(ref guidService, ref riid, out ppvObject);
    }
  #endregion


    #region IOleCommandTarget Members

    /// <summary>
    /// Executes clipboard, help, run and debug commands and routes the rest to the code view or the design view.
    /// </summary>
    /// <param name="guidCmdGroup"></param>
    /// <param name="nCmdID"></param>
    /// <param name="nCmdexecopt"></param>
    /// <param name="pvaIn"></param>
    /// <param name="pvaOut"></param>
    /// <returns></returns>
    public int Exec(ref Guid guidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
    {
      Control focus;
      CodeView codeView;
      IOleCommandTarget codeViewCommandTarget;
      IOleCommandTarget designViewCommandTarget;

      // Clipboard and F1 commands are handled first; an F1 with no current view or an empty
      // keyword falls through to the general routing below.
      if (guidCmdGroup.Equals(Microsoft.VisualStudio.VSConstants.GUID_VSStandardCommandSet97))
      {
        switch (nCmdID)
        {
          case (uint)VSConstants.VSStd97CmdID.Copy:
            // When the focused control handles commands itself it gets the command; otherwise the
            // Win32 message goes to the focused window and success is reported whatever it did.
            focus = Control.FromChildHandle(User32.GetFocus());
            if (focus is IOleCommandTarget)
            {
              return ((IOleCommandTarget)focus).Exec(ref guidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);
            }
            User32.SendMessage(User32.GetFocus(), WM_COPY, IntPtr.Zero, IntPtr.Zero);
            return VSConstants.S_OK;
          case (uint)VSConstants.VSStd97CmdID.Cut:
            focus = Control.FromChildHandle(User32.GetFocus());
            if (focus is IOleCommandTarget)
            {
              return ((IOleCommandTarget)focus).Exec(ref guidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);
            }
            User32.SendMessage(User32.GetFocus(), WM_CUT, IntPtr.Zero, IntPtr.Zero);
            return VSConstants.S_OK;
          case (uint)VSConstants.VSStd97CmdID.Paste:
            focus = Control.FromChildHandle(User32.GetFocus());
            if (focus is IOleCommandTarget)
            {
              return ((IOleCommandTarget)focus).Exec(ref guidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);
            }
            User32.SendMessage(User32.GetFocus(), WM_PASTE, IntPtr.Zero, IntPtr.Zero);
            return VSConstants.S_OK;
          case (uint)VSConstants.VSStd97CmdID.F1Help:
            if (this.m_currentView != null)
            {
              if (this.m_currentView.F1HelpKeyword != null)
              {
                if (this.m_currentView.F1HelpKeyword != "")
                {
                  IBM.Data.Tools.db2vcmui.nongui.utilities.HelpTopicLauncher.ShowHelp(this.m_currentView.F1HelpKeyword);
                  return VSConstants.S_OK;
                }
              }
            }
            break;
          default:
            break;
        }
      }
      else if (guidCmdGroup.Equals(Microsoft.VisualStudio.VSConstants.VSStd2K))
      {
        switch (nCmdID)
        {
          case cmdidFocusCodeView:
          case cmdidFocusCodeViewAlt:
            // Focus moves to the first code view when there is one, yet OLECMDERR_E_NOTSUPPORTED
            // is returned either way.
            codeView = GetCodeView();
            if (codeView != null)
              codeView.FocusControl();
            return VSConstants.OLECMDERR_E_NOTSUPPORTED;
          default:
            break;
        }
      }
      
      // Commands go to the code view only while it is both visible and focused; in every other
      // case the design view receives them.
      codeView = m_codeView;
      if (codeView != null && codeView.Visible && codeView.HasFocus)
      {
        if (guidCmdGroup == GUID_VSStandardCommandSet97)
        {
          switch (nCmdID)
          {
            case cmdidConvertSelection:
              ConvertSelection();
              return VSConstants.S_OK;
            case cmdidStepInto:
              StepInto();
              return VSConstants.S_OK;
            case cmdidExecute:
              Execute();
              return VSConstants.S_OK;
            case cmdidCheckSyntax:
              CheckSelectedSyntax();
              return VSConstants.S_OK;
            default:
              break;
          }
        }
        // Remaining commands go to the code view's own Exec through its IOleCommandTarget
        // implementation.
        codeViewCommandTarget = codeView;
        return codeViewCommandTarget.Exec(ref guidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);
      }

      // A design view that does not implement IOleCommandTarget, or one not yet created, makes the
      // command unsupported.
      designViewCommandTarget = this.designView as IOleCommandTarget;
      if (designViewCommandTarget == null)
        return VSConstants.OLECMDERR_E_NOTSUPPORTED;
      return designViewCommandTarget.Exec(ref guidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);
    }
    #endregion

    #region IServiceProvider Members

    public int SetSite(Microsoft.VisualStudio.OLE.Interop.IServiceProvider psp)
    {
      // Stores the provider that m_editorFrame, QueryService, CreatePaneWindow and LoadDocData all
      // depend on.
      m_vsServiceProvider = psp;
      return VSConstants.S_OK;
    }

    /// <summary>
    /// This property returns us the editor frame used for titles and to apply settings to
    /// </summary>
    internal IVsWindowFrame m_editorFrame
    {
      get
      {
        // The frame is asked for once from the site's services and kept; a null result is asked
        // for again on the next read.
        if (windowFrame == null)
        {
          ServiceProvider sp = new ServiceProvider(this.m_vsServiceProvider);
          windowFrame = (IVsWindowFrame)sp.GetService(typeof(IVsWindowFrame));
        }
        return windowFrame;
      }
    }

    /// <summary>
    /// Forwards keyboard messages to the control that owns the message window
    /// </summary>
    /// <param name="lpmsg">MSG message passed to process</param>
    /// <returns>0 if processed</returns>
    public int TranslateAccelerator(MSG[] lpmsg)
    {
      // 1 means not handled. Example: a WM_KEYDOWN for a child text box finds that box, which is
      // not a pane, so hr stays 1; if the box's PreProcessMessage returns true, hr becomes 0.
      int hr = 1;
      uint message = lpmsg[0].message;
      switch (message)
      {
        case WM_KEYDOWN:
        case WM_CHAR:
        case WM_SYSKEYDOWN:
        case WM_SYSCHAR:       
          Message msg = new Message();
          msg.HWnd = lpmsg[0].hwnd;
          msg.Msg = (int)lpmsg[0].message;
          msg.LParam = lpmsg[0].lParam;
          msg.WParam = lpmsg[0].wParam;
          // The window is mapped to the managed control that owns it; windows without one are left
          // unhandled.
          Control target = Control.FromChildHandle(msg.HWnd);        
          if (target == null)
            return hr;
          // This editor is itself a pane; its own window goes straight to PreProcessMessage.
          if (target is IVsWindowPane && target != this)
            hr = ((IVsWindowPane)target).TranslateAccelerator(lpmsg);
          if (hr == 1 && target.PreProcessMessage(ref msg))
            hr = 0;
          break;
        default:
          break;
      }
      return hr;
    }
    #endregion

    #region IVsWindowPane Members
    public int SaveViewState(Microsoft.VisualStudio.OLE.Interop.IStream pStream)
    {
      return VSConstants.S_OK;
    }

    public int LoadViewState(Microsoft.VisualStudio.OLE.Interop.IStream pStream)
    {
      return VSConstants.S_OK;
    }

    public int GetDefaultSize(SIZE[] size)
    {
      // Only the first element is filled, with the control's current size; an empty array is left
      // as it is.
      if (size.Length >= 1)
      {
        size[0].cx = this.Size.Width;
        size[0].cy = this.Size.Height;
      }
      return VSConstants.S_OK;
    }

    /***************************************************************************************
     *   This is the event raised by the environment to create the pane window
     ***************************************************************************************/
    public int CreatePaneWindow(IntPtr hwndParent, int x, int y, int cx, int cy, out IntPtr hwnd)
    {
      // The control's handle is moved under the frame's window and given the offered size; x and y
      // are not used.
      User32.SetParent(this.Handle, hwndParent);
      hwnd = this.Handle;
      this.Size = new System.Drawing.Size(cx, cy);
      ServiceProvider sp = new ServiceProvider(this.m_vsServiceProvider);
      IVsMonitorUserContext monitorUserContext = (IVsMonitorUserContext)sp.GetService(typeof(SVsMonitorUserContext));
      // An empty user context is created and this pane is advised of its updates, so
      // UpdateUserContext can fill in the F1 keyword.
      monitorUserContext.CreateEmptyContext(out m_userContext);
      m_userContext.AdviseUpdate(this, out m_userContextCookie);
      IVsTrackSelectionEx trackSel = (IVsTrackSelectionEx)sp.GetService(typeof(SVsTrackSelectionEx));
      // Publishing the context as the selection's user context element makes it the one the
      // environment uses for this window.
      trackSel.OnElementValueChange((uint)VSConstants.VSSELELEMID.SEID_UserContext, 0, m_userContext);
      return VSConstants.S_OK;
    }


    /***************************************************************************************
     *   This is the event raised by the environment to Close the Window Frame
     ***************************************************************************************/
    public int ClosePane()
    {
      IVsWindowPane pane;
      // Closing the first code view's pane comes before the unadvise and the dispose, so the code
      // view is shut down while this editor is still whole.
      CodeView codeView = m_codeView;
      if (codeView != null)
      {
        pane = codeView;
        if (pane != null)
          pane.ClosePane();
      }

      if (m_userContext != null)
      {
        m_userContext.UnadviseUpdate(m_userContextCookie);
        m_userContext = null;
      }  

      Dispose(true);
      return VSConstants.S_OK;
    }

    public int Close()
    {
      // Only the designer core is told about the close; the pane itself is torn down in ClosePane.
      designer.core.OnWindowBeingClosed();
      return VSConstants.S_OK;
    }

    /***************************************************************************************
     *   This returns an empty editor type.
     ***************************************************************************************/
    public int GetGuidEditorType(out Guid pClassID)
    {
      pClassID = Guid.Empty;
      return VSConstants.S_OK;
    }
    #endregion
    
    #region IVsPersistDocData Members
    /***************************************************************************************
    *   This method is called by the environment to detect whether this object's doc data is
    *   dirty.
    ***************************************************************************************/
    public int IsDocDataDirty(out int pfDirty)
    {
      // Every dirty query also marks the user context dirty, so the F1 keyword can be refreshed
      // through UpdateUserContext.
      if (m_userContext != null)
        m_userContext.SetDirty(-1);
      if (this.designer != null)
      {
        // The toolbar state is refreshed as a side effect of each query; the designer alone
        // decides the dirty flag, and no designer means not dirty.
        this.designer.CheckToolbarState();
        pfDirty = this.designer.IsDesignerDirty();
      }
      else
        pfDirty = 0;
      return VSConstants.S_OK;
    }
    
    public int IsDocDataReloadable(out int pfReloadable)
    {
      // The doc data never reports itself reloadable.
      pfReloadable = 0;
      return VSConstants.S_OK;
    }

    public int LoadDocData(string pszMkDocument)
    {
      int max = 0;
      EnvDTE._DTE dte = ServiceLocator.GetService<EnvDTE._DTE>(this.m_vsServiceProvider);
      // Only file breakpoints with the "IBM SQL" language whose file equals this document count
      // toward the line maximum.
      EnvDTE.Breakpoints breakpointCollection = dte.Debugger.Breakpoints;

      // find the max breakpoint line in the current document
      if (breakpointCollection != null)
        foreach (EnvDTE.Breakpoint breakpoint in breakpointCollection)
          if (breakpoint.Language.Equals("IBM SQL"))
            if (pszMkDocument.Equals(breakpoint.File))
              if (breakpoint.LocationType.Equals(EnvDTE.dbgBreakpointLocationType.dbgBreakpointLocationTypeFile))
                if (max < breakpoint.FileLine)
                  max = breakpoint.FileLine;

      StringBuilder sb = new StringBuilder();
      sb.Append('\n', max);

      //creates the text buffer with that many lines
      this.CreateTextBuffer(sb.ToString());
      //set the properties of the window frame
      m_editorFrame.SetProperty((int)__VSFPROPID.VSFPROPID_ViewHelper, new UnknownWrapper(this));
      // The command UI guid set here is replaced by the designer's factory id when
      // ActivateLogicalView shows the design view.
      m_editorFrame.SetGuidProperty((int)__VSFPROPID.VSFPROPID_CmdUIGuid, ref EditorGuids.HierarchyPropertyGuid);
      m_editorFrame.SetGuidProperty((int)__VSFPROPID.VSFPROPID_InheritKeyBindings, ref EditorGuids.HierarchyPropertyGuid);
      return VSConstants.S_OK;
    }

    public int OnRegisterDocData(uint docCookie, IVsHierarchy pHierNew, uint itemidNew)
    {
      return VSConstants.S_OK;
    }

    public int ReloadDocData(uint grfFlags)
    {
      return VSConstants.S_OK;
    }   

    public int RenameDocData(uint grfAttribs, IVsHierarchy pHierNew, uint itemidNew, string pszMkDocumentNew)
    {
      return VSConstants.S_OK;
    }

    public int SaveDocData(VSSAVEFLAGS dwSave, out string pbstrMkDocumentNew, out int pfSaveCanceled)
    {
      // Saving only acts for a current view whose designer is an IBMVSScriptDesigner; anything
      // else reports success without saving.
      IBMVSScriptDesigner saveDesigner = null;
      if(this.CurrentView != null)
        saveDesigner = this.CurrentView.ParentDesigner as IBMVSScriptDesigner;
      IBMVSScriptEventArgs scriptEventArgs;
      int wasDirty;

      pbstrMkDocumentNew = "";
      pfSaveCanceled = 0;
      wasDirty = 0;

      if (saveDesigner != null)
      {
        // The before-save event is raised before the dirty check, so it fires even when nothing is
        // then saved.
        saveDesigner.RaiseBeforeSaveDesigner();
        this.IsDocDataDirty(out wasDirty);
        if(wasDirty == 0)
          return VSConstants.S_OK;
        if (this.CurrentView != null)
          scriptEventArgs = saveDesigner.FileSaveMenuActionCallBack();
        else
          return VSConstants.S_OK;

        // A cancelled save sets pfSaveCanceled and returns 1, not an error HRESULT.
        if (scriptEventArgs.Cancel)
        {
          pfSaveCanceled = 1;
          return 1;
        }
        else
          return VSConstants.S_OK;
      }
      return VSConstants.S_OK;
    }

    public int SetUntitledDocPath(string pszDocDataPath)
    {
      return VSConstants.S_OK;
    }
    #endregion

    #region Private and internal methods
    /// <summary>
    ///  Utility Method to create a new code view window
    /// </summary>
    /// <returns></returns>
    private CodeView CreateCodeViewWindow()
    {
      // Each call builds a separate CodeView over the shared textDoc, named CodeView0, CodeView1
      // and so on from the static counter.
      CodeView codeView = new CodeView();
     
      // Store a reference to us
      codeView.Editor = this;
      
      // Use our text buffer
      codeView.TextLines = this.textDoc;
      
      // set the name of the code view
      codeView.Name = "CodeView" + (_codeViewNumber++);
      
      // Set the dock style
      codeView.Dock = DockStyle.Fill;

      //Make the codewindow visible
      codeView.Show();
      
      return codeView;
    }

    private void InitializeView()
    {
      // Additional views are added before the designer's own views, so they come first in the
      // design view's controls.
      System.Collections.ArrayList additionalViews = this.editorFactory.designer.core.AdditionalViews;
      if (additionalViews != null)
      {
        foreach (FenveRaView view in additionalViews)
        {
          // Script views are not added here; their sections are given code views instead, and
          // ShowView adds the script view itself when first shown.
          ScriptCodeEditorView sview = view as ScriptCodeEditorView;
          if (sview == null)
            AddView(view);
          else
            ProcessScriptDesignerView(sview);
        }
      }
      foreach (FenveRaView view in this.editorFactory.designer.core.ListOfDesignerViews)
      {
        ScriptCodeEditorView sview = view as ScriptCodeEditorView;
        if (sview == null)
          AddView(view);
        else
          ProcessScriptDesignerView(sview);
      }
    }

    private void ProcessScriptDesignerView(ScriptCodeEditorView scriptView)
    {
      foreach(IBMVSIDECodeEditor ideCodeEditor in scriptView.SectionWidgets)
      {
        // Every section gets a new CodeView, and setting ideCodeEditor.Editor is what lets
        // GetCodeView find it later.
        CodeView cv = CreateCodeViewWindow();
        ideCodeEditor.Editor = cv;
        cv.TitleCaption = ideCodeEditor.TitleCaption;
        scriptView.ReplaceSection(ideCodeEditor, cv);
        // Sections with a name already in the dictionary still get a new code view, but the
        // dictionary keeps the first one.
        if (!scriptView.ListOfTextCodeEditor.ContainsKey(ideCodeEditor.Name))
          scriptView.ListOfTextCodeEditor.Add(ideCodeEditor.Name, cv);
        // The connection name comes from the designer field, not from editorFactory.designer as
        // used in InitializeView.
        SetIntelliSenseConnection(designer.DataConnectionXML, cv);
      }      
    }

    /// <summary>
    /// Sets the IntelliSense connection of the code view from the connection xml
    /// </summary>
    /// <param name="dataconnXML"></param>
    /// <param name="codeView"></param>
    internal void SetIntelliSenseConnection(string dataconnXML, CodeView codeView)
    {
      System.Xml.XmlDocument xdoc; // document for xml entries
      System.Xml.XmlNode connxn; // node containing connection values
      string dbConnName; // database connection name
      
      if (dataconnXML != null)
      {
        // A null or empty connection string leaves the code view's connection unchanged.
        if (dataconnXML.Length > 0)
        {
          // load the connection xml
          xdoc = new System.Xml.XmlDocument();
          // Clearing the resolver keeps LoadXml from fetching external entities or DTDs referenced
          // by the connection string.
          xdoc.XmlResolver = null;
          xdoc.LoadXml(dataconnXML);
          
          // find the connection node
          connxn = xdoc.SelectSingleNode("DATACONNECTION");
          
          // load the connection name string from the connnode
          dbConnName = IBM.Data.Tools.db2vcmui.nongui.utilities.HelpTopicLauncher.GetXmlAttribute(connxn, ".", "DBCONNNAME");
          
          // set the code view connection info from the xml
          codeView.SetIntelliSenseConnectionName(dbConnName);
        }
      }
    }

    #endregion

    #region IVsMultiViewDocumentView Members

    public int ActivateLogicalView(ref Guid rguidLogicalView)
    {
      FenveRaView view;
      Guid commandUIGuid;
      // Activation also marks the user context dirty, so the F1 keyword follows the view about to
      // be shown.
      if (m_userContext != null)
        m_userContext.SetDirty(-1);
      // create the design view the first time
      if (designView == null)
      {
        // The design view is built once, on first activation, and filled before being added, so
        // all views exist before it is parented. Code views made here take whatever textDoc holds
        // at that moment, so LoadDocData must have run first for them to share a buffer.
        designView = new DesignView(this);
        designView.Name = "DesignView";
        designView.Dock = DockStyle.Fill;
        designView.TabIndex = 0;
        InitializeView();
        this.Controls.Add(this.designView);
      }
      Trace.WriteLine("ActivateLogicalView called " + rguidLogicalView.ToString());
      view = this.editorFactory.designer.CurrentActiveView;
      // With no active view there is nothing to show, and success is returned without checking the
      // requested view guid.
      if (view == null)
        return VSConstants.S_OK;
      // Only the design view guid is supported; any other logical view, the primary view included,
      // gets E_UNEXPECTED.
      if (rguidLogicalView.Equals(EditorGuids.DesignViewGuid) == true)
      {
        this.ShowView(view);
        // The designer's factory id string becomes the command UI guid, so that designer's
        // commands apply to this frame.
        commandUIGuid = new System.Guid(this.designer.FactoryID);
        return this.windowFrame.SetGuidProperty((int)__VSFPROPID.VSFPROPID_CmdUIGuid, ref commandUIGuid);
      }
      else
      {
        return VSConstants.E_UNEXPECTED;
      }
    }

    public int GetActiveLogicalView(out Guid pguidLogicalView)
    {
      Trace.WriteLine("GetActiveLogicalView called");

      // The design view guid is reported only while the design view exists and is visible;
      // otherwise Guid.Empty.
      if (this.designView == null)
      {
        pguidLogicalView = System.Guid.Empty;
        return VSConstants.S_OK;
      }
      else
      {
        if (this.designView.Visible)
        {
          pguidLogicalView = EditorGuids.DesignViewGuid;
          return VSConstants.S_OK;
        }
        else
        {
          pguidLogicalView = System.Guid.Empty;
          return VSConstants.S_OK;
        }
      }
    }
    public int IsLogicalViewActive(ref System.Guid rguidLogicalView, out int pIsActive)
    {
      Trace.WriteLine("IsLogicalViewActive called");
      if (rguidLogicalView.Equals(EditorGuids.DesignViewGuid) && this.designView != null && this.designView.Visible == true)
      {
        pIsActive = 1;
      }
      else
      {
        pIsActive = 0;
      }
      return VSConstants.S_OK;
    }
    #endregion

    #region IVsWindowFrameNotify Members

    public int OnDockableChange(int fDockable)
    {
      return VSConstants.S_OK;
    }

    public int OnMove()
    {
      return VSConstants.S_OK;
    }

    public int OnShow(int fShow)
    {
      switch (fShow)
      {
        // Hiding the frame switches the save-as menu back on, undoing what ShowView does; showing
        // or restoring re-shows the current view and makes this editor's designer the globally
        // active one.
        case (int)__FRAMESHOW.FRAMESHOW_WinHidden: EnableToolBarSaveAs();
          break;
        case (int)__FRAMESHOW.FRAMESHOW_WinShown: ShowCurrentView();
          // The active designer is set after ShowCurrentView, which has already synced
          // m_currentView from the previous active designer.
          FenveRaManager.CurrentActiveDesigner = this.designer;
          break;
        case (int)__FRAMESHOW.FRAMESHOW_WinRestored: ShowCurrentView();
          FenveRaManager.CurrentActiveDesigner = this.designer;
          break;
        case (int)__FRAMESHOW.FRAMESHOW_WinClosed:
          // On close the current view's parent designer is notified, which may differ from the
          // designer field used by Close.
          if (this.CurrentView != null)
            this.CurrentView.ParentDesigner.core.OnWindowBeingClosed();
          break;
        default: break;
      }
      return VSConstants.S_OK;
    }

    public int OnSize()
    {
      return VSConstants.S_OK;
    }

    public int OnClose(ref uint pgrfSaveOptions)
    {
      return VSConstants.S_OK;
    }    
    #endregion

    #region IVsUserContextUpdate Members

    public int UpdateUserContext(IVsUserContext pCtx, uint unused)
    {
      // A null context returns 1 and leaves the stored context unchanged. Otherwise all attributes
      // are cleared and only the F1 keyword of the current view, if there is one, is set.
      if (pCtx == null) return 1;
      m_userContext = pCtx;
      // Passing nulls to RemoveAttribute clears every attribute before the keyword is added again.
      pCtx.RemoveAttribute(null, null);
      if (m_currentView != null)
        pCtx.AddAttribute(VSUSERCONTEXTATTRIBUTEUSAGE.VSUC_Usage_LookupF1, "KEYWORD", m_currentView.F1HelpKeyword);
      return VSConstants.S_OK;
    }
    #endregion

    #region IVsTextBufferProvider Members

    int Microsoft.VisualStudio.Shell.Interop.IVsTextBufferProvider.GetTextBuffer(out IVsTextLines ppTextBuffer)
    {
      // The first code view's lines are preferred; CreateCodeViewWindow gives it textDoc, so both
      // paths normally return the same buffer.
      CodeView codeView = m_codeView;
      if (codeView != null)
      {
        Trace.WriteLine("GetTextBuffer is called - NOT NULL");
        ppTextBuffer = codeView.TextLines;
        return VSConstants.S_OK;
      }
      else
      {
        Trace.WriteLine("GetTextBuffer is called - NULL");
        ppTextBuffer = this.textDoc;
        return VSConstants.S_OK;
      }
    }

    int Microsoft.VisualStudio.Shell.Interop.IVsTextBufferProvider.LockTextBuffer(int fLock)
    {
      CodeView codeView = m_codeView;
      if (codeView != null)
      {
        // Locking does nothing when there is no code view. The lock is then never applied to the
        // pane's own buffer. A zero flag releases the lock.
        if (fLock != 0)
          codeView.TextLines.LockBuffer();
        else
          codeView.TextLines.UnlockBuffer();
      }
      return VSConstants.S_OK;
    }

    int Microsoft.VisualStudio.Shell.Interop.IVsTextBufferProvider.SetTextBuffer(IVsTextLines pTextBuffer)
    {
      // Replacing the buffer from outside is not supported.
      return VSConstants.E_NOTIMPL;
    }
    #endregion

    /// <summary>
    /// CurrentView Execution and Trigger part
    /// </summary>
    #region More FenveRaView implmentation

    /// <summary>
    /// This triggers the StepInto Method for debugging procedures etc.
    /// </summary>
    public void StepInto()
    {
      IBM.Data.Tools.Utilities.Common.IDebuggable debuggableObject;

      // Debugging only happens when the designer implements IDebuggable; otherwise the command is
      // silently ignored.
      debuggableObject = this.designer as IBM.Data.Tools.Utilities.Common.IDebuggable;
      if (debuggableObject != null)
        debuggableObject.LaunchDebugger();
    }

    /// <summary>
    /// This triggers an Execute of the current designer
    /// </summary>
    public void Execute()
    {
      IBM.Data.Tools.Utilities.Common.IExecutable execObject;

      execObject = this.designer as IBM.Data.Tools.Utilities.Common.IExecutable;
      if (execObject != null)
        execObject.Execute();
    }

    public void CanExecute(out bool visible, out bool enabled)
    {
      IBM.Data.Tools.Utilities.Common.IExecutable execObject;

      // Both flags default to false, so a designer that does not implement IExecutable shows the
      // command hidden and disabled.
      visible = false;
      enabled = false;
      execObject = this.designer as IBM.Data.Tools.Utilities.Common.IExecutable;
      if (execObject != null)
        execObject.QueryStatusExecute(out visible, out enabled);
    }

    public void CanStepInto(out bool visible, out bool enabled)
    {
      IBM.Data.Tools.Utilities.Common.IDebuggable debugObject;

      // As with CanExecute, a designer that is not IDebuggable leaves both flags false.
      visible = false;
      enabled = false;
      debugObject = this.designer as IBM.Data.Tools.Utilities.Common.IDebuggable;
      if (debugObject != null)
        debugObject.QueryStatusDebug(out visible, out enabled);
    }
    #endregion

    /// <summary>
    /// Sets the language service of the text buffer.
    /// </summary>
    /// <param name="guid"></param>
    internal void SetLanguageService(Guid guid)
    {
      // Before LoadDocData there is no buffer, and the call does nothing.
      if (this.textDoc == null) return;
      this.textDoc.SetLanguageServiceID(ref guid);
    }

    #region "Utilities"

    /// <summary>
    /// Checks the syntax of the text selected in the code view.
    /// </summary>
    private void CheckSelectedSyntax()
    {
      string editorOut;

      if (m_codeView == null) return;
      editorOut = m_codeView.GetSelectedText();
      // A null or empty selection is not checked; only non-empty selected text goes to the script
      // designer's static CheckSyntax.
      if (editorOut == null) return;
      if (editorOut.Length <= 0) return;
      IBMVSScriptDesigner.CheckSyntax(editorOut);
    }

    /// <summary>
    /// Replaces the text selected in the code view by its converted form.
    /// </summary>
    private void ConvertSelection()
    {
      string selectedText;
      string convertedText;

      // Any exception from reading, transforming or replacing the selection is swallowed, so the
      // command always reports success to Exec.
      try
      {
        if (m_codeView == null) return;
        selectedText = m_codeView.GetSelectedText();
        convertedText = TransformText(selectedText);
        m_codeView.ReplaceSelection(convertedText);
      }
      catch (Exception)
      { }
    }

    #endregion

    static MultiViewEditor()
    {
      // The counter starts at zero, so the first code view across all editors is named CodeView0.
      _codeViewNumber = 0;
    }
  }
}
