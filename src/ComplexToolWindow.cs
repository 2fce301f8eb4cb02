/*
 * Hosts a composite control in a Visual Studio tool window for working with an XML column: a text
 * editor, a data grid, a sample pane and a grid of XSR objects with OK, Cancel and Help buttons.
 * The constructor creates the control, and Init must then be called before each use to reset its
 * contents, localize its texts, bind the XSR table, apply the default font and set up the grid's
 * columns. The source properties read and write the text through the control's core editor. While
 * a text view reported by the focus events has focus, accelerator keys and command execution and
 * status queries are passed to that view; otherwise keys go to the base pane and commands are
 * reported as not supported.
 */
namespace IBM.Data.Tools.GUI.Designers 
{
    using System;
    using System.Runtime.InteropServices;
    using Microsoft.VisualStudio.Shell;


    using OLE = Microsoft.VisualStudio.OLE.Interop;






    using IBM.Data.Tools;

    using Microsoft.VisualStudio.TextManager.Interop;
using System.Data;
using IBM.Data.Tools.Provider.Common;
    using System.Windows.Forms;
    using RenbeVio.XML;

    /// <summary>
    /// This class implements the tool window exposed by this package and hosts a user control.
    ///
    /// In Visual Studio tool windows are composed of a frame (implemented by the shell) and a pane, 
    /// usually implemented by the package implementer.
    ///
    /// This class derives from the ToolWindowPane class provided from the MPF in order to use its 
    /// implementation of the IVsWindowPane interface.
    /// </summary>
    [Guid("5e9d18dc-70b0-41cc-883f-0411840498ba")]
    public class ComplexToolWindow : ToolWindowPane, Microsoft.VisualStudio.OLE.Interop.IOleCommandTarget, IVsTextViewEvents
    {
  
        /// <summary>
        /// Created in the constructor, so it is set before any property or Init reaches into it.
        /// </summary>
        private CompositeControl control1;
        /// <summary>
        /// Set by OnSetFocus and cleared by OnKillFocus; when not null it receives accelerator keys
        /// in PreProcessMessage and every Exec and QueryStatus call.
        /// </summary>
        private IVsTextView focusedTextView;
        private int m_rowNumber;
        /// <summary>
        /// Stored by Init from its rowNum argument; this class never reads it otherwise.
        /// </summary>
        public int RowNumber
        {
            set
            {
                m_rowNumber = value;
            }
            get
            {
                return m_rowNumber;
            }
        }

        /// <summary>
        /// Same behavior as SourceDocument: both go to the same editor control, so text set through
        /// one is read back through the other.
        /// </summary>
        public string SourceDocumentString
        {
            set
            {
                control1.coreEditorControl.SetText(value);
            }
            get
            {
                return control1.coreEditorControl.GetText();
            }
        }

        public string SourceDocument
        {
            set
            {
                control1.coreEditorControl.SetText(value);
            }
            get
            {
                return control1.coreEditorControl.GetText();
            }
        }

