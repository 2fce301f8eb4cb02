/*
 * Hosts an ActiproSoftware SyntaxEditor for SQL text inside a designer widget, with a context menu
 * for undo, redo, clipboard, file load and save, plus optional syntax-check and query-builder
 * items. The constructor builds the widget, then the menu and language definition, then adjusts
 * highlight colours, and it must keep that order. Typing starts IntelliPrompt lookups. The
 * identifier before the caret is read on the UI thread. A worker thread then asks IBMSQLAnalyzer
 * for matching objects or routine overloads, and Invoke marshals the results back into the member
 * list or the parameter info tip. The Text setter and the TextChanged handler share
 * textSetInternally, so the widget's own edits are not fed back through the setter.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using ActiproSoftware.SyntaxEditor;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.Common;

using IBM.Data.Tools.db2vcmui.nongui.utilities;
using IBM.Data.Tools.db2vcxml;
using IBM.Data.Tools.db2vutlx;
using IBM.Data.Tools.Extension.Common;

namespace IBM.Data.Tools.GUI.Designers
{

	public partial class IBMIntellisenseEditor : IBMVSWidgetManager
	{
		#region events

		/// <summary>
		/// Raised from the TextChanged handler with the widget's full text, after the Text property
		/// has been handled and before the validate button's state is updated.
		/// </summary>
		public event IBMIntellisenseEditor.IBMEditorTextChangedEventHandler OnDB2EditorTextChanged;
		public delegate void IBMEditorTextChangedEventHandler(object sender, string text);

		/// <summary>
		/// Raised from the widget's KeyUp with the widget, not this control, as sender.
		/// </summary>
		public event IBMIntellisenseEditor.IBMEditorGeneralEventHandler OnDB2EditorKeyUp;
		public delegate void IBMEditorGeneralEventHandler(object sender, KeyEventArgs e);

        /// <summary>
        /// Raised when the widget loses focus. Any exception a subscriber throws is swallowed by
        /// the handler.
        /// </summary>
        public event IBMIntellisenseEditor.IBMEditorGeneral1EventHandler OnDB2EditorLostFocus;
        public delegate void IBMEditorGeneral1EventHandler(object sender, System.EventArgs e);

        /// <summary>
        /// Parameterless callback that a worker thread passes to Invoke, so the member list or info
        /// tip is changed on the UI thread.
        /// </summary>
        private delegate void EditorCallback();
        /// <summary>
        /// Single-argument callback passed to Invoke with the item as its one argument. It carries
        /// a member-list item or an info-tip line.
        /// </summary>
        private delegate void ItemCallback<T>(T item);

        /// <summary>
        /// Commands that ExecuteEditorCommand maps onto the widget's view or its undo stack. An int
        /// cast to any value outside these six makes ExecuteEditorCommand do nothing.
        /// </summary>
        internal enum EditorCommand
        {
            Cut = 0,
            Copy = 1,
            Paste = 2,
            Delete = 3,
            Undo = 4,
            Redo = 5,
        }

		#endregion

		#region fields

		/// <summary>
		/// Icons for the member list. The memberType that GetMemberList computes (0 to 4) is passed
		/// as each item's image index into this list.
		/// </summary>
		private ImageList intelliPromptImageList;
		/// <summary>
		/// Container from InitializeComponent that owns intelliPromptImageList. Dispose releases
		/// it.
		/// </summary>
		private IContainer components;
		/// <summary>
		/// True only while the TextChanged handler runs. While it is set, the Text setter returns
		/// at once.
		/// </summary>
		bool textSetInternally = false;
		/// <summary>
		/// Set to true when the menu is built in CreateMenu().
		/// </summary>
		public bool DirtyFlag = false;
		/// <summary>
		/// True from the moment DoIntellisense finds at least one overload until ')' hides the tip.
		/// ',' re-shows the tip only while it is set. Guarded by lock(this).
		/// </summary>
		bool infoTipActive = false;
        /// <summary>
        /// Document offset where the parameter tip is anchored, the left edge of the routine name.
        /// Written by the worker thread and read by the key handler and ShowInfoTip.
        /// </summary>
        int infoTipOffset = 0;
		// Taken by the lookup threads, one lookup at a time: a lookup's changes to the lists are not mixed with another's.
		object intellLookupLock = new object();
		/// <summary>
		/// Window handle whose text PasteIntoIntel inserts. PasteIntoIntel resets it to 0
		/// afterwards.
		/// </summary>
		public int validHandle = 0;
		private EnvDTE.Document parentDocument;
        public bool ShowQueryBuilder = false;
		private EnvDTE.DocumentEvents docEvents;
		/// <summary>
		/// The editor itself. The type also reads and writes it directly, so code that changes its
		/// ReadOnly bypasses the menu updates in the ReadOnly property.
		/// </summary>
		public ActiproSoftware.SyntaxEditor.SyntaxEditor db2IntellisenseEditorWidget;
		/// <summary>
		/// Source of member lists, overloads and validation. While it is null, lookups and the
		/// validate button do nothing.
		/// </summary>
		public SqlAnalysisEngine IBMSQLAnalyzer;
        private System.Windows.Forms.Button SqlValidateButton;
        public string SQLSyntaxError;
        /// <summary>
        /// Base accessible text given through SetAccessiblity. The Enter handler prefixes it to the
        /// current SQL.
        /// </summary>
        private string stringAccessibleDesc;

		private MenuItem menuUndo;
		private MenuItem menuRedo;
		private MenuItem menuSeparator;
		private MenuItem menuCut;
		private MenuItem menuCopy;
		private MenuItem menuPaste;
		private System.Windows.Forms.MenuItem menuSaveToFile;
		private MenuItem menuLoadFromFile;
        private System.Windows.Forms.MenuItem menuCheckSyntax;
        private System.Windows.Forms.MenuItem menuItemQBPage;
		private System.Windows.Forms.ContextMenu _contextMenu;

		#endregion

		#region constructors
		/// <summary>
		/// InitializeComponent must run first, because CreateMenu() uses the widget. CreateMenu()
		/// must run before Initialize(), because it loads the language domain whose styles
		/// Initialize recolours.
		/// </summary>
		public IBMIntellisenseEditor()
		{
			InitializeComponent();
			CreateMenu();
			ContextMenu = db2IntellisenseEditorWidget.ContextMenu;
			Initialize();
		}
		#endregion

		#region methods

		/// <summary>
		/// Appends a check-syntax item to the end of the menu built by CreateMenu(). Its enabled
		/// state is set later, on each Popup and by the ReadOnly setter.
		/// </summary>
		public void AddCheckSyntaxMenu()
		{
            menuCheckSyntax = new System.Windows.Forms.MenuItem();
            menuCheckSyntax.Index = 8;
            menuCheckSyntax.Text = IBM.Data.Tools.Utilities.Common.CNLS.loadString("BUTTON_CHECKSYNTAX");
            menuCheckSyntax.Click += new EventHandler(OnCheckSyntaxClick);
            _contextMenu.MenuItems.Add(menuCheckSyntax);
		}

		/// <summary>
		/// Appends a separator and the query-builder item to the menu. It then enables the item
		/// unless the widget is read-only, which matches what Popup and ReadOnly do later.
		/// </summary>
		public void AddQueryBuilderMenu()
		{
            this.menuItemQBPage = new System.Windows.Forms.MenuItem();
            this.menuItemQBPage.Index = 9;
            this.menuItemQBPage.Text = IBM.Data.Tools.Utilities.Common.CNLS.loadString("NMP_DB2CMD_QB_BTN_PAGE_LBL").Replace("&", "");
            this.menuItemQBPage.Click += new System.EventHandler(this.OnQueryBuilderClick);

            _contextMenu.MenuItems.Add(new MenuItem("-"));
            _contextMenu.MenuItems.Add(menuItemQBPage);

            if (this.db2IntellisenseEditorWidget.ReadOnly)
            {
                if (this.menuItemQBPage != null)
                    this.menuItemQBPage.Enabled = false;
            }
            else
            {
                if (this.menuItemQBPage != null)
                    this.menuItemQBPage.Enabled = true;
            }
        }

		/// <summary>
		/// Recolours highlighting only when the system window colour is pure black. For example,
		/// Color(0,0,0) reaches SetHighlightForEntireApp, while Color(0,0,1) returns at the blue
		/// check. Alpha is not examined.
		/// </summary>
		void Initialize()
		{
            Color c = SystemColors.Window;
            if (c.GetBrightness() != 0.0)
                return;
            if (c.B != 0)
                return;
            if (c.G != 0)
                return;
            if (c.R != 0)
                return;

            SetHighlightForEntireApp();
        }

        /// <summary>
        /// Gives highlighting styles 0, 1 and 10 of each loaded language the system window text
        /// colour, and gives style 0 the window background. Each language therefore needs at least
        /// 11 styles. BeginUpdate and EndUpdate bracket the changes as one batch.
        /// </summary>
        private void SetHighlightForEntireApp()
        {
            int i;

            db2IntellisenseEditorWidget.LanguageDomain.BeginUpdate();
            for (i = 0; i < db2IntellisenseEditorWidget.LanguageDomain.Count; ++i)
            {
                SyntaxLanguage langEntity = db2IntellisenseEditorWidget.LanguageDomain[i];

                HighlightingStyle style = langEntity.HighlightingStyles[0];
                style.BackColor = SystemColors.Window;
                style.ForeColor = SystemColors.WindowText;
                style = langEntity.HighlightingStyles[10];
                style.ForeColor = SystemColors.WindowText;
                style = langEntity.HighlightingStyles[1];
                style.ForeColor = SystemColors.WindowText;

            }
            db2IntellisenseEditorWidget.LanguageDomain.EndUpdate();

        }

		/// <summary>
		/// Lets the shared loader act on the widget first. The accessible text is reset to the
		/// widget text only when the loader returns true.
		/// </summary>
		private void db2IntellisenseEditorWidget_GotFocus(object sender, System.EventArgs e)
		{
			if (!IBMVSSQLDisplayerControl.IBMLoadQueryIntoFileFromMenu(sender, e, db2IntellisenseEditorWidget))
				return;

			SetAccessiblity(db2IntellisenseEditorWidget.Text);
		}

		/// <summary>
		/// Saves the widget's text through the same shared helper that the Save menu item uses.
		/// </summary>
		void IBMValidationIntellisenseEditor_LostFocus(object sender, System.EventArgs e)
		{
			IBMVSSQLDisplayerControl.SaveQueryIntoFileFromMenu(sender, e, db2IntellisenseEditorWidget);
		}

		/// <summary>
		/// Stores the base description for the Enter handler, then applies it to this control and
		/// to the widget.
		/// </summary>
		public void SetAccessiblity(string val)
		{
            stringAccessibleDesc = val;
			SetAccessibility(val);
		}

		/// <summary>
		/// Sets the same string as name and description on both this control and the widget, so
		/// either one reports the current text.
		/// </summary>
		void SetAccessibility(string desc)
		{
            this.AccessibleDescription = desc;
            this.AccessibleName = desc;
            db2IntellisenseEditorWidget.AccessibleName = desc;
            db2IntellisenseEditorWidget.AccessibleDescription = desc;
            db2IntellisenseEditorWidget.AccessibleRole = AccessibleRole.Text;
		}

		/// <summary>
		/// Reads straight from the widget. The setter also switches the background between Window
		/// and ButtonFace, and re-runs Initialize when editing is allowed.
		/// </summary>
		public bool ReadOnly
		{
            get
            {
                return this.db2IntellisenseEditorWidget.ReadOnly;
            }
            // Making the editor read-only disables the editing, paste and load menu items. Copy
            // (menuCopy) and Save stay enabled.
            set
            {
                this.db2IntellisenseEditorWidget.ReadOnly = value;
                if (!value)
                {
                    this.db2IntellisenseEditorWidget.BackColor = System.Drawing.SystemColors.Window;
                    this.Initialize();
                    this.menuUndo.Enabled = true;
                    this.menuCut.Enabled = true;
                    this.menuRedo.Enabled = true;
                    this.menuPaste.Enabled = true;
                    this.menuLoadFromFile.Enabled = true;
                    if (menuCheckSyntax != null)
                        menuCheckSyntax.Enabled = true;
                    if (this.menuItemQBPage != null)
                        this.menuItemQBPage.Enabled = true;
                }
                else
                {
                    this.db2IntellisenseEditorWidget.BackColor = System.Drawing.SystemColors.ButtonFace;
                    this.menuUndo.Enabled = false;
                    this.menuCut.Enabled = false;
                    this.menuRedo.Enabled = false;
                    this.menuPaste.Enabled = false;
                    this.menuLoadFromFile.Enabled = false;
                    if (this.menuCheckSyntax != null)
                        this.menuCheckSyntax.Enabled = false;
                    if (this.menuItemQBPage != null)
                        this.menuItemQBPage.Enabled = false;
                }
            }
		}


		/// <summary>
		/// Releases the components container and the image list it owns. A lookup still running
		/// afterwards fails inside Invoke, and StartLookup stops it there.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		#region Component Designer generated code

		/// <summary>
		/// Designer-built layout that loads sizes, fonts and placement from resources. It hooks
		/// Trigger, TextChanged, KeyPress, Enter, KeyUp and member-list selection changes.
		/// LostFocus is hooked later, in CreateMenu().
		/// </summary>
		private void InitializeComponent() 
		{
            this.components = new System.ComponentModel.Container();

            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(IBMIntellisenseEditor));
            this.intelliPromptImageList = new System.Windows.Forms.ImageList(this.components);
            this.db2IntellisenseEditorWidget = new ActiproSoftware.SyntaxEditor.SyntaxEditor();
            this.SuspendLayout();

            this.intelliPromptImageList.ImageSize = ((System.Drawing.Size)(resources.GetObject("intelliPromptImageList.ImageSize")));
            this.intelliPromptImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("intelliPromptImageList.ImageStream")));
            this.intelliPromptImageList.TransparentColor = System.Drawing.Color.Transparent;

            this.db2IntellisenseEditorWidget.AcceptTab = false;
            this.db2IntellisenseEditorWidget.AccessibleDescription = resources.GetString("db2IntellisenseEditorWidget.AccessibleDescription");
            this.db2IntellisenseEditorWidget.AccessibleName = resources.GetString("db2IntellisenseEditorWidget.AccessibleName");
            this.db2IntellisenseEditorWidget.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("db2IntellisenseEditorWidget.Anchor")));
            this.db2IntellisenseEditorWidget.AutoScroll = ((bool)(resources.GetObject("db2IntellisenseEditorWidget.AutoScroll")));
            this.db2IntellisenseEditorWidget.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("db2IntellisenseEditorWidget.AutoScrollMargin")));
            this.db2IntellisenseEditorWidget.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("db2IntellisenseEditorWidget.AutoScrollMinSize")));
            this.db2IntellisenseEditorWidget.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("db2IntellisenseEditorWidget.Dock")));
            this.db2IntellisenseEditorWidget.Enabled = ((bool)(resources.GetObject("db2IntellisenseEditorWidget.Enabled")));
            this.db2IntellisenseEditorWidget.Font = ((System.Drawing.Font)(resources.GetObject("db2IntellisenseEditorWidget.Font")));
            this.db2IntellisenseEditorWidget.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("db2IntellisenseEditorWidget.ImeMode")));
            this.db2IntellisenseEditorWidget.IndicatorMarginVisible = false;
            this.db2IntellisenseEditorWidget.IndicatorMarginWidth = 0;
            this.db2IntellisenseEditorWidget.LineNumberMarginWidth = 0;
            this.db2IntellisenseEditorWidget.Location = ((System.Drawing.Point)(resources.GetObject("db2IntellisenseEditorWidget.Location")));
            this.db2IntellisenseEditorWidget.Name = "db2IntellisenseEditorWidget";
            this.db2IntellisenseEditorWidget.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("db2IntellisenseEditorWidget.RightToLeft")));
            this.db2IntellisenseEditorWidget.SelectionMarginWidth = 0;
            this.db2IntellisenseEditorWidget.Size = ((System.Drawing.Size)(resources.GetObject("db2IntellisenseEditorWidget.Size")));
            this.db2IntellisenseEditorWidget.TabIndex = ((int)(resources.GetObject("db2IntellisenseEditorWidget.TabIndex")));
            this.db2IntellisenseEditorWidget.Visible = ((bool)(resources.GetObject("db2IntellisenseEditorWidget.Visible")));
            this.db2IntellisenseEditorWidget.WordWrap = ActiproSoftware.SyntaxEditor.WordWrapType.Word;
            this.db2IntellisenseEditorWidget.Trigger += new ActiproSoftware.SyntaxEditor.TriggerEventHandler(this.db2IntellisenseEditorWidget_Trigger);
            this.db2IntellisenseEditorWidget.TextChanged += new ActiproSoftware.SyntaxEditor.DocumentModificationEventHandler(this.db2IntellisenseEditorWidget_TextChanged);
            this.db2IntellisenseEditorWidget.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.db2IntellisenseEditorWidget_KeyPress);
            this.db2IntellisenseEditorWidget.Enter += new System.EventHandler(this.db2IntellisenseEditorWidget_Enter);
            this.db2IntellisenseEditorWidget.IntelliPromptMemberListSelectedItemChanged += new System.EventHandler(this.db2IntellisenseEditorWidget_IntelliPromptMemberListSelectedItemChanged);
            this.db2IntellisenseEditorWidget.KeyUp += new System.Windows.Forms.KeyEventHandler(this.db2IntellisenseEditorWidget_KeyUp);
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Controls.Add(this.db2IntellisenseEditorWidget);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Name = "IBMIntellisenseEditor";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
            this.ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// Text is read from and written to the widget, so this control keeps no copy of its own.
		/// </summary>
		public override string Text
		{
			get
			{				
				return db2IntellisenseEditorWidget.Text;
			}

			set
			{
				// Set only during the TextChanged handler. Returning here keeps the widget from
				// being handed its own text again.
				if(textSetInternally)
                    return;
                // A null value becomes a zero-length string, so the Trim below cannot throw.
                if (value == null)
                    value = new string(' ', 0);
				db2IntellisenseEditorWidget.Text = value;
                // The validate button is enabled only for text that is not blank after trimming.
                // For example, "   " disables it and " SELECT 1 " enables it.
                if (SqlValidateButton != null)
                    if (value.Trim().Length > 0)
                        SqlValidateButton.Enabled = true;
                    else
                        SqlValidateButton.Enabled = false;
			}
		}

		/// <summary>
		/// Clears the analyzer. Until IBMSQLAnalyzer is assigned again, member lists, parameter
		/// tips and validation all return early.
		/// </summary>
		public virtual void Initialize(string connXML)
		{
			IBMSQLAnalyzer = null;
		}

        private void OnSQLValidateButton_Click(Object sender, System.EventArgs e)
        {
            // With no analyzer, a click does nothing.
            if (IBMSQLAnalyzer == null)
            {
                return;
            }
            IBMSQLAnalyzer.AutomaticCheckText_custom_40(this.db2IntellisenseEditorWidget.Text, true, this);
        }

        /// <summary>
        /// Takes an external button and drives its caption, accessibility text, Click handler and
        /// enabled state from this editor.
        /// </summary>
        public System.Windows.Forms.Button SQLValidateButton
        {
            get
            { 
                return this.SqlValidateButton;
            }
            set
            {
                // Each assignment subscribes OnSQLValidateButton_Click to the given button. A
                // button assigned earlier keeps its own subscription.
                this.SqlValidateButton = value;
                if (this.SqlValidateButton == null)
                    return;
                this.SqlValidateButton.Text = CNLS.loadString("VALIDATE_SQL");
                this.SqlValidateButton.AccessibleName = this.SqlValidateButton.Text;
                this.SqlValidateButton.AccessibleDescription = this.SqlValidateButton.Text;
                this.SqlValidateButton.Click += new System.EventHandler(this.OnSQLValidateButton_Click);
                // The initial enabled state uses the same non-blank rule as the Text setter and
                // TextChanged.
                if (Text != null && Text.Trim().Length > 0)
                    this.SqlValidateButton.Enabled = true;
                else
                    this.SqlValidateButton.Enabled = false;
            }
        }

        /// <summary>
        /// Reads false and ignores writes while IBMSQLAnalyzer is null. Otherwise the flag is kept
        /// by the analyzer.
        /// </summary>
        public bool DontDisplaySQLError
        {
            get 
            {
                if (IBMSQLAnalyzer == null)
                {
                    return false;
                }
                return IBMSQLAnalyzer.isDontDisplay();
            }
            set
            {
                if (IBMSQLAnalyzer != null)
                {
                    IBMSQLAnalyzer.setDontDisplay(value);
                }
            }
        }
        #region menu for undo/redo/cut/copy/paste etc..

		private void OnContextMenu_SaveToFileClicked(object sender, System.EventArgs e)
		{
			IBMVSSQLDisplayerControl.SaveQueryIntoFileFromMenu(sender, e, db2IntellisenseEditorWidget);
		}

		/// <summary>
		/// Loading is done entirely by the shared helper. Its result changes nothing here.
		/// </summary>
		private void OnContextMenu_LoadFromFileClicked(object sender, System.EventArgs e)
		{
			if (!IBMVSSQLDisplayerControl.IBMLoadQueryIntoFileFromMenu(
                    sender, e, db2IntellisenseEditorWidget))
			{
				return;
			}
		}

		/// <summary>
		/// The menu order is Undo, Redo, separator, Cut, Copy, Paste, separator, Load, Save.
		/// menuSeparator is the first separator; each later one is an item of its own, since a menu
		/// holds an item once.
		/// </summary>
		private void CreateMenu(ContextMenu contextMenu, System.EventHandler openHandler, System.EventHandler saveHandler)
		{
			// Kept in _contextMenu so that AddCheckSyntaxMenu and AddQueryBuilderMenu can append
			// to the same menu later.
			_contextMenu = contextMenu;
			contextMenu.Popup += new System.EventHandler(this.OnContextMenu_Popup);
            // The file dialogs are static and shared. The first editor to build its menu creates
            // them, with a default extension of sql.
            if (IBMVSSQLDisplayerControl.m_SaveFileDialog == null)
            {
                IBMVSSQLDisplayerControl.m_SaveFileDialog = new SaveFileDialog();
                IBMVSSQLDisplayerControl.m_OpenFileDialog = new OpenFileDialog();
                IBMVSSQLDisplayerControl.m_SaveFileDialog.DefaultExt = "sql";
                IBMVSSQLDisplayerControl.m_SaveFileDialog.FilterIndex = 1;
                IBMVSSQLDisplayerControl.m_OpenFileDialog.DefaultExt = "sql";
                IBMVSSQLDisplayerControl.m_OpenFileDialog.FilterIndex = 1;
            }

            menuLoadFromFile = new System.Windows.Forms.MenuItem();
            menuSaveToFile = new System.Windows.Forms.MenuItem();
            menuUndo = new System.Windows.Forms.MenuItem();
            menuRedo = new System.Windows.Forms.MenuItem();
            menuSeparator = new System.Windows.Forms.MenuItem();
            menuCut = new System.Windows.Forms.MenuItem();
            menuCopy = new System.Windows.Forms.MenuItem();
            menuPaste = new System.Windows.Forms.MenuItem();

            this.menuUndo.Index = 0;
            this.menuUndo.Text = IBM.Data.Tools.Utilities.Common.CNLS.loadString("UNDO");
            this.menuUndo.Click += new System.EventHandler(this.OnUndoClick);

            this.menuRedo.Index = 1;
            this.menuRedo.Text = IBM.Data.Tools.Utilities.Common.CNLS.loadString("REDO");
            this.menuRedo.Click += new System.EventHandler(this.OnRedoClick);

            // Initialize menuSeparator
            this.menuSeparator.Index = 2;
            this.menuSeparator.Text = "-";
            // Initialize menuCut
            this.menuCut.Index = 3;
            this.menuCut.Text = IBM.Data.Tools.Utilities.Common.CNLS.loadString("CUT");
            this.menuCut.Click += new System.EventHandler(this.OnCutClick);

            // Initialize menuCopy
            this.menuCopy.Index = 4;
            this.menuCopy.Text = IBM.Data.Tools.Utilities.Common.CNLS.loadString("COPY");
            this.menuCopy.Click += new System.EventHandler(this.OnCopyClick);

            // Initialize menuPaste
            this.menuPaste.Index = 5;
            this.menuPaste.Text = IBM.Data.Tools.Utilities.Common.CNLS.loadString("EDIT_PASTE");
            this.menuPaste.Click += new System.EventHandler(this.OnPasteClick);
            menuLoadFromFile.Index = 6;
            // CtrlE loads and CtrlI saves.
            menuLoadFromFile.Shortcut = System.Windows.Forms.Shortcut.CtrlE;
            menuLoadFromFile.Text = IBM.Data.Tools.Utilities.Common.CNLS.loadString("LOAD_FROM_FILE");
            menuLoadFromFile.Click += new System.EventHandler(openHandler);
            menuSaveToFile.Index = 7;
            menuSaveToFile.Shortcut = System.Windows.Forms.Shortcut.CtrlI;
            menuSaveToFile.Text = IBM.Data.Tools.Utilities.Common.CNLS.loadString("MENU_SAVE_TO_FILE_CMD");
            menuSaveToFile.Click += new System.EventHandler(saveHandler);

			// Read only when the menu is built. AddQueryBuilderMenu adds the query-builder item
			// after construction.
			if(ShowQueryBuilder)
			{
                this.menuItemQBPage = new System.Windows.Forms.MenuItem();
                this.menuItemQBPage.Index = 9;
                this.menuItemQBPage.Text = IBM.Data.Tools.Utilities.Common.CNLS.loadString("NMP_DB2CMD_QB_BTN_PAGE_LBL").Replace("&", "");
                this.menuItemQBPage.Click += new System.EventHandler(this.OnQueryBuilderClick);
				contextMenu.MenuItems.AddRange(new MenuItem[] {menuUndo, menuRedo, menuSeparator, menuCut, menuCopy, menuPaste, new MenuItem("-"), menuLoadFromFile, menuSaveToFile, new MenuItem("-"), menuCheckSyntax, new MenuItem("-"), menuItemQBPage});
			}
			else
				contextMenu.MenuItems.AddRange(new MenuItem[] {menuUndo, menuRedo, menuSeparator,menuCut, menuCopy, menuPaste, new MenuItem("-"), menuLoadFromFile, menuSaveToFile});
		}


        /// <summary>
        /// Refreshes the two optional items each time the menu opens, so they follow the widget's
        /// ReadOnly even when it was changed on the widget directly.
        /// </summary>
        private void OnContextMenu_Popup(object sender, System.EventArgs e)
		{
            if (this.db2IntellisenseEditorWidget.ReadOnly)
            {
                if (this.menuItemQBPage != null)
                    this.menuItemQBPage.Enabled = false;
                if (this.menuCheckSyntax != null)
                    menuCheckSyntax.Enabled = false;
            }
            else
            {
                if (this.menuItemQBPage != null)
                    this.menuItemQBPage.Enabled = true;
                if (this.menuCheckSyntax != null)
                    menuCheckSyntax.Enabled = true;
            }
		}

		/// <summary>
		/// The shared helper creates the menu with the load and save handlers, and the overload
		/// above then adds this editor's own items to it. The widget and this control then share
		/// one menu.
		/// </summary>
		private void CreateMenu()
		{
			db2IntellisenseEditorWidget.ContextMenu = IBMVSSQLDisplayerControl.IBMCreateMenu(
                new System.EventHandler(this.OnContextMenu_LoadFromFileClicked),
				new System.EventHandler(OnContextMenu_SaveToFileClicked));
			ContextMenu = db2IntellisenseEditorWidget.ContextMenu;
			CreateMenu(ContextMenu, new System.EventHandler(this.OnContextMenu_LoadFromFileClicked),
				new System.EventHandler(OnContextMenu_SaveToFileClicked));

            db2IntellisenseEditorWidget.AccessibleRole = AccessibleRole.Text;
            AccessibleRole = AccessibleRole.Text;
			string sTrailingBlanks;
            db2IntellisenseEditorWidget.UnicodeEnabled = ControlStyler.isUnicode(out sTrailingBlanks);
			DirtyFlag = true;
            // Hook events
            db2IntellisenseEditorWidget.LostFocus += new System.EventHandler(db2IntellisenseEditorWidget_LostFocus);
			infoTipActive = false;
            // The language definition is loaded from a binary file in the tools folder, which must
            // exist there. SetHighlightForEntireApp later walks its LanguageDomain.
            string FileName = Path.Combine(IBM.Data.Tools.Extension.Common.ExtensionUtil.ToolsVSNetLocation, "IBMDB2.SQL");
            db2IntellisenseEditorWidget.LoadLanguageDomainFromBinary(FileName + ".language");
			
			ControlStyler.SetForeground(this);
			FontSettings.SetBackground(this);
        }

        /// <summary>
        /// Used by the member-list trigger. The character just typed is already in the text, so the
        /// search ends one character before the caret.
        /// </summary>
        public string GetTheSQLIdentifier(out int offset)
        {
            return GetTheSQLIdentifier(out offset, 0);
        }

        /// <summary>
        /// Walks backward token by token from just before the caret and returns the identifier that
        /// ends there. It sets offset to where that identifier starts, or to -1 when the caret is
        /// at column 0. The KeyPress handler passes 1 because its '(' is not yet in the text.
        /// </summary>
        public string GetTheSQLIdentifier(out int offset, int addToInitializeOffset)
        {
            string line = null;

            offset = -1;
            ActiproSoftware.SyntaxEditor.Position pos = db2IntellisenseEditorWidget.Document.CurrentView.Selection.EndPosition;

            if (pos.Character <= 0)
                return null;

            // EndOffset - 1 is the last character before the caret, so -2 skips the typed trigger
            // character. For example, with the caret at offset 11 after a typed '.', offset
            // becomes 9, or 10 when addToInitializeOffset is 1.
            offset = db2IntellisenseEditorWidget.Document.CurrentView.Selection.EndOffset - 2;
            offset = offset + addToInitializeOffset;
            // The typed character is the document's first: there is nothing before it.
            if (offset < 0)
                return null;

            TextStream enumerator = db2IntellisenseEditorWidget.Document.GetTextStream(offset);
            line = null;
            int ofs = offset;

            // line always spans from the current token to offset. lineString spans only from the
            // current token to ofs, the end of the token before it, so it holds just the token
            // being examined.
            while (enumerator.GoToPreviousToken())
            {
                // This is where you extract code to have it parsed
                string str = null;
                try
                {
                    line = db2IntellisenseEditorWidget.Document.GetSubString(enumerator.Position, offset - enumerator.Position + 1).Trim();
                    string lineString = db2IntellisenseEditorWidget.Document.GetSubString(enumerator.Position, ofs - enumerator.Position + 1).Trim();

                    // A token ending in '"' closes a quoted identifier. The inner walk goes back
                    // until the token that starts the string, so spaces inside the quotes do not
                    // stop the search.
                    if (lineString.EndsWith("\""))
                    {
                        while (enumerator.GoToPreviousToken())
                        {
                            ActiproSoftware.SyntaxEditor.Character charObj = db2IntellisenseEditorWidget.Document.Characters[enumerator.Position];
                            SyntaxLanguage lang = db2IntellisenseEditorWidget.LanguageDomain[charObj.LanguageIndex];
                            LexicalToken nToken = lang.LexicalTokens[charObj.TokenIndex];
                            str = nToken.Key;
                            if (str.Equals("StringStartToken"))
                                break;
                            lineString = db2IntellisenseEditorWidget.Document.GetSubString(enumerator.Position, ofs - enumerator.Position + 1).Trim();
                            if (lineString.StartsWith("\""))
                                break;
                            ofs = enumerator.Position;
                        }
                        line = db2IntellisenseEditorWidget.Document.GetSubString(enumerator.Position, offset - enumerator.Position + 1).Trim();
                        // When the inner walk leaves ofs at the stream position, no earlier token
                        // was found, and the outer loop stops with the quoted text.
                        if (ofs == enumerator.Position)
                            break;
                    }

                    ofs = enumerator.Position - 1;
                    // Dots join qualified names such as schema and object, so the walk continues
                    // past them.
                    if (lineString.Equals(".") || lineString.StartsWith("."))
                        continue;

                    // A space or the document edge on either side of the position ends the
                    // identifier, and line is then taken from here to offset.
                    if (enumerator.PeekReverse() == null ||
                        enumerator.Peek() == null ||
                        enumerator.Peek().Text == ' ' ||
                        enumerator.PeekReverse().Text == ' ')
                    {
                        line = db2IntellisenseEditorWidget.Document.GetSubString(enumerator.Position, offset - enumerator.Position + 1).Trim();
                        break;
                    }
                }
                catch (Exception)
                {
                    // If reading the token or its language data throws, the text gathered up to
                    // this token is returned.
                    line = db2IntellisenseEditorWidget.Document.GetSubString(enumerator.Position, offset - enumerator.Position + 1).Trim();
                    break;
                }
            }

            if (line == null)
                return null;
            // Becomes the identifier's left edge, which DoIntellisense uses as the anchor for the
            // parameter tip.
            offset = enumerator.Position;
            return line;
        }


		#endregion

		#region Listing
        private void db2IntellisenseEditorWidget_Trigger(object sender, TriggerEventArgs e)
        {
                // Only the member-list trigger is handled. The identifier is read here, on the UI
                // thread; the lookup runs on a worker thread because GetCustomIntellisense40 can
                // query the database.
                if (!e.Trigger.Key.Equals("MemberListTrigger"))
                    return;
                int offset;
                // Reading the text here keeps the UI-thread work short. offset is not used for the
                // member list.
                string line = GetTheSQLIdentifier(out offset);
                StartLookup(delegate { GetMemberList(line); });
        }

        /// <summary>
        /// Runs a lookup on a worker thread, one at a time under intellLookupLock. Every change to
        /// the lists goes back to the UI thread through Invoke, which throws
        /// (InvalidOperationException, ObjectDisposedException) once the editor is closed: the
        /// lookup then ends.
        /// </summary>
        private void StartLookup(ThreadStart lookup)
        {
            // Each lookup gets a new foreground thread. A lookup still running therefore keeps the
            // process alive until it ends.
            new System.Threading.Thread(delegate()
            {
                // The lock is held for the whole lookup, including its Invoke calls, so one
                // lookup's clear, adds and show are never mixed with another's. Monitor does not
                // promise that waiting threads enter in the order they started.
                lock (intellLookupLock)
                    try { lookup(); }
                    catch (InvalidOperationException) { }
            }).Start();
        }

        /// <summary>
        /// Runs off the UI thread, under intellLookupLock. Each list change is marshalled through
        /// Invoke in order: clear, then one add per item, then show.
        /// </summary>
        private void GetMemberList(string line)
        {
            #region variable_declarations

            ArrayList overloadList   = null;
            FenveRaView desView = null;
            FormatFlags formatFlags  = 0;

            #endregion

            // Nothing is cleared when no identifier was found, so a member list already shown
            // stays as it is.
            if (line == null)
                return;
            if (this.IBMSQLAnalyzer == null)
            {
                return;
            }

            // parentForm is the control four levels up, or five when the fourth is not an
            // FenveRaView. That depth matches where the editor sits in the designer.
            if (this.Parent != null &&
                this.Parent.Parent != null &&
                this.Parent.Parent.Parent != null &&
                this.Parent.Parent.Parent.Parent != null)
            {
                IBMSQLAnalyzer.parentForm = this.Parent.Parent.Parent.Parent;
                desView = null;
                try
                {
                    desView = IBMSQLAnalyzer.parentForm as FenveRaView;
                }
                catch (Exception)
                {
                }
                if (desView == null && this.Parent.Parent.Parent.Parent.Parent != null)
                {
                    IBMSQLAnalyzer.parentForm = this.Parent.Parent.Parent.Parent.Parent;
                }
            }

            // Stays 0, meaning no special identifier formatting, when no data connection is
            // reachable or reading it throws.
            formatFlags = 0;
            try
            {
                IBMObjects.DataConn dataConn = null;
                FenveRaView parentView = null;
                if (IBMSQLAnalyzer.parentForm != null)
                    parentView = IBMSQLAnalyzer.parentForm as FenveRaView;
                if (parentView != null)
                    dataConn = parentView.ParentDesigner.InputObject.Parent as IBMObjects.DataConn;
                if (dataConn != null && dataConn.VsConnInst != null)
                    formatFlags = dataConn.VsConnInst.GetFormatFlags();
            }
            catch 
            {
            }

            // A null result returns before ClearList, so the old list is kept.
            overloadList = IBMSQLAnalyzer.GetCustomIntellisense40(line);
            if (overloadList == null)
                return;

            #region variable_declarations

            string memberName        = null;
            int    memberType        = 0;
            string extraInfo         = null;
            XmlNode memberNode;

            #endregion

            // Each Invoke blocks until the UI thread has run the callback, so the clear, every add
            // and the show happen in this order.
            this.Invoke(new EditorCallback(ClearList));

            memberName = null;
            extraInfo = null;
            IEnumerator enumerator = overloadList.GetEnumerator();

            while (enumerator.MoveNext())
            {
                memberNode = ((XMLNode)enumerator.Current).getChild();

                // The node name picks the image index: table 0, view 1, column 2, procedure 3,
                // function 4. REMARKS becomes the item's description text.
                if (memberNode.Name.Equals(DbObjectType.Table.ToString()))
                {
                    memberName = SQLIdentifierFormatter.FormatModelIdentifier(
                        HelpTopicLauncher.GetNodeValue(memberNode, "TABNAME"), formatFlags);
                    extraInfo  = HelpTopicLauncher.GetNodeValue(memberNode, "REMARKS");
                    memberType = 0;
                }
                else if (memberNode.Name.Equals(DbObjectType.View.ToString()))
                {
                    memberName = SQLIdentifierFormatter.FormatModelIdentifier(
                        HelpTopicLauncher.GetNodeValue(memberNode, "TABNAME"), formatFlags);
                    extraInfo  = HelpTopicLauncher.GetNodeValue(memberNode, "REMARKS");
                    memberType = 1;
                }
                else if (memberNode.Name.Equals(DbObjectType.Column.ToString()))
                {
                    memberName = SQLIdentifierFormatter.FormatModelIdentifier(
                        HelpTopicLauncher.GetNodeValue(memberNode, "COLNAME"), formatFlags);
                    extraInfo  = HelpTopicLauncher.GetNodeValue(memberNode, "REMARKS");
                    memberType = 2;
                }
                else if (memberNode.Name.Equals(DbObjectType.Procedure.ToString()))
                {
                    memberName = SQLIdentifierFormatter.FormatModelIdentifier(
                        HelpTopicLauncher.GetNodeValue(memberNode, "PROCNAME"), formatFlags);
                    extraInfo  = HelpTopicLauncher.GetNodeValue(memberNode, "REMARKS");
                    memberType = 3;
                }
                else if (memberNode.Name.Equals(DbObjectType.Function.ToString()))
                {
                    memberName = SQLIdentifierFormatter.FormatModelIdentifier(
                        HelpTopicLauncher.GetNodeValue(memberNode, "FUNCNAME"), formatFlags);
                    extraInfo  = HelpTopicLauncher.GetNodeValue(memberNode, "REMARKS");
                    memberType = 4;
                }
                else
                {
                    // Nodes of any other type are skipped. If every node is skipped, the list ends
                    // up cleared and SetTextAlert shows nothing.
                    continue;
                }

                ActiproSoftware.SyntaxEditor.IntelliPromptMemberListItem item = 
                    new ActiproSoftware.SyntaxEditor.IntelliPromptMemberListItem(memberName, memberType, extraInfo);
                this.Invoke(new ItemCallback<ActiproSoftware.SyntaxEditor.IntelliPromptMemberListItem>(DB2_AddMemberList), 
                new object[] { item });
            }

            // Shows the list, which SetTextAlert does only when it has at least one item.
            this.Invoke(new EditorCallback(SetTextAlert));
        }

        /// <summary>
        /// Runs on the UI thread through Invoke. The item is dropped when the widget has no member
        /// list.
        /// </summary>
        private void DB2_AddMemberList(ActiproSoftware.SyntaxEditor.IntelliPromptMemberListItem item)
        {
            ActiproSoftware.SyntaxEditor.IntelliPromptMemberList memList = null;

            lock (this)
            {
                memList = db2IntellisenseEditorWidget.IntelliPrompt.MemberList;
                if (memList != null)
                    memList.Add(item);
            }
        }

        /// <summary>
        /// Runs on the UI thread. It attaches the image list and the SQL font family and size from
        /// FontSettings, keeps the list's current font style, and then shows the list. An empty
        /// list stays hidden.
        /// </summary>
        private void SetTextAlert()
        {
            #region variable_declarations

            ActiproSoftware.SyntaxEditor.IntelliPromptMemberList memList = null;

            #endregion

            lock (this)
            {
                memList = db2IntellisenseEditorWidget.IntelliPrompt.MemberList;
            }
            if (memList == null)
                return;
            if (memList.Count == 0)
                return;
            memList.ImageList = intelliPromptImageList;
            #region formats
            string family;
            float size;

            FontSettings.LoadSQLInfo(out family);
            FontSettings.LoadSQLInfo(out size);

            System.Drawing.Font memEditfont = new Font(family, size, memList.Font.Style);
            memList.Font = memEditfont;
            memList.Show();
            #endregion
        }

        /// <summary>
        /// Runs on the UI thread before any item is added, so one lookup's results never add to the
        /// previous one's.
        /// </summary>
        private void ClearList()
        {
            ActiproSoftware.SyntaxEditor.IntelliPromptMemberList memList = null;
            lock (this)
            {
                memList = db2IntellisenseEditorWidget.IntelliPrompt.MemberList;
                if (memList != null)
                    memList.Clear();
            }
        }

		#endregion

		#region text_entry_event_handlers

		/// <summary>
		/// Keeps the Text property, subscribers and the validate button in step with edits made
		/// directly in the widget.
		/// </summary>
		private void db2IntellisenseEditorWidget_TextChanged(object sender, ActiproSoftware.SyntaxEditor.DocumentModificationEventArgs e)
		{
			try 
			{
				// An exception, from a subscriber too, is swallowed; the catch clears the flag, so
				// that the Text setter takes later assignments again.
				textSetInternally = true;
				Text = this.db2IntellisenseEditorWidget.Text;
				if(OnDB2EditorTextChanged != null)
					OnDB2EditorTextChanged(this, this.db2IntellisenseEditorWidget.Text);

                if (SqlValidateButton != null)
                    if (this.db2IntellisenseEditorWidget.Text != null &&
                        this.db2IntellisenseEditorWidget.Text.Trim().Length > 0)
                        SqlValidateButton.Enabled = true;
                    else
                        SqlValidateButton.Enabled = false;
				// Clearing the flag at the end re-enables the Text setter for outside callers.
				textSetInternally = false;
            }
			catch(Exception) 
			{
				textSetInternally = false;
			}
		}

		private void db2IntellisenseEditorWidget_KeyPress(Object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// '(' starts a parameter-tip lookup on a worker thread, for the routine name read here,
			// on the UI thread, before the '(' is in the text. ')' hides the tip and ',' shows it
			// again, but only while infoTipActive says a tip is active.
			if (e.KeyChar == '(')
			{
				int start;
				string name = GetTheSQLIdentifier(out start, 1);
				StartLookup(delegate { DoIntellisense(name, start); });
			}
			else if(e.KeyChar == ')') 
			{
                // The flag is copied under lock(this), because the worker thread in DoIntellisense
                // sets it.
                bool _infoTipActive = false;
				lock(this)
				{
					_infoTipActive = this.infoTipActive;
				}
                if (!_infoTipActive)
                    return;
				db2IntellisenseEditorWidget.IntelliPrompt.InfoTip.Hide();
				lock(this)
				{
					this.infoTipActive = false;
				}
			}
            else if (e.KeyChar == ',')
            {
                // Offset and flag are copied together under one lock, so the tip is re-shown at
                // the anchor of the same lookup that set the flag.
                bool _infoTipActive = false;
                int _infoTipOffset = 0;
                lock (this)
                {
                    _infoTipActive = this.infoTipActive;
                    _infoTipOffset = this.infoTipOffset;
                }

                if (_infoTipActive)
                {
                    db2IntellisenseEditorWidget.IntelliPrompt.InfoTip.Show(_infoTipOffset);
                }
            }
		}

		/// <summary>
		/// Runs on a worker thread, under intellLookupLock, for the name before the '(' and its left
		/// edge. infoTipOffset is shared with the key handler and the UI callbacks, so every
		/// write after the first one is made under lock(this).
		/// </summary>
		private void DoIntellisense(string routineName, int start)
		{
            // With no analyzer the old info tip is left untouched.
            if (IBMSQLAnalyzer == null)
            {
                return;
            }
            // Clears the previous overloads before anything else, so an early return below leaves
            // an empty tip, and infoTipActive keeps its old value.
            this.Invoke(new EditorCallback(ClearInfoTipList));
            // The tip is anchored at the name's left edge. A trailing '(' is removed so only the
            // routine name is looked up.
            infoTipOffset = start;
            if (routineName == null)
                return;
            routineName = routineName.Trim();
            // For example, "MYFUNC (" becomes "MYFUNC", and a bare "(" becomes an empty string and
            // returns.
            if (routineName.EndsWith("("))
                routineName = routineName.Substring(0, routineName.Length - 1).TrimEnd();
            if (routineName.Length == 0)
                return;

            #region variable_declarations

            int maxUDFParamSize = 0;
            ArrayList overloadList = IBMSQLAnalyzer.GetOverloadList(routineName);

            #endregion

            if (overloadList == null)
                return;
            if (overloadList.Count == 0)
                return;

            // The flag is set only after at least one overload exists, and before the lines are
            // added, so ',' may re-show the tip while it is still filling.
            lock (this)
            {
                infoTipActive = true;
            }

            maxUDFParamSize = 0;
            IEnumerator enumerator = overloadList.GetEnumerator();
            while (enumerator.MoveNext())
            {
                string tip = null;
                IBM.Data.Tools.IBMObjects.OverloadMethod overload = (IBM.Data.Tools.IBMObjects.OverloadMethod)enumerator.Current;
                // Each tip line is simple markup. For example, name F with parameters "X INT"
                // gives "<b>F(</b>X INT<b>)</b>", and a non-blank comment is appended after
                // "<br/>".
                tip = "<b>" + overload.Name + "(</b>" + overload.GetFormalParmList() + "<b>)</b>";
                if (overload.Comment != null && overload.Comment.Trim().Length > 0)
                    tip = tip + "<br/>" + overload.Comment;
                this.Invoke(new ItemCallback<string>(DoAddInfoTip),
                new object[] { tip });
                if (tip.Length > maxUDFParamSize)
                    maxUDFParamSize = tip.Length;
            }

            this.Invoke(new EditorCallback(ShowInfoTip));
		}

		/// <summary>
		/// Runs on the UI thread after all overload lines are added. It reads the anchor under the
		/// same lock the worker uses.
		/// </summary>
		private void ShowInfoTip()
		{
#region variable_declarations

            int _infoTipOffset = 0;
            ActiproSoftware.SyntaxEditor.IntelliPromptInfoTip intellPrompt = null;
#endregion

            lock (this)
            {
                _infoTipOffset = infoTipOffset;
                intellPrompt = db2IntellisenseEditorWidget.IntelliPrompt.InfoTip;
            }

            intellPrompt.Show(_infoTipOffset);
		}

		/// <summary>
		/// Empties the info tip's lines on the UI thread. It runs at the start of every
		/// DoIntellisense that has an analyzer.
		/// </summary>
		private void ClearInfoTipList()
		{
#region variable_declarations

            StringCollection defList = null;

#endregion

            lock (this)
            {
                defList = db2IntellisenseEditorWidget.IntelliPrompt.InfoTip.Info;
                defList.Clear();
            }
			
		}

        /// <summary>
        /// Adds one formatted overload line to the info tip, in the order the overloads come from
        /// the analyzer.
        /// </summary>
        void DoAddInfoTip(string info)
        {
            #region variable_declarations

            StringCollection defList = null;
            #endregion
            lock (this)
            {
                defList = db2IntellisenseEditorWidget.IntelliPrompt.InfoTip.Info;
                defList.Add(info);

            }
       }

        private void db2IntellisenseEditorWidget_KeyUp(object sender, KeyEventArgs e)
		{
			if(OnDB2EditorKeyUp != null)
				OnDB2EditorKeyUp(sender, e);
		}

        /// <summary>
        /// Exceptions from subscribers are swallowed, so a failing handler cannot stop focus from
        /// leaving the widget.
        /// </summary>
        private void db2IntellisenseEditorWidget_LostFocus(object sender, System.EventArgs e)
        {
            try
            {
                if (OnDB2EditorLostFocus != null)
                    OnDB2EditorLostFocus(sender, e);
            }
            catch (Exception)
            {
            }
        }

        private void db2IntellisenseEditorWidget_IntelliPromptMemberListSelectedItemChanged(object sender, System.EventArgs e)
        {
        }

		/// <summary>
		/// Combines the stored base description with the current SQL. For example, "SQL" and
		/// "SELECT 1" give "SQL. SELECT 1". stringAccessibleDesc itself is not changed, so repeated
		/// entries do not pile up.
		/// </summary>
		private void db2IntellisenseEditorWidget_Enter(object sender, System.EventArgs e)
		{
			this.SetAccessibility(stringAccessibleDesc + ". " + db2IntellisenseEditorWidget.Text);
		}

        /// <summary>
        /// Menu and key handlers below all go through ExecuteEditorCommand, so each action has one
        /// implementation.
        /// </summary>
        internal void OnCopyClick(object sender, System.EventArgs e)
        {
            this.ExecuteEditorCommand(EditorCommand.Copy);
        }

        internal void OnCutClick(object sender, System.EventArgs e)
        {
            this.ExecuteEditorCommand(EditorCommand.Cut);
        }

        internal void OnPasteClick(object sender, System.EventArgs e)
        {
            this.ExecuteEditorCommand(EditorCommand.Paste);
        }

        internal void OnRedoClick(object sender, System.EventArgs e)
        {
            this.ExecuteEditorCommand(EditorCommand.Redo);
        }

        /// <summary>
        /// Replaces the selection with the text of the window validHandle names, but only when that
        /// text is not blank. validHandle is reset to 0 in every case.
        /// </summary>
        private void PasteIntoIntel(EnvDTE.Document doc)
        {
            string text = null;
            text = Win32Window.GetWindowsText(validHandle);
            if (text != null)
            {
                if (text.Trim().Length > 0)
                {
                    db2IntellisenseEditorWidget.Document.Selection.View.SelectedText = text;
                }
            }
            validHandle = 0;
        }

        /// <summary>
        /// Passes the selected text, not the whole query, on. Any exception is swallowed.
        /// </summary>
        internal void OnQueryBuilderClick(object sender, System.EventArgs e)
        {
            try
            {
                string queryText = db2IntellisenseEditorWidget.Document.Selection.View.SelectedText;
                PaintCurrentActiveDesignnerViewAndAddFocus(queryText);
            }
            catch
            {
            }
            
        }

        /// <summary>
        /// Checks only the selected text, and an empty selection returns with no message. The SQL
        /// is prepared on the active designer's data connection. A missing connection or a Prepare
        /// error ends in the catch and is shown to the user.
        /// </summary>
        internal void OnCheckSyntaxClick(object sender, System.EventArgs e)
        {
            try
            {
                string sql = db2IntellisenseEditorWidget.Document.Selection.View.SelectedText;
                if (sql.Length == 0)
                    return;
                IBM.Data.Tools.IBMObjects.DataConn db2DataConn = FenveRaManager.CurrentActiveDesigner.getDataConnectionFromHierarchy();
                VSConnection dbConn = null;
                dbConn = db2DataConn.VsConnInst;
                VSCommand command = dbConn.CreateCommand(sql);
                command.DbCommandInst.Prepare();

                // Passing here means only that Prepare did not throw. The statement is never
                // executed.
                MessageBox.Show("Command passed the syntax check.", "Validate SQL");
            }
            catch (Exception e1)
            {
                MessageBox.Show("Error in SQL \r\n" + e1.Message, "Validate SQL");
            }
        }
        #endregion
        #region menu performance methods

        internal void OnUndoClick(object sender, System.EventArgs e)
        {
            this.ExecuteEditorCommand(EditorCommand.Undo);
        }

        #endregion

        #region accessibility stuff

        internal void OnCopyKey(object sender, System.EventArgs e)
        {
            this.ExecuteEditorCommand(EditorCommand.Copy);
        }

        internal void OnCutKey(object sender, System.EventArgs e)
        {
            this.ExecuteEditorCommand(EditorCommand.Cut);
        }

        internal void OnDeleteClick(object sender, System.EventArgs e)
        {
            this.ExecuteEditorCommand(EditorCommand.Delete);
        }

        internal void OnRedoKey(object sender, System.EventArgs e)
        {
            this.ExecuteEditorCommand(EditorCommand.Redo);
        }

        internal void OnPasteKey(object sender, System.EventArgs e)
        {
            this.ExecuteEditorCommand(EditorCommand.Paste);
        }

        /// <summary>
        /// Clipboard and delete commands act on the document's current view. Undo and redo act on
        /// the document's undo stack.
        /// </summary>
        internal void ExecuteEditorCommand(EditorCommand action)
        {
            switch (action)
            {
                case EditorCommand.Copy:
                    db2IntellisenseEditorWidget.Document.CurrentView.CopyToClipboard();
                    break;

                case EditorCommand.Cut:
                    db2IntellisenseEditorWidget.Document.CurrentView.CutToClipboard();
                    break;

                case EditorCommand.Paste:
                    db2IntellisenseEditorWidget.Document.CurrentView.PasteFromClipboard();
                    break;

                case EditorCommand.Redo:
                    db2IntellisenseEditorWidget.Document.UndoRedo.Redo();
                    break;

                case EditorCommand.Delete:
                    db2IntellisenseEditorWidget.Document.CurrentView.Delete();
                    break;

                case EditorCommand.Undo:
                    db2IntellisenseEditorWidget.Document.UndoRedo.Undo();
                    break;
            }
        }

        #endregion

		#endregion
    }

}
