/*
 * Hosts a Visual Studio code editor inside a WinForms user control and exposes its text as a
 * string. When the control's handle is created, CreateEditor builds a text buffer and a code
 * window, places the window as a child of this control, adds a TextViewCommandFilter to the
 * primary view, and connects the view's events to the parent CompositeControl's tool window pane.
 * GetText and SetText work on that buffer, so they need the handle to exist first.
 * OnHandleDestroyed undoes the event connection and closes the window, and SizeChanged keeps the
 * editor's window fitted to the parent's tab control.
 */
using EnvDTE;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace IBM.Data.Tools.GUI.Designers
{
  public class CoreEditorControl : UserControl
  {
    /// <summary>
    /// Kept so the filter stays in the view's command chain for the life of the editor.
    /// </summary>
    private TextViewCommandFilter oleCommandTarget;
        /// <summary>
        /// Found by walking five levels up the parent chain; it supplies the service provider, the
        /// event sink and the tab control used for sizing.
        /// </summary>
        private CompositeControl parentCompositeCtrl;
        /// <summary>
        /// Null until OnHandleCreated runs outside the designer, and null again after
        /// OnHandleDestroyed.
        /// </summary>
        private IVsCodeWindow editorWindow;
        /// <summary>
        /// The native pane window made by CreatePaneWindow. Zero means no editor window exists, and
        /// SizeChanged then does nothing.
        /// </summary>
        private IntPtr editorWindowHwnd;
        /// <summary>
        /// Cookie returned by Advise, which Unadvise needs to end the same connection.
        /// </summary>
        private uint pointID;
        private IConnectionPoint connectionPoint;
        private IVsTextLines buffer;
        private IContainer components;
        
        public CoreEditorControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Returns null while no editor exists, such as in the designer or before the handle is
        /// created.
        /// </summary>
        public IVsCodeWindow VsCodeWindow
        {
            get
            {
                return editorWindow;
            }
        }
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The designer gets an empty control, and no buffer or window is created.
            if(DesignMode)
            {
                return;
            }
            
            // The control must sit exactly five levels under a CompositeControl when its handle is
            // made. Otherwise the cast throws, or a null Parent on the way throws.
            parentCompositeCtrl = (CompositeControl)this.Parent.Parent.Parent.Parent.Parent;
            
            CreateEditor();
        }


        
        public string GetText()
        {
            EditPoint s, e;
            
            object startPoint;
            buffer.CreateEditPoint(0,0,out startPoint);
            s = startPoint as EditPoint;
            object endPoint;
            buffer.CreateEditPoint(0,0,out endPoint);
            e = endPoint as EditPoint;

            int pLastLine, pLastCol;
            string pbstrBuf;
            buffer.GetLastLineIndex(out pLastLine, out pLastCol);
            buffer.GetLineText(0,0,pLastLine,pLastCol,out pbstrBuf);
            return pbstrBuf;

        }

        /// <summary>
        /// Replaces everything between the start and end of the document, so an empty string clears
        /// the buffer. The autoformat option lets the editor reformat the inserted text, so GetText
        /// may not return exactly what was passed in.
        /// </summary>
        public void SetText(string text)
        {
            EditPoint s, e;
            
            object startPoint;
            buffer.CreateEditPoint(0,0,out startPoint);
            s = startPoint as EditPoint;
            object endPoint;
            buffer.CreateEditPoint(0,0,out endPoint);
            e = endPoint as EditPoint;
            
            s.StartOfDocument();
            e.EndOfDocument();
            s.ReplaceText(e, text, (int)vsEPReplaceTextOptions.vsEPReplaceTextAutoformat);
        }

       
        #region code to keep
        /// <summary>
        /// Order matters here. The buffer is sited and filled before the window gets it, and the
        /// pane must be sited before its window is created under this control's Handle. Only then
        /// does GetPrimaryView have a view to filter and to listen to.
        /// </summary>
        private void CreateEditor()
        {
            Guid CLSID_VsCodeWindow = typeof(VsCodeWindowClass).GUID;
            Guid IID_IVsCodeWindow = typeof(IVsCodeWindow).GUID;
            
            //setup buffer
            Guid CLSID_VsTextBufferClass = typeof(VsTextBufferClass).GUID;
            Guid IID_IVsTextLines = typeof(IVsTextLines).GUID;
            
            // The class and interface GUIDs are read from the interop types, so no literal GUIDs
            // are needed.
            buffer = (IVsTextLines)(MireRio.Instance.CreateInstance(ref CLSID_VsTextBufferClass, ref IID_IVsTextLines, typeof(IVsTextBuffer)));

            // The buffer is given the service provider before it is used.
            IObjectWithSite textBuffer = (IObjectWithSite)buffer;
            textBuffer.SetSite(MireRio.ServiceProvider);

            string initialText = "";
            buffer.InitializeContent(initialText, initialText.Length);

            // Set the Content Type for intellisense.. etc.. to work
            buffer.SetLanguageServiceID(ref EditorGuids.EditorGuid32);
            
            //setup window
            editorWindow = (IVsCodeWindow)(MireRio.Instance.CreateInstance(ref CLSID_VsCodeWindow, ref IID_IVsCodeWindow, typeof(IVsCodeWindow)));

            // One INITVIEW is passed: the selection and widget margins are off and drag-and-drop
            // moves text.
            INITVIEW[] initView = new INITVIEW[1];
            initView[0].fSelectionMargin = 0;
            initView[0].fWidgetMargin = 0;
            initView[0].fVirtualSpace = 0;
            initView[0].fDragDropMove = 1;
            initView[0].fVirtualSpace = 0;
            IVsCodeWindowEx winEx = (IVsCodeWindowEx)editorWindow;
            
            winEx.Initialize(
                (uint)(_codewindowbehaviorflags.CWB_DISABLEDROPDOWNBAR | _codewindowbehaviorflags.CWB_DISABLESPLITTER), //Disable the three widget dropdown bar and the splitter
                VSUSERCONTEXTATTRIBUTEUSAGE.VSUC_Usage_Filter,  	//Auxiliary user context usage
                null,											    //Status bar
                null,											    //filename
                (uint)_VIEWFRAMETYPE.vftCodeWindow,				    //Code window
                initView);									        //Initial view settings

            editorWindow.SetBuffer(buffer);
            IVsWindowPane windowAsWindowPane = (IVsWindowPane)editorWindow;
            windowAsWindowPane.SetSite(parentCompositeCtrl.ToolWindowPane.ServiceProvider);
            // The pane window starts at the control's top-left with the control's current size,
            // and its handle is kept for later resizing.
            windowAsWindowPane.CreatePaneWindow(Handle, 0, 0, this.Width, this.Height, out editorWindowHwnd);

           
            
            IVsTextView textView;
            editorWindow.GetPrimaryView(out textView);

            // Creating the filter also inserts it into the view's command chain.
            oleCommandTarget = new TextViewCommandFilter(textView);
           
            IConnectionPointContainer cpContainer = (IConnectionPointContainer)textView;
            Guid IID_IVsTextViewEvents = typeof(IVsTextViewEvents).GUID;
            IConnectionPoint cp;
            cpContainer.FindConnectionPoint(ref IID_IVsTextViewEvents, out cp);
            // Text view events go to the tool window pane, not to this control. The connection
            // point and cookie are stored for Unadvise.
            cp.Advise(parentCompositeCtrl.ToolWindowPane, out pointID);
            connectionPoint = cp;
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // The event connection is unadvised and the code window closed with the handle they
            // were built on, whether the control is disposed or its handle is recreated (then
            // OnHandleCreated builds them again).
            if (editorWindow != null)
            {
                connectionPoint.Unadvise(pointID);
                editorWindow.Close();
                editorWindow = null;
                editorWindowHwnd = IntPtr.Zero;
            }
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// The editor is sized from the parent's tabControl1, not from this control. For a tab
        /// control at Left 0, Top 20, Width 500, Height 400, the window goes to (0, 22) with size
        /// 490 by 367.
        /// </summary>
        private void CoreEditorControl_SizeChanged(object sender, EventArgs e)
        {
            if(editorWindowHwnd != IntPtr.Zero)
            {
                Win32.SetWindowPos(editorWindowHwnd, 
                                   IntPtr.Zero, 
                                   parentCompositeCtrl.tabControl1.Left, 
                                   parentCompositeCtrl.tabControl1.Top + 2, 
                                   parentCompositeCtrl.tabControl1.Width - 10, 
                                   parentCompositeCtrl.tabControl1.Height - 33, 
                                   0);
            }
        }

        /// <summary>
        /// Only the designer's components are disposed here, and the editor itself is released in
        /// OnHandleDestroyed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
        #endregion
        
        
        
        #region Component Designer generated code
        
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CoreEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CoreEditorControl";
            this.Size = new System.Drawing.Size(576, 470);
            this.SizeChanged += new System.EventHandler(this.CoreEditorControl_SizeChanged);
            this.ResumeLayout(false);

        }


        #endregion
        
    }
}