        /// <summary>
        /// Resets the control for a new column, then binds the XSR objects and configures the grid.
        /// The grid setup relies on xsrObjects having been bound first, because the column-count
        /// check below sees the columns that binding creates.
        /// </summary>
        public void Init(string xmlcolName, string tableName, string schemaName, int rowNum, DataTable xsrObjects, VSConnection vsConn)
        {
            // Localized labels and tab texts are set before the other contents are reset.
            setPageTexts();

            // Any XML data and grid rows from an earlier Init are dropped, so nothing from a
            // previous column remains visible.
            control1.XmlData = null;
            control1.dataGrid1.DataSource = new DataTable();

            this.Caption = Utilities.Common.CNLS.loadString("DB2_XMLDES");
            control1.dB2XSRControl1.StatusLabel.Text = "";

            control1.rtSample.Text = "";

            // Any exception from selecting the first tab is discarded, and Init goes on.
            try
            {
                control1.tabControl1.TabIndex = 0;
                control1.tabControl1.SelectedIndex = 0;
            }
            catch { }


            // Shows the qualified name, for example schema "S", table "T" and column "C" give
            // "S.T.C".
            control1.textBox1.Text = schemaName + "." + tableName + "." + xmlcolName;
            // The handlers an earlier Init added to the same window are removed first, so each
            // button raises its click handler once.
            control1.dB2XSRControl1.btnOK.Click -= new EventHandler(control1.button2_Click);
            control1.dB2XSRControl1.btnCancel.Click -= new EventHandler(control1.btnCancel_Click);
            control1.dB2XSRControl1.HelpButton.Click -= new EventHandler(control1.btnhelp_Click);
            control1.dB2XSRControl1.btnOK.Click += new EventHandler(control1.button2_Click);
            control1.dB2XSRControl1.btnCancel.Click += new EventHandler(control1.btnCancel_Click);
            control1.dB2XSRControl1.HelpButton.Click += new EventHandler(control1.btnhelp_Click);



            // Binding the table replaces the grid's columns and rows with those of xsrObjects.
            control1.dB2XSRControl1.c1FlexGrid1.DataSource = xsrObjects;
            RowNumber = rowNum;


            XMLColumn = xmlcolName;
            Table = tableName;
            Schema = schemaName;

         
            // Font name and size come from the shared font settings; the style is kept from the
            // control's current font.
            string fontname;
            db2vcxml.FontSettings.GetDefaultFontName(out fontname);


            float fontSize;
            db2vcxml.FontSettings.GetDefaultFontSize(out fontSize);


            // One font instance is assigned to every control below.
            System.Drawing.Font f = new System.Drawing.Font(fontname, fontSize,
                control1.Font.Style);
            control1.tabControl1.Font = f;
            control1.tabControl1.TabPages[0].Font = f;
            control1.tabControl1.TabPages[1].Font = f;
            // Expects at least three tab pages.
            control1.tabControl1.TabPages[2].Font = f;

            control1.dataGrid1.Font = f;
            control1.label1.Font = f;
            control1.textBox1.Font = f;
            control1.dB2XSRControl1.c1FlexGrid1.Font = f;
            control1.rtSample.Font = f;


            // Only the direct child controls of the XSR control get the font; controls nested
            // deeper are not reached by this loop.
            for (int i = 0; i < control1.dB2XSRControl1.Controls.Count; i++)
            {
                control1.dB2XSRControl1.Controls[i].Font = f;
            }

            control1.dB2XSRControl1.c1FlexGrid1.ShowCursor = true;
         


            // More than one column means the bound table supplied its columns; otherwise the else
            // branch adds two columns so that captions can be set on them.
            if (control1.dB2XSRControl1.c1FlexGrid1.Cols.Count > 1)
            {
                try
                {
                    // The filter row is created only on the first Init for this grid and kept in
                    // Tag, so later calls do not add a second filter.
                    if (control1.dB2XSRControl1.c1FlexGrid1.Tag == null)
                    {
                        FilterRow filter = new FilterRow(control1.dB2XSRControl1.c1FlexGrid1);
                        control1.dB2XSRControl1.c1FlexGrid1.Tag = filter;
                    }

                    // Columns are hidden both by index and by name. If any lookup or step in this
                    // block throws, the catch discards the exception and the remaining steps,
                    // including row selection, are skipped.
                    control1.dB2XSRControl1.c1FlexGrid1.Cols[3].Visible = false;
                    control1.dB2XSRControl1.c1FlexGrid1.Cols["COMPONENT"].Visible = false;
                    control1.dB2XSRControl1.c1FlexGrid1.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
                    control1.dB2XSRControl1.c1FlexGrid1.AutoSizeCol(1);
                    control1.dB2XSRControl1.c1FlexGrid1.AutoSizeCol(2);
                    control1.dB2XSRControl1.c1FlexGrid1.AutoSizeCol(7);

                    // Captions are loaded from localized strings with every "&" removed; the next
                    // two lines also strip "(E)" and "(W)" from them.
                    control1.dB2XSRControl1.c1FlexGrid1.Cols[2].Caption = Utilities.Common.CNLS.loadString("XSR_NAME").Replace("&", "");
                    control1.dB2XSRControl1.c1FlexGrid1.Cols[1].Caption = Utilities.Common.CNLS.loadString("XSR_SCHEMA").Replace("&", "");
                    control1.dB2XSRControl1.c1FlexGrid1.Cols[2].Caption = control1.dB2XSRControl1.c1FlexGrid1.Cols[2].Caption.Replace("(E)", "");
                    control1.dB2XSRControl1.c1FlexGrid1.Cols[1].Caption = control1.dB2XSRControl1.c1FlexGrid1.Cols[1].Caption.Replace("(W)", "");


                    control1.dB2XSRControl1.c1FlexGrid1.Cols["COMPONENT"].Visible = false;

                    // This column is found by its localized name, so the lookup depends on the
                    // loaded string matching the column's name.
                    control1.dB2XSRControl1.c1FlexGrid1.Cols[Utilities.Common.CNLS.loadString("XSR_VALID")].Visible = false;
                    control1.dB2XSRControl1.c1FlexGrid1.Cols["Namespaces"].Visible = false;
                    control1.dB2XSRControl1.c1FlexGrid1.Cols[8].Visible = false;

                    // Row 2, the first data row, is selected when the grid has one.
                    if (control1.dB2XSRControl1.c1FlexGrid1.Rows.Count > 2)
                    {
                        control1.dB2XSRControl1.c1FlexGrid1.Row = 2;
                    }
                }
                catch { }
            }
            else
            {
                try
                {
                    control1.dB2XSRControl1.c1FlexGrid1.Cols.Add();
                    control1.dB2XSRControl1.c1FlexGrid1.Cols.Add();
                    // As in the populated case above, the schema caption goes on column 1 and the
                    // name caption on column 2.
                    control1.dB2XSRControl1.c1FlexGrid1.Cols[2].Caption = Utilities.Common.CNLS.loadString("XSR_NAME").Replace("&", "");
                    control1.dB2XSRControl1.c1FlexGrid1.Cols[1].Caption = Utilities.Common.CNLS.loadString("XSR_SCHEMA").Replace("&", "");
                }
                catch { }
            }

            // Applies to the grid whichever branch ran above.
            control1.dB2XSRControl1.c1FlexGrid1.ExtendLastCol = true;
            control1.dB2XSRControl1.c1FlexGrid1.BackColor = System.Drawing.SystemColors.Window;
            // The connection is handed to the XSR control last, after its grid has been set up.
            control1.dB2XSRControl1.vsConn = vsConn;

        }

