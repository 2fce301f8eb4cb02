/*
 * Shows a generated SQL script between two editable panes, one for script header text and one for
 * trailer text, and lets the user add the script to the project. Each edit in either pane is
 * stored on the parent script designer, which then regenerates the whole script into the read-only
 * display widget. The view attaches an owner-drawn "add to project" item to the display widget's
 * context menu, which is the same menu object the view itself shows. SQLDisplayerWidget stores the
 * displayed SQL and status text in the SQL and STATUS_BAR_LABEL nodes of the master DOM. Its
 * hidden mode combo box can regenerate the code once in a chosen mode and then put the designer's
 * mode back.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Resources;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Data;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using EnvDTE;
using IBM.Data.Tools;
using IBM.Data.Tools.Design.Core;
using IBM.Data.Tools.IBMObjects;
using DB2Intellisense;
using db2utillib;

namespace IBM.Data.Tools.GUI.Designers
{
    /// <summary>
    /// View that stacks the header editor, the generated-SQL widget and the trailer editor, and
    /// passes header and trailer edits on to the parent designer.
    /// </summary>
    [GuidAttribute("4E53C7C8-E4E1-42b2-BE61-5BBDE11DB916")]
    internal class SqlDisplayerView : FenveRaView
    {
        /// <summary>
        /// Owner-drawn context-menu entry; its Text is never painted because
        /// menuItemAddToProject_DrawItem draws a localized string instead.
        /// </summary>
        private MenuItem menuItemAddToProject;
        private SQLDisplayerWidget displayerWidget;
        private IBMIntellisenseEditor sqlHeader;
        private IBMIntellisenseEditor sqlTrailer;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.ComponentModel.IContainer components;
        internal SqlAnalysisEngine sqlAnalysisEngine;

        /// <summary>
        /// Runs InitializeComponent first so the child controls exist before the menu item and
        /// flags are set up.
        /// </summary>
        internal SqlDisplayerView()
        {
            InitializeComponent();
            XMLManagerRootTagName = "SQL_DISPLAYER_VIEW";
            IsFlagged = true;
            menuItemAddToProject = new MenuItem();
            menuItemAddToProject.Index = 0;
            menuItemAddToProject.OwnerDraw = true;
            menuItemAddToProject.Shortcut = Shortcut.CtrlA;
            menuItemAddToProject.Text = "addi to project";
            menuItemAddToProject.DrawItem += new DrawItemEventHandler(menuItemAddToProject_DrawItem);
            menuItemAddToProject.MeasureItem += new MeasureItemEventHandler(menuItemAddToProject_MeasureItem);
        }
        
        protected override  void InitializeTheMasterDomModel(string xPath)
        {
        }

        internal void SetGeneratorMode(IBMVSCodeGenerator.CodeGeneratorMode mode)
        {
            displayerWidget.Mode = mode;
            displayerWidget.PopulateModeItems();
        }

        /// <summary>
        /// Rebuilds the widget's context menu: each call removes at most its first entry, then
        /// appends the add-to-project item and hooks its Click handler.
        /// </summary>
        protected override void InitializeTheChildren(IBMVSWidgetManager manager, string xPath)
        {           
            // With zero entries nothing is removed; otherwise only index 0 is dropped, and any
            // later entries stay in place.
            switch (displayerWidget.ContextMenu.MenuItems.Count)
            {
                case 0: 
                    break;
                default: 
                    displayerWidget.ContextMenu.MenuItems.RemoveAt(0);
                    break;
            }

            displayerWidget.Initialize(this, null);
            displayerWidget.Sectionlize = false;
            displayerWidget.ExpandInitially = false;
            // Setting SQLAnalyzer here also forwards the engine to both editors before they are
            // initialized on the next lines.
            SQLAnalyzer = ParentDesigner.SQLAnalyzer;

            sqlHeader.Initialize(this, null);
            sqlTrailer.Initialize(this, null);

            //Option context menu
            displayerWidget.ContextMenu.MenuItems.Add(menuItemAddToProject);
            menuItemAddToProject.Click += new System.EventHandler(OnAddToProjectClick);
            // The view and the widget share one ContextMenu instance, so later changes to either
            // are seen by both.
            this.ContextMenu = displayerWidget.ContextMenu;
            F1HelpKeyword = "vs.ibmdb.dsgnr.showscript";
        }

        internal void SetModeText(string text)
        {
            displayerWidget.modeComboBox.Text = text;
        }

        /// <summary>
        /// Assumes ParentDesigner is an IBMVSScriptDesigner; the cast result is used without a null
        /// check.
        /// </summary>
        private void sqlHeader_OnDB2EditorTextChanged(object sender, string text)
        {
            IBMVSScriptDesigner designer = ParentDesigner as IBMVSScriptDesigner;
            // The header text is stored before generation so GenerateCode includes the new header.
            designer.ScriptHeaderText = text;
            string script = "";
            // If generation fails, the script still gets shown. A VSCreateDDLException that
            // carries DDL is shown as partial code. Any other exception, or one without DDL,
            // falls back to the script with no generated code.
            try
            {
                script = designer.GenerateCode();
            }
            catch (Exception ex)
            {
                IBM.Data.Tools.Provider.Common.VSCreateDDLException exCreateDDL = ex as IBM.Data.Tools.Provider.Common.VSCreateDDLException;
                if (null == exCreateDDL || null == exCreateDDL.DDL)
                {
                    script = designer.GenCodeWithnoCode();
                }
                else
                    if (null != exCreateDDL.DDL)
                    {
                        script = designer.GenCodeWithPartialCode(exCreateDDL.DDL);
                    }
            }
            finally
            {
                // Runs even when a fallback generator throws; script then still holds "" and the
                // display is cleared before the exception propagates.
                displayerWidget.SQLDisplayText = script;
            }
        }

        /// <summary>
        /// Mirrors the header handler but stores the text as ScriptTrailerText; generation,
        /// fallbacks and display are the same.
        /// </summary>
        private void sqlTrailer_OnDB2EditorTextChanged(object sender, string text)
        {
            IBMVSScriptDesigner designer = ParentDesigner as IBMVSScriptDesigner;
            designer.ScriptTrailerText = text;
            string script = "";
            try
            {
                script = designer.GenerateCode();
            }
            catch (Exception ex)
            {
                IBM.Data.Tools.Provider.Common.VSCreateDDLException exCreateDDL = ex as IBM.Data.Tools.Provider.Common.VSCreateDDLException;
                if (null == exCreateDDL || null == exCreateDDL.DDL)
                {
                    script = designer.GenCodeWithnoCode();
                }
                else
                    if (null != exCreateDDL.DDL)
                    {
                        script = designer.GenCodeWithPartialCode(exCreateDDL.DDL);
                    }
            }
            finally
            {
                displayerWidget.SQLDisplayText = script;
            }
        }

        /// <summary>
        /// Sets the captions of both editors from localized resources.
        /// </summary>
        public override void NLSize()
        {
            sqlTrailer.TitleCaption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("SQL_GEN_TRAILER_CODE");
            sqlHeader.TitleCaption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("SQL_GEN_HEADER_CODE");
        }

        public override void Accesselize()
        {            
        }

        /// <summary>
        /// Keeps the engine in m_sqlAnalyzer and also passes it to both editors.
        /// </summary>
        public override SqlAnalysisEngine SQLAnalyzer
        {
            get { return m_sqlAnalyzer; }
            set
            {
                m_sqlAnalyzer = value;
                // Only sqlHeader is checked; sqlTrailer is created alongside it in
                // InitializeComponent, so both are taken to exist or be missing together.
                if (sqlHeader == null)
                    return;
                sqlHeader.IBMSQLAnalyzer = value;
                sqlTrailer.IBMSQLAnalyzer = value;
            }
        }

        /// <summary>
        /// Writes nothing when no master DOM is attached; otherwise the widget saves its own nodes.
        /// </summary>
        public override void ToXML()
        {
            if (MasterModelDOM == null)
                return;
            displayerWidget.ToXML();
        }

        public override void FromXML()
        {
            if (MasterModelDOM == null)
                return;
            displayerWidget.FromXML();
        }

        internal string GetSqlText()
        {
            return displayerWidget.SQLDisplayText;
        }

        internal void SetSqlText(string text)
        {
            displayerWidget.SQLDisplayText = text;
        }

        internal string GetStatusText()
        {
            return displayerWidget.statusBarLabel.Text;
        }

        internal void SetStatusText(string text)
        {
            displayerWidget.statusBarLabel.Text = text;
        }

        /// <summary>
        /// Does nothing unless the parent designer is an IBMVSScriptDesigner.
        /// </summary>
        public void OnAddToProjectClick(object sender, EventArgs e)
        {
            IBMVSScriptDesigner Designer = this.ParentDesigner as IBMVSScriptDesigner;
            if (Designer == null)
            {
                return;
            }

            Designer.AddToProjectScript();
        }

        private void menuItemAddToProject_DrawItem(object sender, System.Windows.Forms.DrawItemEventArgs e)
        {
            // Ampersands are stripped so a mnemonic marker in the resource string is not painted
            // as a literal character.
            string strText = IBM.Data.Tools.Utilities.Common.CNLS.loadString("TOOLBAR_ADD_TO_PROJECT_SCRIPT_CMD").Replace("&", "");
            Image img = IBM.Data.Tools.GUI.Designers.DesignerGraphics.GetImage0();

             DrawMenu(sender, e, strText, img);
        }

        /// <summary>
        /// Paints the whole item by hand: a white fill, right-aligned text, a black border, a gray
        /// highlight in one specific state, and finally the image at the left edge.
        /// </summary>
        private void DrawMenu(object pSender, System.Windows.Forms.DrawItemEventArgs pEventArgs, string strText, Image pImage)
        {
            Rectangle rtBody = new Rectangle(pEventArgs.Bounds.X, pEventArgs.Bounds.Y, pEventArgs.Bounds.Width, pEventArgs.Bounds.Height);
            pEventArgs.Graphics.FillRectangle(Brushes.White,rtBody);

            MenuItem oMenuItem = (MenuItem)pSender;
            oMenuItem.ShowShortcut = true;

            StringFormat sFormat = new StringFormat();
            // Far alignment pushes the text to the right, which leaves the left side clear for the
            // image drawn at X + 5.
            sFormat.Alignment = StringAlignment.Far;
            sFormat.LineAlignment = StringAlignment.Center;           

			Rectangle r = rtBody;
			// The text rectangle is 5 pixels narrower than the bounds, which keeps the text off
			// the right border.
			r.Width -= 5;
            using (Font font = new Font("Microsoft Sans Serif", 8))
                pEventArgs.Graphics.DrawString(strText, font, Brushes.Black, r, sFormat);
            pEventArgs.Graphics.DrawRectangle(Pens.Black, rtBody);

            // Matches only when State is exactly Selected combined with NoAccelerator; any other
            // flag combination skips the highlight repaint.
            if (pEventArgs.State == (DrawItemState.Selected | DrawItemState.NoAccelerator))
            {
                pEventArgs.Graphics.FillRectangle(Brushes.LightGray, rtBody);
                using (Font font = new Font("Veranda", 8, FontStyle.Regular))
                    pEventArgs.Graphics.DrawString(strText, font, Brushes.Black, r, sFormat);
                pEventArgs.Graphics.DrawRectangle(Pens.Black, rtBody);
                pEventArgs.DrawFocusRectangle();
            }
            sFormat.Dispose();

            SizeF imageSizeF = pImage.PhysicalDimension;
            // Centers the image vertically. For example, Top 0, Bottom 25 and an image 16 high
            // give 25 / 2 = 12 by integer division, minus 8, so y = 4.
            pEventArgs.Graphics.DrawImage(pImage, pEventArgs.Bounds.X + 5, (pEventArgs.Bounds.Bottom + pEventArgs.Bounds.Top) / 2 - imageSizeF.Height / 2);
        }

        /// <summary>
        /// Reports a fixed 100 by 25 size, which matches the 25-pixel height the drawing code
        /// centers the image in, whatever the length of the text.
        /// </summary>
        private void menuItemAddToProject_MeasureItem(object sender, System.Windows.Forms.MeasureItemEventArgs e)
        {
            e.ItemWidth = 100;
            e.ItemHeight = 25;
            return;
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.displayerWidget = new IBM.Data.Tools.GUI.Designers.SQLDisplayerWidget();
            this.sqlHeader = new IBM.Data.Tools.GUI.Designers.IBMIntellisenseEditor();
            this.sqlTrailer = new IBM.Data.Tools.GUI.Designers.IBMIntellisenseEditor();
            this.SuspendLayout();
            // 
            // sqlDisplayerWidget1
            // 
            this.displayerWidget.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.displayerWidget.CodeGenerator = null;
            this.displayerWidget.DataConnectionXML = null;
            this.displayerWidget.ExpandInitially = false;
            this.displayerWidget.IncludeConnectionXML = true;
            this.displayerWidget.Location = new System.Drawing.Point(0, 128);
            this.displayerWidget.MasterModelDOM = null;
            this.displayerWidget.ModelDOMXpath = null;
            this.displayerWidget.MsgTitle = "IBMVSWidgetManager";
            this.displayerWidget.Name = "sqlDisplayerWidget1";
            this.displayerWidget.OriginalMasterModelDOM = null;
            this.displayerWidget.Sectionlize = false;
            this.displayerWidget.Size = new System.Drawing.Size(647, 340);
            this.displayerWidget.SQLDisplayText = "";
            this.displayerWidget.TabIndex = 1;
            this.displayerWidget.UIManager = null;
            this.displayerWidget.Value = null;
            this.displayerWidget.XMLManagerRootTagName = "SQL_SHOW";
            // 
            // sqlHeader
            // 
            this.sqlHeader.AccessibleRole = System.Windows.Forms.AccessibleRole.Text;
            this.sqlHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sqlHeader.AutoScroll = true;
            this.sqlHeader.CodeGenerator = null;
            this.sqlHeader.DataConnectionXML = null;
            this.sqlHeader.DontDisplaySQLError = false;
            this.sqlHeader.ExpandInitially = false;
            this.sqlHeader.Font = new System.Drawing.Font("Arial", 8.25F);
            this.sqlHeader.IncludeConnectionXML = true;
            this.sqlHeader.Location = new System.Drawing.Point(4, 4);
            this.sqlHeader.MasterModelDOM = null;
            this.sqlHeader.ModelDOMXpath = null;
            this.sqlHeader.Name = "ScriptHeaderEditor";
            this.sqlHeader.OriginalMasterModelDOM = null;
            this.sqlHeader.ReadOnly = false;
            this.sqlHeader.Sectionlize = true;
            this.sqlHeader.Size = new System.Drawing.Size(643, 126);
            this.sqlHeader.SQLValidateButton = null;
            this.sqlHeader.TabIndex = 0;
            this.sqlHeader.UIManager = null;
            this.sqlHeader.Value = null;
            this.sqlHeader.XMLManagerRootTagName = "IBM_VS_WIDGET_MANAGER";
            this.sqlHeader.OnDB2EditorTextChanged += new IBM.Data.Tools.GUI.Designers.IBMIntellisenseEditor.IBMEditorTextChangedEventHandler(this.sqlHeader_OnDB2EditorTextChanged);
            // 
            // sqlTrailer
            // 
            this.sqlTrailer.AccessibleRole = System.Windows.Forms.AccessibleRole.Text;
            this.sqlTrailer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sqlTrailer.AutoScroll = true;
            this.sqlTrailer.CodeGenerator = null;
            this.sqlTrailer.DataConnectionXML = null;
            this.sqlTrailer.DontDisplaySQLError = false;
            this.sqlTrailer.ExpandInitially = false;
            this.sqlTrailer.Font = new System.Drawing.Font("Arial", 8.25F);
            this.sqlTrailer.IncludeConnectionXML = true;
            this.sqlTrailer.Location = new System.Drawing.Point(4, 467);
            this.sqlTrailer.MasterModelDOM = null;
            this.sqlTrailer.ModelDOMXpath = null;
            this.sqlTrailer.Name = "ScriptTrailerEditor";
            this.sqlTrailer.OriginalMasterModelDOM = null;
            this.sqlTrailer.ReadOnly = false;
            this.sqlTrailer.Sectionlize = true;
            this.sqlTrailer.Size = new System.Drawing.Size(643, 126);
            this.sqlTrailer.SQLValidateButton = null;
            this.sqlTrailer.TabIndex = 2;
            this.sqlTrailer.UIManager = null;
            this.sqlTrailer.Value = null;
            this.sqlTrailer.XMLManagerRootTagName = "IBM_VS_WIDGET_MANAGER";
            this.sqlTrailer.OnDB2EditorTextChanged += new IBM.Data.Tools.GUI.Designers.IBMIntellisenseEditor.IBMEditorTextChangedEventHandler(this.sqlTrailer_OnDB2EditorTextChanged);
            // 
            // SQLDisplayerView
            // 
            this.Controls.Add(this.sqlTrailer);
            this.Controls.Add(this.sqlHeader);
            this.Controls.Add(this.displayerWidget);
            this.Name = "SQLDisplayerView";
            this.Size = new System.Drawing.Size(742, 609);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Disposes the components container when present, then lets the base class dispose the
        /// rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
        if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Widget that shows the SQL read-only with a status label below, and persists both to the
    /// master DOM.
    /// </summary>
    [GuidAttribute("9826423B-EBD2-43be-AE92-1B9CC3ACC5F5")]
    public class SQLDisplayerWidget : IBMVSWidgetManager
    {
        private System.Windows.Forms.Label ModeLabel;
        /// <summary>
        /// Internal so SqlDisplayerView.SetModeText can set its text; it stays hidden.
        /// </summary>
        internal System.Windows.Forms.ComboBox modeComboBox;
        private TableLayoutPanel tableLayoutPanel1;
        /// <summary>
        /// Internal so the view can read and set the status text directly.
        /// </summary>
        internal Label statusBarLabel;
        private IBMVSSQLDisplayerControl ibmvssqlDisplayerControl1;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Adopts the displayer control's context menu as its own, so menu items the view adds
        /// appear when right-clicking the SQL text.
        /// </summary>
        public SQLDisplayerWidget()
        {
            InitializeComponent();
            XMLManagerRootTagName = "SQL_SHOW";
            this.ContextMenu = ibmvssqlDisplayerControl1.ContextMenu;
            modeComboBox.Visible = false;            
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ModeLabel = new System.Windows.Forms.Label();
            this.modeComboBox = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.statusBarLabel = new System.Windows.Forms.Label();
            this.ibmvssqlDisplayerControl1 = new IBM.Data.Tools.GUI.Designers.IBMVSSQLDisplayerControl();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ModeLabel
            // 
            this.ModeLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.ModeLabel.AutoSize = true;
            this.ModeLabel.Location = new System.Drawing.Point(-100, -100);
            this.ModeLabel.Name = "ModeLabel";
            this.ModeLabel.Size = new System.Drawing.Size(34, 14);
            this.ModeLabel.TabIndex = 0;
            this.ModeLabel.Text = "label1";
            // 
            // ModeComboBox
            // 
            this.modeComboBox.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.modeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.modeComboBox.FormattingEnabled = true;
            this.modeComboBox.Location = new System.Drawing.Point(-100, -100);
            this.modeComboBox.Name = "ModeComboBox";
            this.modeComboBox.TabIndex = 1;
            this.modeComboBox.SelectedIndexChanged += new System.EventHandler(this.ModeComboBox_SelectedIndexChanged);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.AutoScroll = true;
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.tableLayoutPanel1.Controls.Add(this.statusBarLabel, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.ibmvssqlDisplayerControl1, 0, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 308F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 0F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(711, 338);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // StatusBarLabel
            // 
            this.statusBarLabel.AutoSize = true;
            this.statusBarLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.statusBarLabel.Location = new System.Drawing.Point(3, 311);
            this.statusBarLabel.Name = "StatusBarLabel";
            this.statusBarLabel.Size = new System.Drawing.Size(57, 14);
            this.statusBarLabel.TabIndex = 2;
            this.statusBarLabel.Text = "Static b ar";
            // 
            // ibmvssqlDisplayerControl1
            // 
            this.ibmvssqlDisplayerControl1.AcceptTab = false;
            this.ibmvssqlDisplayerControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ibmvssqlDisplayerControl1.AutoScroll = true;
            this.ibmvssqlDisplayerControl1.AutoSize = true;
            this.ibmvssqlDisplayerControl1.Font = new System.Drawing.Font("Arial", 8.25F);
            this.ibmvssqlDisplayerControl1.IndicatorMarginVisible = false;
            this.ibmvssqlDisplayerControl1.IndicatorMarginWidth = 0;
            this.ibmvssqlDisplayerControl1.Location = new System.Drawing.Point(3, 3);
            this.ibmvssqlDisplayerControl1.Name = "ibmvssqlDisplayerControl1";
            this.ibmvssqlDisplayerControl1.ReadOnlyMode = false;
            this.ibmvssqlDisplayerControl1.SelectionMarginWidth = 0;
            this.ibmvssqlDisplayerControl1.Size = new System.Drawing.Size(705, 302);
            this.ibmvssqlDisplayerControl1.TabIndex = 3;
            this.ibmvssqlDisplayerControl1.TextAreaVisualStyle.BackgroundFill = new ActiproSoftware.Drawing.SolidColorBackgroundFill(System.Drawing.SystemColors.Control);
            this.ibmvssqlDisplayerControl1.WordWrap = ActiproSoftware.SyntaxEditor.WordWrapType.Character;
            // 
            // SQLDisplayerWidget
            // 
            this.Controls.Add(this.ModeLabel);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.modeComboBox);
            this.Name = "SQLDisplayerWidget";
            this.Size = new System.Drawing.Size(717, 341);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Creates the SQL and STATUS_BAR_LABEL nodes that ToXML and FromXML later write and read.
        /// </summary>
        protected override void InitializeTheMasterDomModel(string xPath)
        {
            CreateAndAppendNode("SQL",null);
            CreateAndAppendNode("STATUS_BAR_LABEL", null);
        }

        /// <summary>
        /// Makes the SQL text read-only and refreshes its accessible name each time the control
        /// gains focus.
        /// </summary>
        protected override void InitializeTheChildren(IBMVSWidgetManager manager, string xPath) 
        {
            ibmvssqlDisplayerControl1.Enter += new System.EventHandler(ibmvs_Enter);
            ibmvssqlDisplayerControl1.ReadOnlyMode = true;
        }

        public override void NLSize()
        {
            ModeLabel.Text = IBM.Data.Tools.Utilities.Common.CNLS.loadString("SQL_GEN_CODE_GEN_MODE_LABEL");
            TitleCaption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("SQL_GEN_GENERATED_CODE");
        }

        /// <summary>
        /// Copies ModeLabel.Text, so it only carries localized text once NLSize has run.
        /// </summary>
        public override void Accesselize()
        {
            modeComboBox.AccessibleDescription = ModeLabel.Text;
            modeComboBox.AccessibleName = ModeLabel.Text;
        }

        /// <summary>
        /// Offers "Alter" only in ALTER mode. The strings must match the ones
        /// ModeComboBox_SelectedIndexChanged compares against.
        /// </summary>
        internal void PopulateModeItems() 
        {
            modeComboBox.Visible = false;
            if (Mode == IBMVSCodeGenerator.CodeGeneratorMode.ALTER)
            {
                modeComboBox.Items.AddRange(new object[] {"Automatic",
                                                          "Always Create",
                                                          "Create",
                                                          "Alter",
                                                          "Drop"});
            }
            else
            {
                modeComboBox.Items.AddRange(new object[] {"Automatic",
                                                          "Always Create",
                                                          "Create",
                                                          "Drop"});
            }
        }

        /// <summary>
        /// Stores the current SQL and status text; nothing is written without a master DOM.
        /// </summary>
        public override void ToXML()
        {
            if (MasterModelDOM == null)
                return;
            SetXmlNodeValueRelative("SQL", ibmvssqlDisplayerControl1.Text);
            SetXmlNodeValueRelative("STATUS_BAR_LABEL", statusBarLabel.Text);
        }

        /// <summary>
        /// Restores the SQL text and status label from the same two nodes ToXML writes.
        /// </summary>
        public override void FromXML()
        {
            ibmvssqlDisplayerControl1.Text = GetXmlNodeValueRelative("SQL");
            statusBarLabel.Text = GetXmlNodeValueRelative("STATUS_BAR_LABEL");
        }

        /// <summary>
        /// Builds the accessible name from the widget's Text, a period and a space, then the full
        /// current SQL, so a screen reader hears the script when focus arrives.
        /// </summary>
        private void ibmvs_Enter(object sender, EventArgs e) 
        {
            //Accessibility
            string myAccName = this.Text + ". " + ibmvssqlDisplayerControl1.Text;
            ibmvssqlDisplayerControl1.AccessibleName = myAccName;
            ibmvssqlDisplayerControl1.AccessibleDescription = myAccName;
        }

        /// <summary>
        /// Reads and writes the displayer control's text directly; the view uses this to show newly
        /// generated scripts.
        /// </summary>
        public string SQLDisplayText
        {
            get
            {
                return ibmvssqlDisplayerControl1.Text;
            }
            set
            {
                ibmvssqlDisplayerControl1.Text = value;
            }
        }

        /// <summary>
        /// The getter returns TitleCaption, while the setter also sets the displayer control's
        /// accessible name, description and role to the same value.
        /// </summary>
        public string MsgTitle
        {
            get
            {
                return TitleCaption;
            }
            set
            {
                ibmvssqlDisplayerControl1.AccessibleName = value;
                ibmvssqlDisplayerControl1.AccessibleDescription = value;
                ibmvssqlDisplayerControl1.AccessibleRole = AccessibleRole.Text;
                TitleCaption = value;
            }
        }

        private void ModeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // UIManager must be an FenveRaView that has a ParentDesigner. The cast result is
            // used without a null check.
            FenveRaView view = UIManager as FenveRaView;
            // Saves the current mode, switches the designer to the selected one, regenerates, and
            // then restores the saved mode, so the choice only affects what is displayed.
            IBMVSCodeGenerator.CodeGeneratorMode userChoice = view.Mode;
            // "Automatic" matches none of these branches, so the designer's mode is left as it is
            // and code is generated with that mode.
            if (modeComboBox.Text.Equals("Create"))
                view.ParentDesigner.Mode = IBMVSCodeGenerator.CodeGeneratorMode.CREATE;
            else if (modeComboBox.Text.Equals("Always Create"))
                view.ParentDesigner.Mode = IBMVSCodeGenerator.CodeGeneratorMode.ALWAYS_CREATE;
            else if (modeComboBox.Text.Equals("Alter"))
                view.ParentDesigner.Mode = IBMVSCodeGenerator.CodeGeneratorMode.ALTER;
            else if (modeComboBox.Text.Equals("Drop"))
                view.ParentDesigner.Mode = IBMVSCodeGenerator.CodeGeneratorMode.DROP;
            // The regenerated script replaces the displayed text before the saved mode is put back
            // on the next line.
            SQLDisplayText = view.ParentDesigner.GenerateCode();
            view.ParentDesigner.Mode = userChoice;
        }
    }
}
