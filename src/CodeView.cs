/*
 * Hosts a Visual Studio code editor window inside a WinForms control and exposes its text buffer
 * to the surrounding designer. When the control's handle is created, it builds the code window on
 * the buffer held in TextLines and parents the editor pane to itself. It then subscribes to the
 * primary view's text view events. The text editing methods all follow one pattern: clear the user
 * read-only flag, suppress change tracking, edit through EnvDTE edit points or ReplaceLines, and
 * restore both in a finally block. Window pane and command calls are forwarded to the hosted code
 * window. Three flags coordinate focus so that WinForms focus and editor focus can hand off to
 * each other without looping.
 */
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace IBM.Data.Tools.GUI.Designers
{
    /// <summary>
    /// Acts as both a WinForms control and a window pane or command target by forwarding the pane
    /// and command interfaces to the code window it creates, and as the event sink for that
    /// window's primary text view.
    /// </summary>
    public class CodeView : IBMVSWidgetManager, IOleCommandTarget, IVsWindowPane, IVsTextViewEvents
    {
        internal MultiViewEditor Editor;
        /// <summary>
        /// Buffer edited by every text method; it must be assigned before the handle is created,
        /// because CreateVsCodeWindow hands it to the code window.
        /// </summary>
        internal IVsTextLines TextLines;
        internal IVsCodeWindow CodeWindow;
        /// <summary>
        /// Set by OnSetFocus and cleared by OnKillFocus, unless a focus hand-off from
        /// CodeView_GotFocus is still pending.
        /// </summary>
        internal bool HasFocus;
        internal IVsWindowPane WindowPane;
        internal IOleCommandTarget CommandTarget;
        /// <summary>
        /// True only while FocusControl is calling Focus, so that the focus handlers ignore the
        /// focus change it causes.
        /// </summary>
        private bool m_receivingFocus = false;
        /// <summary>
        /// Set when WinForms focus arrives and is pushed on to the editor pane; consumed by the
        /// next OnSetFocus.
        /// </summary>
        private bool m_receivedFocus = false;
        /// <summary>
        /// Top visible line of the view, kept current by OnChangeScrollInfo and used as the origin
        /// when OnChangeCaretLine computes caret pixel offsets.
        /// </summary>
        private int m_firstVisibleLine;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Native window of the editor pane; it stays zero until CreatePaneWindow fills it, and
        /// OnResize checks for zero before using it.
        /// </summary>
        private IntPtr m_paneHandle = IntPtr.Zero;

        public CodeView() : base()
        {
            // The designer setup runs first, so the default size and the Resize handler are in
            // place before the GotFocus handler is added.
            this.InitializeComponent();
            this.GotFocus += new EventHandler(this.CodeView_GotFocus);
        }

        protected override void PostInitialize()
        {
        }

        /// <summary>
        /// The order of steps matters: the buffer is set and the site is assigned before the pane
        /// window is created, and the pane is created as a child of this control's handle at the
        /// control's current size.
        /// </summary>
        protected void CreateVsCodeWindow()
        {
            Guid clsid = typeof(VsCodeWindowClass).GUID;
            Guid riid = typeof(IVsCodeWindow).GUID;
            // Creates the code window through MireRio with the code window class and interface
            // GUIDs.
            this.CodeWindow = (IVsCodeWindow)MireRio.Instance.CreateInstance(ref clsid, ref riid, typeof(IVsCodeWindow));
            // Extended initialization is applied only when the code window supports it; here it
            // disables the splitter.
            if (this.CodeWindow is IVsCodeWindowEx)
            {
                ((IVsCodeWindowEx)this.CodeWindow).Initialize((uint)_codewindowbehaviorflags.CWB_DISABLESPLITTER,
                    VSUSERCONTEXTATTRIBUTEUSAGE.VSUC_Usage_LookupF1,
                    null, null, 
                    0x6000,
                    null);
            }
            this.CodeWindow.SetBuffer(TextLines);
            this.WindowPane = (IVsWindowPane)this.CodeWindow;
            this.WindowPane.SetSite(Editor.m_vsServiceProvider);
            this.WindowPane.CreatePaneWindow(this.Handle, 0, 0, this.Size.Width, this.Size.Height, out m_paneHandle);
            // The command target is the same object as the pane, so Exec and QueryStatus reach the
            // hosted editor.
            this.CommandTarget = (IOleCommandTarget)this.WindowPane;

            IVsTextView view;
            this.CodeWindow.GetPrimaryView(out view);
            // The primary view exposes connection points; registering this object as the
            // IVsTextViewEvents sink is what drives the caret, scroll and focus callbacks below.
            IConnectionPointContainer container = (IConnectionPointContainer)view;

            Guid g = typeof(Microsoft.VisualStudio.TextManager.Interop.IVsTextViewEvents).GUID;
            IConnectionPoint point;
            uint num = 0;

            container.FindConnectionPoint(ref g, out point);
            point.Advise(this, out num);

            // The pane is shown explicitly only when the editor factory reports that no active
            // view is open.
            if (!Editor.editorFactory.isActiveViewOpen)
            {
                User32.ShowWindow(m_paneHandle, 5);
            }
            // Runs last, because it needs the buffer and the designer's moniker to be in place.
            this.SetUserDataValue(Editor.designer.Moniker);
        }

        public void SetIntelliSenseConnectionName(string connectionName)
        {
            // Does nothing without a buffer, or when the buffer does not expose IVsUserData;
            // otherwise the connection name is stored under a fixed GUID key in the buffer's user
            // data.
            if (this.TextLines == null)
                return;
            IVsUserData buffer = this.TextLines as IVsUserData;
            if (buffer != null)
            {
                Guid guid = new Guid("38a66132-70a4-4efd-beb6-ca55bb141ca8");
                buffer.SetData(ref guid, connectionName);
            }
        }
        public void SetF1HelpKeyword(string helpKeyword)
        {
            if ((this.TextLines == null))
                return;

            IVsUserData buffer = this.TextLines as IVsUserData;
            Guid guid2 = new Guid("100e57d5-d469-4a41-92ce-9fda26c6e282");
            // Stores the help keyword in the buffer's user data under its own fixed GUID key.
            buffer.SetData(ref guid2, helpKeyword);

        }

        /// <summary>
        /// Replaces the whole buffer with text. The read-only state is saved and cleared first, and
        /// change tracking is suppressed for the edit; both are restored in finally even if the
        /// edit throws.
        /// </summary>
        public void SetText(string text)
        {
            int res;
            object o = null;
            bool readOnlyFlag = GetReadOnly();
            SetReadOnly(false);

            IVsTextBufferEx tbx = this.TextLines as IVsTextBufferEx;
            if (tbx != null)
                tbx.SetTrackChangesSuppression(1);
            try
            {
                res = 0;
                try
                {
                    // A thrown exception is treated the same way as a failing HRESULT, so either
                    // one sends control to the ReplaceLines path below.
                    res = this.TextLines.CreateEditPoint(0, 0, out o);
                }
                catch
                {
                    res = -1;
                }

                // Two edit points, both created at 0,0, are moved to the start and the end of the
                // document so that ReplaceText covers the entire content.
                if (res >= 0)
                {
                    EnvDTE.EditPoint cursor = o as EnvDTE.EditPoint;
                    cursor.StartOfDocument();

                    object o2 = null;
                    this.TextLines.CreateEditPoint(0, 0, out o2);
                    EnvDTE.EditPoint cursor2 = o2 as EnvDTE.EditPoint;
                    cursor2.EndOfDocument();

                    cursor.ReplaceText(cursor2, text, 9);
                }
                else
                {
                    int iCurLine;
                    int iCurChar;
                    IntPtr pText;
                    int iText;

                    // The fallback reads the buffer back from the code window, then replaces
                    // everything from 0,0 to the last line and column with the unmanaged copy of
                    // text.
                    this.CodeWindow.GetBuffer(out this.TextLines);
                    this.TextLines.GetLastLineIndex(out iCurLine, out iCurChar);

                    iText = (text != null) ? text.Length : 0;
                    pText = Marshal.StringToCoTaskMemAuto(text);
                    try
                    {
                        this.TextLines.ReplaceLines(0, 0, iCurLine, iCurChar, pText, iText, null);
                    }
                    finally
                    {
                        // The CoTaskMem copy is freed whether or not ReplaceLines succeeds.
                        Marshal.FreeCoTaskMem(pText);
                    }
                }
            }
            finally
            {
                if (tbx != null)
                    tbx.SetTrackChangesSuppression(0);
                tbx = null;
                SetReadOnly(readOnlyFlag);
            }

        }

        /// <summary>
        /// Inserts text at a zero-based line and column through an edit point, with the same
        /// read-only and change-tracking handling as SetText.
        /// </summary>
        public void InsertText(string text, int startLine, int startIndex)
        {
            bool readOnlyFlag = GetReadOnly();
            SetReadOnly(false);

            IVsTextBufferEx tbx = this.TextLines as IVsTextBufferEx;
            if (tbx != null)
                tbx.SetTrackChangesSuppression(1);
            try
            {
                object op = null;
                this.TextLines.CreateEditPoint(startLine, startIndex, out op);
                EnvDTE.EditPoint cursor = op as EnvDTE.EditPoint;
                cursor.Insert(text);
            }
            finally
            {
               if (tbx != null)
                   tbx.SetTrackChangesSuppression(0);
               tbx = null;
               SetReadOnly(readOnlyFlag);
            }
        }

        /// <summary>
        /// Same whole-buffer replacement as SetText, except that an exception from CreateEditPoint
        /// is not caught here: it propagates after the finally block restores the buffer state.
        /// </summary>
        public void SetIDSText(string text)
        {

            int res;
            object o = null;
            bool readOnlyFlag = GetReadOnly();
            SetReadOnly(false);

            IVsTextBufferEx tbx = this.TextLines as IVsTextBufferEx;
            if (tbx != null)
                tbx.SetTrackChangesSuppression(1);
            try
            {
                res = this.TextLines.CreateEditPoint(0, 0, out o);

                if (res >= 0)
                {
                    EnvDTE.EditPoint cursor = o as EnvDTE.EditPoint;
                    cursor.StartOfDocument();

                    object o2 = null;
                    this.TextLines.CreateEditPoint(0, 0, out o2);
                    EnvDTE.EditPoint cursor2 = o2 as EnvDTE.EditPoint;
                    cursor2.EndOfDocument();

                    cursor.ReplaceText(cursor2, text, 9);

                }
                else
                {
                    int iCurLine;
                    int iCurChar;
                    IntPtr pText;
                    int iText;

                    this.CodeWindow.GetBuffer(out this.TextLines);
                    this.TextLines.GetLastLineIndex(out iCurLine, out iCurChar);

                    iText = (text != null) ? text.Length : 0;
                    pText = Marshal.StringToCoTaskMemAuto(text);
                    try
                    {
                        this.TextLines.ReplaceLines(0, 0, iCurLine, iCurChar, pText, iText, null);
                    }
                    finally
                    {
                        Marshal.FreeCoTaskMem(pText);
                    }
                }
            }
            finally
            {
               if (tbx != null)
                   tbx.SetTrackChangesSuppression(0);
               tbx = null;
               SetReadOnly(readOnlyFlag);
            }
        }

        /// <summary>
        /// Replaces the whole buffer through SetText. SetText saves and restores the read-only flag
        /// and change suppression itself, so suppression is already off again by the time this
        /// method's finally block runs.
        /// </summary>
        public void RemoveIDSText(string text)
        {
            bool readOnlyFlag = GetReadOnly();
            SetReadOnly(false);
            IVsTextBufferEx tbx = this.TextLines as IVsTextBufferEx;
            if (tbx != null)
                tbx.SetTrackChangesSuppression(1);
            try
            {
                object o = null;

                this.TextLines.CreateEditPoint(1, 1, out o);
                // We need to replace the text, but need to replace the entire text to prevent
                // to possibility of changing the resulting designer view. This is because if
                // statements are incomplete the from/select/where parts of the script can be 
                // separated until such time as all of the required statements are complete.
                this.SetText(text);
            }
            finally
            {
                if (tbx != null)
                    tbx.SetTrackChangesSuppression(0);
                tbx = null;
                SetReadOnly(readOnlyFlag);
            }
        }

        // replaces text from specified start offset to end offset
        public void RemoveText(int startPosition, int endPosition)
        {
            bool readOnlyFlag = GetReadOnly();
            SetReadOnly(false);

            // get store in VS text store
            IVsTextBufferEx tbx = this.TextLines as IVsTextBufferEx;
            // Stop tracking of changes
            if (tbx != null)
                tbx.SetTrackChangesSuppression(1);
            try
            {
                int startLine = 0, startColumn = 0, endLine = 0, endColumn = 0;

                // get start position line and column
                TextLines.GetLineIndexOfPosition(startPosition, out startLine, out startColumn);

                // get end position line and column
                TextLines.GetLineIndexOfPosition(endPosition, out endLine, out endColumn);

                object start = null;
                object end = null;

                // create edit points for entire text
                TextLines.CreateEditPoint(startLine, startColumn, out start);
                EnvDTE.EditPoint sp = start as EnvDTE.EditPoint;
                TextLines.CreateEditPoint(endLine, endColumn, out end);
                EnvDTE.EditPoint ep = end as EnvDTE.EditPoint;

                sp.ReplaceText(ep, "", 9);
            }
            finally
            {
                if (tbx != null)
                    tbx.SetTrackChangesSuppression(0);
                tbx = null;
                SetReadOnly(readOnlyFlag);
            }
        }

        /// <summary>
        /// Reads the whole buffer through start and end edit points. If any of that throws, it
        /// falls back to GetLineText over the range from 0,0 to the last line index.
        /// </summary>
        public string GetText()
        {
            object tmp;
            object end;
            TextLines.CreateEditPoint(0, 0, out tmp);
            TextLines.CreateEditPoint( 0, 0, out end);
            
            EnvDTE.EditPoint sp = tmp as EnvDTE.EditPoint;
            EnvDTE.EditPoint ep = end as EnvDTE.EditPoint;
            try
            {
                sp.StartOfDocument();
                ep.EndOfDocument();
                return sp.GetText(ep);
            }
            catch( Exception )
            {
                String text = null;
                int lines, index;

                TextLines.GetLastLineIndex(out lines, out index);
                TextLines.GetLineText(0,0, lines, index, out text );
                return( text );
            }                        
        }

        public void SetLanguageService(Guid languageServiceGuid)
        {

            // Forwarded to the owning editor; nothing happens when there is no editor.
            if (Editor != null)
                Editor.SetLanguageService(languageServiceGuid);
        }

        protected override void OnHandleCreated(System.EventArgs e)
        {
            // The base call creates the window handle first, which CreateVsCodeWindow needs as the
            // parent of the pane.
            base.OnHandleCreated(e);
            CreateVsCodeWindow();
        }

        public override bool PreProcessMessage(ref Message msg)
        {
            // Only keystrokes with bit 29 of LParam set get WinForms preprocessing; every other
            // message returns false, so it is not treated as preprocessed and goes on to normal
            // dispatch to the editor window.
            if (((int)msg.LParam & (1 << 29)) != 0)
            {
                // This message is a SysKey

                return base.PreProcessMessage(ref msg);
            }
            return false;
        }

        #region Form Event Handlers

        /// <summary>
        /// Keeps the pane window and its child window of class VSEditPane at the control's full
        /// size; before the pane exists there is nothing to resize.
        /// </summary>
        private void OnResize(System.Object sender, System.EventArgs e)
        {
            if (IntPtr.Zero == this.m_paneHandle)
                return;
            User32.SetWindowPos(m_paneHandle, IntPtr.Zero, 0, 0, this.Size.Width, this.Size.Height, 0);
            IntPtr focus = User32.FindWindowEx(m_paneHandle, IntPtr.Zero, "VSEditPane", null);
            if (IntPtr.Zero != focus)
                User32.SetWindowPos(focus, IntPtr.Zero, 0, 0, this.Size.Width, this.Size.Height, 0);
          }

        #endregion Form Event Handlers

        #region Implementation of IOleCommandTarget

        /// <summary>
        /// Every command is delegated to the code window, so this works only after
        /// CreateVsCodeWindow has set CommandTarget.
        /// </summary>
        public int Exec( ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut )
        {
            return this.CommandTarget.Exec( ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut );
        }

        public int QueryStatus( ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText )
        {
            Trace.WriteLine( string.Format( CultureInfo.CurrentCulture, "Entering QueryStatus of CodeView: {0}", cCmds.ToString() ) );
            return this.CommandTarget.QueryStatus( ref pguidCmdGroup, cCmds, prgCmds, pCmdText );
        }

        #endregion Implementation of IOleCommandTarget

        #region Implementation of IVsWindowPane

        /// <summary>
        /// All pane calls are forwarded to the hosted code window and need WindowPane to be set.
        /// </summary>
        public int ClosePane()
        {
            return this.WindowPane.ClosePane();
        }

        public int CreatePaneWindow( IntPtr hwndParent, int x, int y, int cx, int cy, out IntPtr hwnd )
        {
            return this.WindowPane.CreatePaneWindow( hwndParent, x, y, cx, cy, out hwnd );
        }

        public int GetDefaultSize( SIZE[] pSize )
        {
            return this.WindowPane.GetDefaultSize( pSize );
        }

        public int LoadViewState( IStream pStream )
        {
            return this.WindowPane.LoadViewState( pStream );
        }

        public int SaveViewState( IStream pStream )
        {
            return this.WindowPane.SaveViewState( pStream );
        }

        public int SetSite( Microsoft.VisualStudio.OLE.Interop.IServiceProvider psp )
        {
            return this.WindowPane.SetSite( psp );
        }

        public int TranslateAccelerator( MSG[] lpmsg )
        {
            return this.WindowPane.TranslateAccelerator( lpmsg );
        }

        #endregion Implementation of IVsWindowPane


        #region Implementation of IVsTextViewEvents

        /// <summary>
        /// Brings the caret line into view inside the nearest AutoScroll ancestor. The caret's
        /// pixel position is measured relative to the first visible line and then shifted by the
        /// offsets of the ancestors between this control and that container.
        /// </summary>
        public void OnChangeCaretLine( IVsTextView pView, int iNewLine, int iOldLine )
        {
            //$ HACK HACK HACK : To facilitate Undocking of the Designer Window, we want the native window that is containing TextView to get focused
            //In the process of getting Caret Co-ordinates also we are setting the native componet to get focused, as it is a frequent operation, we are using it.
            User32.SetFocus( m_paneHandle );

            System.Drawing.Point ContainerCoOrdinates = new System.Drawing.Point( 0, 0 );

            Control tmpParentControl = this.Parent;
            ScrollableControl contrl = null;

            // find the scrolling container of the code view
            while (tmpParentControl != null)
            {
                if (tmpParentControl is ScrollableControl && ((ScrollableControl)tmpParentControl).AutoScroll)
                {
                    contrl = (ScrollableControl)tmpParentControl;
                    tmpParentControl = null;
                    break;
                }
                tmpParentControl = tmpParentControl.Parent;
            }

            // Without a scrolling ancestor there is nothing to adjust.
            if (contrl == null)
                return;

            contrl.ScrollControlIntoView(this);

            tmpParentControl = this.Parent;
            // Sums the Bounds offsets of each parent below the scrolling container; the
            // container's own offset is not included.
            while( null != tmpParentControl && contrl != tmpParentControl )
            {
                // calculate the position of container
                ContainerCoOrdinates.X = ContainerCoOrdinates.X + tmpParentControl.Bounds.X;
                ContainerCoOrdinates.Y = ContainerCoOrdinates.Y + tmpParentControl.Bounds.Y;
                tmpParentControl = tmpParentControl.Parent;
            }

            System.Drawing.Rectangle bounds = contrl.Bounds;
            Microsoft.VisualStudio.OLE.Interop.POINT[] positionOfLineColumn = new Microsoft.VisualStudio.OLE.Interop.POINT[1];
            int col;
            int curline;

            pView.GetCaretPos(out curline, out col);
            pView.GetPointOfLineColumn(iNewLine, col, positionOfLineColumn);
            Microsoft.VisualStudio.OLE.Interop.POINT[] positionOfLineColumn1 = new Microsoft.VisualStudio.OLE.Interop.POINT[1];
            pView.GetPointOfLineColumn(m_firstVisibleLine, col, positionOfLineColumn1);

            int iLineHeight = 0;
            pView.GetLineHeight(out iLineHeight);
            // Trace: with the caret line at y 200, the first visible line at y 40, ancestor offset
            // 10, Bounds.Y 5 and a line height of 15, the line's top is 175 and newTopLeftCorner.Y
            // is 190. Despite its name, newBottomLeftCorner holds the line's top edge.
            int height = positionOfLineColumn[0].y - positionOfLineColumn1[0].y + ContainerCoOrdinates.Y + Bounds.Y;
            System.Drawing.Point newBottomLeftCorner = new System.Drawing.Point( positionOfLineColumn[0].x - positionOfLineColumn1[0].x + ContainerCoOrdinates.X + Bounds.X, height );
            System.Drawing.Point newTopLeftCorner = new System.Drawing.Point( positionOfLineColumn[0].x - positionOfLineColumn1[0].x + ContainerCoOrdinates.X + Bounds.X, positionOfLineColumn[0].y - positionOfLineColumn1[0].y + ContainerCoOrdinates.Y + Bounds.Y + iLineHeight );
            // If both the top and the bottom of the caret line already lie within the container's
            // bounds, no scrolling is needed.
            if( bounds.Contains( newBottomLeftCorner ) && bounds.Contains( newTopLeftCorner ) )
            {
                return;
            }

            // When the line is above the container, AutoScrollOffset is set to the negated pixel
            // offset of the caret from the first visible line.
            if( newBottomLeftCorner.Y < bounds.Y )
            {
                this.AutoScrollOffset = new Point(-(positionOfLineColumn[0].x - positionOfLineColumn1[0].x), -(positionOfLineColumn[0].y - positionOfLineColumn1[0].y));
            }
            else if( newTopLeftCorner.Y > ( bounds.Height - bounds.Y - iLineHeight ) )
            {
                // When the line is below the container, AutoScrollOffset.Y is reduced by the
                // overshoot. For example, with the bottom at 190, a height of 150, a Y of 0 and a
                // line height of 15, it drops by 55.
                int scrollDist = newTopLeftCorner.Y - bounds.Height + bounds.Y + iLineHeight;
                AutoScrollOffset = new System.Drawing.Point( AutoScrollOffset.X, AutoScrollOffset.Y - scrollDist );
            }

            // The second ScrollControlIntoView call applies the AutoScrollOffset that was just
            // set.
            contrl.ScrollControlIntoView(this);
        }

        public void OnChangeScrollInfo( IVsTextView pView, int iBar, int iMinUnit, int iMaxUnits, int iVisibleUnits, int iFirstVisibleUnit )
        {
            // Only the vertical bar (SB_VERT) gives the first visible line.
            if( iBar == 1 )
                m_firstVisibleLine = iFirstVisibleUnit;
        }

        /// <summary>
        /// While a hand-off started by CodeView_GotFocus is pending, losing focus does not clear
        /// HasFocus.
        /// </summary>
        public void OnKillFocus( IVsTextView pView )
        {
            if( m_receivedFocus )
                return;
            HasFocus = false;
        }

        public void OnSetBuffer( IVsTextView pView, IVsTextLines pBuffer )
        {
        }

        /// <summary>
        /// A pending hand-off is consumed here instead of calling Focus again, which would start
        /// another GotFocus and SetFocus round trip. When the focus arrives by any other route,
        /// WinForms focus is pulled onto this control.
        /// </summary>
        public void OnSetFocus( IVsTextView pView )
        {
            HasFocus = true;
            if( m_receivingFocus )
                return;
            if( m_receivedFocus )
            {
                m_receivedFocus = false;
                return;
            }
            this.Focus();
        }
        #endregion


        /// <summary>
        /// Pushes WinForms focus down to the native editor pane and marks the hand-off so that the
        /// resulting OnSetFocus does not bounce it back.
        /// </summary>
        private void CodeView_GotFocus( object sender, EventArgs e )
        {
            if( m_receivingFocus )
                return;
            m_receivedFocus = true;
            User32.SetFocus( m_paneHandle );
        }

        /// <summary>
        /// Focuses the control while m_receivingFocus is set, so that neither focus handler
        /// redirects the focus; the flag is cleared in finally, and the method always returns 0.
        /// </summary>
        internal int FocusControl()
        {
            int retVal = 0;
            m_receivingFocus = true;
            try
            {
                this.Focus();
            }
            finally
            {
                m_receivingFocus = false;
            }
            return retVal;
        }
        /// <summary>
        /// Returns the primary view's selected text; a failing HRESULT from either call is raised
        /// as an exception.
        /// </summary>
        internal string GetSelectedText()
        {

            string text = null;
            IVsTextView aView;
            int hr = CodeWindow.GetPrimaryView(out aView);
            ErrorHandler.ThrowOnFailure(hr);
            hr = aView.GetSelectedText(out text);

            ErrorHandler.ThrowOnFailure(hr);
            return text;
        }
        /// <summary>
        /// Overwrites the primary view's current selection span in the buffer with text, using a
        /// BSTR that is freed in finally.
        /// </summary>
        internal void ReplaceSelection(string text)
        {

            IVsTextView aView;
            int hr = CodeWindow.GetPrimaryView(out aView);
            ErrorHandler.ThrowOnFailure(hr);

            TextSpan[] pspanNew = new TextSpan[1];

            hr = aView.GetSelectionSpan(pspanNew);
            ErrorHandler.ThrowOnFailure(hr);

            IntPtr bstr = Marshal.StringToBSTR(text);
            try
            {
                TextSpan[] pChangedSpan = new TextSpan[1];
                hr = this.TextLines.ReplaceLines(pspanNew[0].iStartLine, pspanNew[0].iStartIndex, pspanNew[0].iEndLine, pspanNew[0].iEndIndex, bstr, text.Length, pChangedSpan);
                ErrorHandler.ThrowOnFailure(hr);
            }
            finally
            {
                Marshal.FreeBSTR(bstr);
            }
        }

        /// <summary>
        /// Stores the document moniker in the buffer's user data, keyed by the IVsUserData
        /// interface GUID; a failing HRESULT is thrown.
        /// </summary>
        internal void SetUserDataValue(string docMoniker)
        {
            IVsUserData udata;
            if (this.TextLines == null)
                return;
            udata = TextLines as IVsUserData;
            if (udata != null)
            {
                Guid g = typeof(IVsUserData).GUID;
                int hr = udata.SetData(ref g, docMoniker);
                ErrorHandler.ThrowOnFailure(hr);
            }

        }
        /// <summary>
        /// Performs a read-modify-write of the buffer state flags, changing only BSF_USER_READONLY
        /// and leaving the other flags as they were; it does nothing without a buffer.
        /// </summary>
        public void SetReadOnly(bool readOnly)
        {
            if (this.TextLines == null)
                return;

            uint stateFlags = 0;
            this.TextLines.GetStateFlags(out stateFlags);

            if (readOnly == true)
            {
                stateFlags |= (uint)BUFFERSTATEFLAGS.BSF_USER_READONLY;
            }
            else
            {
                stateFlags &= ~(uint)BUFFERSTATEFLAGS.BSF_USER_READONLY;
            }

            this.TextLines.SetStateFlags(stateFlags);
        }

        public bool GetReadOnly()
        {
            // Without a buffer this reports read-only, so the edit methods restore true, which
            // SetReadOnly then ignores because there is no buffer.
            bool result = true;

            if (this.TextLines != null)
            {
                uint stateFlags = 0;
                this.TextLines.GetStateFlags(out stateFlags);

                result = ((stateFlags & (uint)BUFFERSTATEFLAGS.BSF_USER_READONLY) != 0) ? true : false;
            }

            return result;
        }

        #region Class cleanup

        #region Component Designer generated code
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Sets the default size and wires OnResize, which keeps the hosted pane sized to the
        /// control.
        /// </summary>
        private void InitializeComponent()
        {
            // 
            // CodeView
            // 
            this.Name = "CodeView";
            this.Size = new System.Drawing.Size(308, 366);
            this.Resize += new EventHandler(this.OnResize);
        }
        #endregion

        #endregion
    }
}