        /// <summary>
        /// Fills the labels, tab page texts and button texts from localized strings by key.
        /// </summary>
        private void setPageTexts()
        
        {
            control1.label1.Text = Utilities.Common.CNLS.loadString("SOURCE");
            control1.tabPage1.Text = Utilities.Common.CNLS.loadString("TEXT_VIEW");
            control1.tabPage2.Text = Utilities.Common.CNLS.loadString("GRID_VIEW");
            control1.tabPage3.Text = Utilities.Common.CNLS.loadString("SAMPLE_FILE");
            control1.dB2XSRControl1.btnOpenFile.Text = Utilities.Common.CNLS.loadString("OPEN_XML_FILE");
            control1.dB2XSRControl1.btnOK.Text = Utilities.Common.CNLS.loadString("OK_BUTTON");
            control1.dB2XSRControl1.btnCancel.Text = Utilities.Common.CNLS.loadString("CANCEL_BUTTON");
            control1.dB2XSRControl1.HelpButton.Text = Utilities.Common.CNLS.loadString("HELP_BUTTON");


            control1.tabPage1.Text = Utilities.Common.CNLS.loadString("TEXT_VIEW");
            control1.tabPage2.Text = Utilities.Common.CNLS.loadString("GRID_VIEW");
            control1.tabPage3.Text = Utilities.Common.CNLS.loadString("SAMPLE_FILE");

           
        }

        /// <summary>
        /// Standard constructor for the tool window.
        /// </summary>
        public ComplexToolWindow() :
            base(null)
        {
            // Set the window title reading it from the resources.
            this.Caption = Utilities.Common.CNLS.loadString("DB2_XMLDES");
            // Set the image that will appear on the tab of the window frame
            // when docked with an other window
            // The resource ID correspond to the one defined in the resx file
            // while the Index is the offset in the bitmap strip. Each image in
            // the strip being 16x16.
            this.BitmapResourceID = 301;
            this.BitmapIndex = 0;


                        
            // The control is created after the base constructor and given this pane as its owner.
            control1 = new CompositeControl(this);
        }

        private string xmlColumn = "";
        private string table = "";
        private string schema = "";

        /// <summary>
        /// Stored by Init from its xmlcolName argument, as Table and Schema are from tableName and
        /// schemaName.
        /// </summary>
        public string XMLColumn
        {
            set
            {
                xmlColumn = value;
            }
            get
            {
                return xmlColumn;
            }
        }
        public string Table
        {
            set
            {
                table = value;
            }
            get
            {
                return table;
            }
        }
        public string Schema
        {
            set
            {
                schema = value;
            }
            get
            {
                return schema;
            }
        }
        /// <summary>
        /// Gives callers direct access to the hosted control and its child controls.
        /// </summary>
        public CompositeControl CompositeControl
        {
            get
            {
                return control1;
            }
        }

        /// <summary>
        /// Returning the composite control makes it the content the shell shows in the frame.
        /// </summary>
        public override System.Windows.Forms.IWin32Window Window
        {
            get
            {
                return control1;
            }
        }

        /// This method is called during the creation of the tool window
        public override void OnToolWindowCreated()
        {
            base.OnToolWindowCreated();

            // Let the frame inherit the key bindings of the editor identified by the guid.
            Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame windowFrame = (Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame)this.Frame;
            // The cast expects the pane's frame to implement IVsWindowFrame; the property value
            // passed is the guid held in EditorGuids.
            windowFrame.SetGuidProperty((int)Microsoft.VisualStudio.Shell.Interop.__VSFPROPID.VSFPROPID_InheritKeyBindings, ref IBM.Data.Tools.GUI.Designers.EditorGuids.HierarchyPropertyGuid);
        }

        /// <summary>
        /// While a text view has focus, a key message is offered to that view's accelerator
        /// translation instead of the base pane. It returns true only when the view reports S_OK;
        /// on any other result it returns false, and in that case the base is not consulted either.
        /// </summary>
        protected override bool PreProcessMessage(ref Message m)
        {
            if (focusedTextView != null)
            {
                //Make an MSG array
                Microsoft.VisualStudio.OLE.Interop.MSG[] msg = new Microsoft.VisualStudio.OLE.Interop.MSG[1];

                // The Windows Forms message fields are copied into the single-element MSG array
                // that TranslateAccelerator takes.
                msg[0].hwnd = m.HWnd;
                msg[0].message = (uint)m.Msg;
                msg[0].wParam = m.WParam;
                msg[0].lParam = m.LParam;

                // The focused view is cast to IVsWindowPane; if it does not implement that
                // interface the cast throws.
                Microsoft.VisualStudio.Shell.Interop.IVsWindowPane windowPane = (Microsoft.VisualStudio.Shell.Interop.IVsWindowPane)focusedTextView;

                if (windowPane.TranslateAccelerator(msg) == Microsoft.VisualStudio.VSConstants.S_OK)
                    return true;
                else
                    return false;
            }

            return base.PreProcessMessage(ref m);
        }

        /// <summary>
        /// Helper function to get to the browse object
        /// </summary>
        public Microsoft.VisualStudio.OLE.Interop.IServiceProvider ServiceProvider
        {
            get
            {
                // Returns null when the service is not available, because of the "as" cast.
                return this.GetService(typeof(Microsoft.VisualStudio.OLE.Interop.IServiceProvider)) as Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
            }
        }


        #region IOleCommandTarget
        /// <summary>
        /// Exec function for the UI commands
        /// </summary>
        /// <param name="pguidCmdGroup">Command Group</param>
        /// <param name="nCmdID">Command ID</param>
        /// <param name="nCmdexecopt">Command Option</param>
        /// <param name="pvaIn">Arguments In</param>
        /// <param name="pvaOut">Arguments Out</param>
        /// <returns>Result of the focused text view, or OLECMDERR_E_NOTSUPPORTED</returns>
        int Microsoft.VisualStudio.OLE.Interop.IOleCommandTarget.Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
        {
            // With a focused text view, the command is passed to it unchanged and its result is
            // returned as is.
            if (focusedTextView != null)
            {
                // The cast goes through object so the text view can be treated as a command
                // target.
                Microsoft.VisualStudio.OLE.Interop.IOleCommandTarget ctarget = (Microsoft.VisualStudio.OLE.Interop.IOleCommandTarget)(object)focusedTextView;
                return ctarget.Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);
            }

            //Not our command.
            return (int)(Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_NOTSUPPORTED);
        }

        /// <summary>
        /// Forwards the QueryStatus to the focused text view, if any.
        /// </summary>
        /// <returns>Result of the focused text view, or OLECMDERR_E_NOTSUPPORTED</returns>
        int Microsoft.VisualStudio.OLE.Interop.IOleCommandTarget.QueryStatus(ref Guid pguidCmdGroup, uint cCmds, Microsoft.VisualStudio.OLE.Interop.OLECMD[] prgCmds, IntPtr pCmdText)
        {
            // Follows the same rule as Exec, so the status shown for a command matches whether
            // Exec would reach the view.
            if (focusedTextView != null)
            {
                Microsoft.VisualStudio.OLE.Interop.IOleCommandTarget ctarget = (Microsoft.VisualStudio.OLE.Interop.IOleCommandTarget)(object)focusedTextView;
                return ctarget.QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText);
            }
            return (int)(Microsoft.VisualStudio.OLE.Interop.Constants.OLECMDERR_E_NOTSUPPORTED);
        }


        #endregion
        #region IVsTextViewEvents Members

        /// <summary>
        /// Caret, scroll and buffer events are ignored; only the focus events change state.
        /// </summary>
        void Microsoft.VisualStudio.TextManager.Interop.IVsTextViewEvents.OnChangeCaretLine(Microsoft.VisualStudio.TextManager.Interop.IVsTextView pView, int iNewLine, int iOldLine)
        {
        }

        void Microsoft.VisualStudio.TextManager.Interop.IVsTextViewEvents.OnChangeScrollInfo(Microsoft.VisualStudio.TextManager.Interop.IVsTextView pView, int iBar, int iMinUnit, int iMaxUnits, int iVisibleUnits, int iFirstVisibleUnit)
        {
        }

        /// <summary>
        /// Once the view loses focus, keys go back to the base pane and commands are no longer
        /// forwarded.
        /// </summary>
        void Microsoft.VisualStudio.TextManager.Interop.IVsTextViewEvents.OnKillFocus(Microsoft.VisualStudio.TextManager.Interop.IVsTextView pView)
        {
            focusedTextView = null;
        }

        void Microsoft.VisualStudio.TextManager.Interop.IVsTextViewEvents.OnSetBuffer(Microsoft.VisualStudio.TextManager.Interop.IVsTextView pView, Microsoft.VisualStudio.TextManager.Interop.IVsTextLines pBuffer)
        {
        }

        /// <summary>
        /// Remembers the view that gained focus, so that keys and commands reach it until it loses
        /// focus.
        /// </summary>
        void Microsoft.VisualStudio.TextManager.Interop.IVsTextViewEvents.OnSetFocus(Microsoft.VisualStudio.TextManager.Interop.IVsTextView pView)
        {
            focusedTextView = pView;
        }

        #endregion
    }


}
