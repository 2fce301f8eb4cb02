/*
 * A WinForms user control that sets where a project file (.ibmdbp) comes from: no project, an
 * existing project (one from the current solution's list or a browsed file), or a new path typed
 * or picked in a save dialog. A checkbox labelled for running the script against the database sits
 * above these options. InitializeTheChildren fills the combo box and resets the radio buttons. The
 * CheckedChanged handlers keep the options mutually exclusive and enable only the inputs of the
 * checked one. The option, its path and the checkbox state are stored as a
 * PROJECT_SELECTION_OPTIONS element with USERSELECTION, USERSELECTION_FILE and
 * EXECUTE_SCRIPT_CHECKBOX children. WriteXML or ToXML write it, and ReadXML or FromXML read it
 * back through _readXML.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Xml;

using IBM.Data.Tools.Utilities.Common; //for CNLS
using IBM.Data.Tools.db2vcmui.nongui.utilities;

namespace IBM.Data.Tools.GUI.Designers
{
	/// <summary>
	/// Summary description for IBMVSSelectProjWidget.
	/// </summary>
	[Guid("F9319F6D-5EAB-486f-A030-764873804646")]
	public class IBMVSSelectProjWidget : GUI.Designers.IBMVSWidgetCore 
	{		
		#region Class Data Members

		public System.Windows.Forms.RadioButton newProjRadioBtn;
		public System.Windows.Forms.TextBox newProjectSelection;
		public System.Windows.Forms.Button newProjDirLocationBtn;
		private const string DB2PROJECTEXT = "ibmdbp";
		public System.Windows.Forms.ComboBox existingProjSelection;
		public System.Windows.Forms.RadioButton noProjRadioBtn;
		public System.Windows.Forms.GroupBox projectSelectiongroupBox;
		public System.Windows.Forms.RadioButton existingProjRadioBtn;
		private System.Windows.Forms.GroupBox separatorGroupBox;
		public System.Windows.Forms.CheckBox executeScriptCheckBox;
		/// <summary>
		/// Represents what project the user
		/// has selected that he/she would like to use
		/// </summary>
		public enum UserSelection
		{
			/// <summary>
			/// Members are written to XML by ToString and read back by Enum.Parse, so renaming one
			/// makes stored selections unreadable.
			/// </summary>
			EXISTING_PROJECT,
			NEW_PROJECT,
			NO_PROJECT
		};

		/// <summary>
		/// Holds the current DB2Project this control is
		/// bound to
		/// </summary>
		private string _projName ;

		#endregion

		public IBMVSSelectProjWidget()
		{
			InitializeComponent();
		}

		#region Public Properties

		public string DB2Project
		{
			get { return GetDB2ProjectName(); }
			// The getter never reads this field; it always reads the current radio button and its
			// input, so the name is also handed to the input of the checked option.
			set { _projName = value; SetDB2ProjectName(value); }
		}
		public UserSelection UserProjectSelection
		{
			get
			{
				// Any state where neither visible option is checked reads as NO_PROJECT, even when
				// noProjRadioBtn is unchecked too, as after the execute checkbox is checked.
				if (this.existingProjRadioBtn.Checked ) 
					return UserSelection.EXISTING_PROJECT;
				else if (this.newProjRadioBtn.Checked)
					return UserSelection.NEW_PROJECT;
				else 
					return UserSelection.NO_PROJECT;
			}
			set 
			{
				// Each assignment fires that button's CheckedChanged handler, which unchecks the
				// others and enables the matching inputs. A value other than the two project
				// options selects the hidden no-project button.
				if ( value == UserSelection.NEW_PROJECT) 
					this.newProjRadioBtn.Checked=true;
				else if (value == UserSelection.EXISTING_PROJECT) 
					this.existingProjRadioBtn.Checked=true;
				else 
					this.noProjRadioBtn.Checked=true;
			}
			
		}

		public bool CheckBoxChecked 
		{
			get { return this.executeScriptCheckBox.Checked; }
			set { this.executeScriptCheckBox.Checked =  value; }
		}

		public bool CheckBoxVisble 
		{
			get	{ return this.executeScriptCheckBox.Visible; }
			set
			{
				// The separator under the checkbox is shown and hidden together with it, so hiding
				// the checkbox also removes the line above the project group.
				this.executeScriptCheckBox.Visible = value;
				if(!this.executeScriptCheckBox.Visible)
				{
					this.separatorGroupBox.Visible = false;
				}
				else
				{
					this.separatorGroupBox.Visible = true;
				}
			}
		}

		#endregion

		#region Widget Interface - Overridden Members

		/// <summary>
		/// Items are cleared first because _childInitializer appends to the combo box, so a second
		/// initialization would otherwise list every project twice. NLSize runs last and replaces
		/// the designer texts with localized strings.
		/// </summary>
		protected override void InitializeTheChildren(GUI.Designers.IBMVSWidgetManager manager, string rootXML)
		{
			this.existingProjSelection.Items.Clear(); // Defect 2-14822
			this._childInitializer();			
			this.NLSize();
		}
		/// <summary>
		/// Solution projects are added before the browse entry, so that entry is always last. The
		/// SelectedIndex = 0 set in populateDB2ProjList then lands on a project, not on the entry
		/// that starts the browse path. The no-project option ends up checked with every input
		/// disabled, matching the defaults CreateProjectOptionsNode writes.
		/// </summary>
		protected void _childInitializer()
		{
			//  Defect Number : 169040
			//add strings to list box
			populateDB2ProjList();
			this.existingProjSelection.Items.Add(CNLS.loadString("EXISITNG_PROJECT_GROUPBOX_BROWSE"));
	
			// by default check-box is visible
			this.CheckBoxVisble = true;
			this.noProjRadioBtn.Checked = true;
			this.existingProjRadioBtn.Checked = false;
			this.newProjRadioBtn.Checked = false;
			
			// by defualt all the combo boxes are disabled
			existingProjSelection.Enabled = false;
			newProjectSelection.Enabled = false;
			newProjDirLocationBtn.Enabled = false;
		}
		
		#endregion

		#region Overriden IBMVSWidgetCore Methods
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Designer Generated Code

		/// <summary>
		/// noProjRadioBtn is created hidden, at the same position as existingProjRadioBtn, so the
		/// no-project state is never chosen by clicking it.
		/// </summary>
		private void InitializeComponent()
		{
			this.executeScriptCheckBox = new System.Windows.Forms.CheckBox();
			this.separatorGroupBox = new System.Windows.Forms.GroupBox();
			this.projectSelectiongroupBox = new System.Windows.Forms.GroupBox();
			this.newProjDirLocationBtn = new System.Windows.Forms.Button();
			this.newProjectSelection = new System.Windows.Forms.TextBox();
			this.newProjRadioBtn = new System.Windows.Forms.RadioButton();
			this.existingProjSelection = new System.Windows.Forms.ComboBox();
			this.existingProjRadioBtn = new System.Windows.Forms.RadioButton();
			this.noProjRadioBtn = new System.Windows.Forms.RadioButton();
			this.projectSelectiongroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// executeScriptCheckBox
			// 
			this.executeScriptCheckBox.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.executeScriptCheckBox.Checked = true;
			this.executeScriptCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.executeScriptCheckBox.Font = new System.Drawing.Font("Arial", 8.25F);
			this.executeScriptCheckBox.Location = new System.Drawing.Point(8, 8);
			this.executeScriptCheckBox.Name = "executeScriptCheckBox";
			this.executeScriptCheckBox.Size = new System.Drawing.Size(544, 24);
			this.executeScriptCheckBox.TabIndex = 0;
			this.executeScriptCheckBox.Text = "text Execute script against the database";
			this.executeScriptCheckBox.CheckedChanged += new System.EventHandler(this.executeScriptCheckBox_CheckedChanged);
			// 
			// separatorGroupBox
			// 
			this.separatorGroupBox.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.separatorGroupBox.Location = new System.Drawing.Point(0, 32);
			this.separatorGroupBox.Name = "groupBox1";
			this.separatorGroupBox.Size = new System.Drawing.Size(512, 8);
			this.separatorGroupBox.TabIndex = 1;
			this.separatorGroupBox.TabStop = false;
			// 
			// projectSelectiongroupBox
			// 
			this.projectSelectiongroupBox.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.projectSelectiongroupBox.Controls.Add(this.newProjDirLocationBtn);
			this.projectSelectiongroupBox.Controls.Add(this.newProjectSelection);
			this.projectSelectiongroupBox.Controls.Add(this.newProjRadioBtn);
			this.projectSelectiongroupBox.Controls.Add(this.existingProjSelection);
			this.projectSelectiongroupBox.Controls.Add(this.existingProjRadioBtn);
			this.projectSelectiongroupBox.Controls.Add(this.noProjRadioBtn);
			this.projectSelectiongroupBox.Location = new System.Drawing.Point(0, 48);
			this.projectSelectiongroupBox.Name = "projectSelectiongroupBox";
			this.projectSelectiongroupBox.Size = new System.Drawing.Size(512, 152);
			this.projectSelectiongroupBox.TabIndex = 1;
			this.projectSelectiongroupBox.TabStop = false;
			this.projectSelectiongroupBox.Text = "Project Selection";
			// 
			// newProjDirLocationBtn
			// 
			this.newProjDirLocationBtn.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.newProjDirLocationBtn.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Bold);
			this.newProjDirLocationBtn.Location = new System.Drawing.Point(472, 112);
			this.newProjDirLocationBtn.Name = "newProjDirLocationBtn";
			this.newProjDirLocationBtn.Size = new System.Drawing.Size(32, 20);
			this.newProjDirLocationBtn.TabIndex = 7;
			this.newProjDirLocationBtn.Text = "...";
			this.newProjDirLocationBtn.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.newProjDirLocationBtn.Click += new System.EventHandler(this.newProjDirLocationBtn_Click);
			// 
			// newProjectSelection
			// 
			this.newProjectSelection.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.newProjectSelection.Location = new System.Drawing.Point(24, 112);
			this.newProjectSelection.Name = "newProjectSelection";
			this.newProjectSelection.Size = new System.Drawing.Size(448, 20);
			this.newProjectSelection.TabIndex = 6;
			this.newProjectSelection.Text = "";
			// 
			// newProjRadioBtn
			// 
			this.newProjRadioBtn.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.newProjRadioBtn.Font = new System.Drawing.Font("Arial", 8.25F);
			this.newProjRadioBtn.Location = new System.Drawing.Point(8, 80);
			this.newProjRadioBtn.Name = "newProjRadioBtn";
			this.newProjRadioBtn.Size = new System.Drawing.Size(480, 24);
			this.newProjRadioBtn.TabIndex = 4;
			this.newProjRadioBtn.Text = "Add to a new project";
			this.newProjRadioBtn.CheckedChanged += new System.EventHandler(this.newProjRadioBtn_CheckedChanged);
			// 
			// existingProjSelection
			// 
			this.existingProjSelection.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.existingProjSelection.Location = new System.Drawing.Point(24, 48);
			this.existingProjSelection.Name = "existingProjSelection";
			this.existingProjSelection.Size = new System.Drawing.Size(480, 21);
			this.existingProjSelection.TabIndex = 5;
			this.existingProjSelection.SelectedIndexChanged += new System.EventHandler(this.existingProjSelection_SelectedIndexChanged);
			// 
			// existingProjRadioBtn
			// 
			this.existingProjRadioBtn.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.existingProjRadioBtn.Font = new System.Drawing.Font("Arial", 8.25F);
			this.existingProjRadioBtn.Location = new System.Drawing.Point(8, 16);
			this.existingProjRadioBtn.Name = "existingProjRadioBtn";
			this.existingProjRadioBtn.Size = new System.Drawing.Size(488, 24);
			this.existingProjRadioBtn.TabIndex = 3;
			this.existingProjRadioBtn.Text = "Add to an existing project";
			this.existingProjRadioBtn.CheckedChanged += new System.EventHandler(this.existingProjRadioBtn_CheckedChanged);
			// 
			// noProjRadioBtn
			// 
			this.noProjRadioBtn.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.noProjRadioBtn.Checked = true;
			this.noProjRadioBtn.Font = new System.Drawing.Font("Arial", 8.25F);
			this.noProjRadioBtn.Location = new System.Drawing.Point(8, 16);
			this.noProjRadioBtn.Name = "noProjRadioBtn";
			this.noProjRadioBtn.Size = new System.Drawing.Size(488, 24);
			this.noProjRadioBtn.TabIndex = 2;
			this.noProjRadioBtn.TabStop = true;
			this.noProjRadioBtn.Text = "No Project";
			this.noProjRadioBtn.Visible = false;
			this.noProjRadioBtn.CheckedChanged += new System.EventHandler(this.noProjRadioBtn_CheckedChanged);
			// 
			// IBMVSSelectProjWidget
			// 
			this.Controls.Add(this.projectSelectiongroupBox);
			this.Controls.Add(this.separatorGroupBox);
			this.Controls.Add(this.executeScriptCheckBox);
			this.Name = "IBMVSSelectProjWidget";
			this.Size = new System.Drawing.Size(512, 208);
			this.projectSelectiongroupBox.ResumeLayout(false);
			this.ResumeLayout(false);

		}		
		#endregion



		/// <summary>
		/// SaveAFileDlg turns the overwrite prompt off, so picking an existing file asks nothing
		/// here; ValidateNewDB2ProjectName asks later. An empty result keeps the current text.
		/// </summary>
		private void newProjDirLocationBtn_Click(object sender, System.EventArgs e)
		{
			// FileDialog filter format: localized description and pattern, separated by '|'.
			string _filter = IBM.Data.Tools.Utilities.Common.CNLS.loadString("DB2_PROJECT_FILES_GENDDL") +" (*.ibmdbp)|*.ibmdbp";
			string _fileName = this.SaveAFileDlg(_filter,IBM.Data.Tools.Utilities.Common.CNLS.loadString("NEW_DB2_PROJECT_LOCATION"),this);
			if ( (_fileName != null) && _fileName.Length > 0)
			{
				this.newProjectSelection.Text = _fileName;
			}
		}

		/// <summary>
		/// Acts only when the browse entry is selected; blank text or any other item returns at
		/// once.
		/// </summary>
		private void existingProjSelection_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if ( this.existingProjSelection.Text == null || this.existingProjSelection.Text.Trim().Length == 0 ) return;
			if ( string.Compare(this.existingProjSelection.SelectedItem.ToString(), CNLS.loadString("EXISITNG_PROJECT_GROUPBOX_BROWSE")) != 0 ) return;
			string _filter = CNLS.loadString("DB2_PROJECT_FILES_GENDDL") +" (*.ibmdbp)|*.ibmdbp";
			string _fileName = 
				HelpTopicLauncher.b(_filter,CNLS.loadString("EXISTING_DB2_PROJECT_LOCATION"),this);
			// A null or blank result sets the index to -1, so the browse entry does not stay
			// selected. Otherwise the returned path is put at the top and selected.
			if ( _fileName == null || _fileName.Trim().Length == 0 )
			{
				this.existingProjSelection.SelectedIndex = -1;
				return;
			}
			this.AddToExistingProjSelections(_fileName);
		}

		
		
		/// <summary>
		/// Reads the input of the checked option: the textbox for NEW_PROJECT, the combo box text
		/// for EXISTING_PROJECT, and null for NO_PROJECT. WriteXML and ToXML store this as
		/// USERSELECTION_FILE.
		/// </summary>
		public string GetDB2ProjectName()
		{
			string retVal = null;
			UserSelection _userSelection =  UserProjectSelection;
			switch (_userSelection)
			{
				case UserSelection.NEW_PROJECT :
					return this.newProjectSelection.Text;					
				case UserSelection.EXISTING_PROJECT :
					return this.existingProjSelection.Text;					
				case UserSelection.NO_PROJECT:										
					default:
					break;
			}
			return retVal;
		}

		/// <summary>
		/// Does nothing unless the new or existing option is already checked, so the selection must
		/// be set first. For the existing option, null or blank names are ignored by
		/// AddToExistingProjSelections.
		/// </summary>
		public void SetDB2ProjectName(string projName)
		{			
			if ( this.newProjRadioBtn.Checked)
			{
				this.newProjectSelection.Text = projName;
				return;
			}

			if (this.existingProjRadioBtn.Checked) 
			{
				this.AddToExistingProjSelections(projName);
				return ;
			}
		}

		/// <summary>
		/// Same effect as the UserProjectSelection setter.
		/// </summary>
		public void SetRadioBtnSelection(UserSelection selection)
		{
			if (selection.Equals(UserSelection.NEW_PROJECT))
			{
				newProjRadioBtn.Checked = true;
				return;
			}
			if (selection.Equals(UserSelection.EXISTING_PROJECT))
			{
				existingProjRadioBtn.Checked = true;
				return;
			}
			noProjRadioBtn.Checked = true;
		}

		/// <summary>
		/// The handlers act only on the check side. The button being unchecked leaves enabling to
		/// the handler of the button that replaced it.
		/// </summary>
		private void existingProjRadioBtn_CheckedChanged(object sender, System.EventArgs e)
		{
			if (existingProjRadioBtn.Checked) 
			{
				noProjRadioBtn.Checked = false;
				newProjRadioBtn.Checked = false;
				existingProjSelection.Enabled = true;
				newProjDirLocationBtn.Enabled = false;
				newProjectSelection.Enabled = false;
			}
		}

		private void newProjRadioBtn_CheckedChanged(object sender, System.EventArgs e)
		{
			if ( newProjRadioBtn.Checked) 
			{
				noProjRadioBtn.Checked = false;
				existingProjRadioBtn.Checked = false;
				newProjDirLocationBtn.Enabled = true;
				newProjectSelection.Enabled = true;
				existingProjSelection.Enabled = false;
			}
		}

		/// <summary>
		/// Every input is disabled, since no path is read for this option.
		/// </summary>
		private void noProjRadioBtn_CheckedChanged(object sender, System.EventArgs e)
		{
			if ( noProjRadioBtn.Checked ) 
			{				
				existingProjRadioBtn.Checked = false;
				newProjRadioBtn.Checked = false;
				newProjDirLocationBtn.Enabled = false;
				newProjectSelection.Enabled = false;
				existingProjSelection.Enabled = false;
			}
		}

		/// <summary>
		/// Keys of the sorted list are added in sorted order and must be strings for the cast. With
		/// no projects, nothing is selected. Selecting index 0 fires SelectedIndexChanged, which
		/// returns at once because the browse entry is not added yet.
		/// </summary>
		private void populateDB2ProjList()
		{
			SortedList _projNames = FenveRaUtilities.GetDB2ProjectNamesForTheCurrentSolution();
			if (_projNames == null || _projNames.Count == 0 ) return;
			IEnumerator _keys = _projNames.Keys.GetEnumerator();
			while ( _keys.MoveNext() )
			{
				string _name = (string)_keys.Current;
				this.existingProjSelection.Items.Add(_name);
			}
			this.existingProjSelection.SelectedIndex = 0;
		}

		/// <summary>
		/// Checking the box unchecks the existing and new options and disables their inputs, which
		/// UserProjectSelection reads as NO_PROJECT. Unchecking it checks noProjRadioBtn and then
		/// existingProjRadioBtn, whose handler unchecks the former. The result is the existing
		/// option selected, with its combo box enabled and the no-project option disabled.
		/// </summary>
		private void executeScriptCheckBox_CheckedChanged
			(object sender, System.EventArgs e)
		{
			if(this.executeScriptCheckBox.Checked)
			{
				noProjRadioBtn.Enabled = true;
				existingProjRadioBtn.Checked = false;
				existingProjSelection.Enabled = false;
				newProjRadioBtn.Checked = false;
				newProjDirLocationBtn.Enabled = false;
				newProjectSelection.Enabled = false;
			}
			else
			{
				noProjRadioBtn.Enabled = false;
				noProjRadioBtn.Checked = true;
				if (noProjRadioBtn.Checked)
				{
					existingProjRadioBtn.Checked = true;
				}
			}
		}

		public bool GetCheckBoxState()
		{
			return this.executeScriptCheckBox.Checked;
		}
		#endregion

		#region Overriden Methods from IBMVSWidget Core

		protected override void InitializeTheMasterDomModel(string widgetsXMLPath)
		{					
			IBMVSSelectProjWidget.CreateProjectOptionsNode(this);
		}


		/// <summary>
		/// Returns without change when the parent node at ModelDOMXpath is missing or already holds
		/// PROJECT_SELECTION_OPTIONS, so repeated calls add nothing. The defaults match the state
		/// _childInitializer sets: no project, no file, checkbox checked.
		/// </summary>
		internal static void CreateProjectOptionsNode(IBMVSWidgetCore widget)
		{
			XmlNode _parentNode = widget.MasterModelDOM.SelectSingleNode(widget.ModelDOMXpath);
			if( _parentNode == null)
			{
				return;
			}
			XmlNode _testNode = _parentNode.SelectSingleNode("PROJECT_SELECTION_OPTIONS");
			if (_testNode != null)
			{
				return;
			}
			XmlNode _projectSelectionOptions = 
				widget.CreateAndAppendNode("PROJECT_SELECTION_OPTIONS",_parentNode);				
			XmlNode _user_selection = 
				widget.CreateAndAppendNode("USERSELECTION",_projectSelectionOptions);
			// The enum name, NO_PROJECT, which _readXML parses back.
			_user_selection.InnerText = UserSelection.NO_PROJECT.ToString();
			widget.CreateAndAppendNode("USERSELECTION_FILE",_projectSelectionOptions);
			_user_selection = 
				widget.CreateAndAppendNode("EXECUTE_SCRIPT_CHECKBOX",_projectSelectionOptions);
			// "True" matches the bool.ToString() text that ToXML and WriteXML write; _readXML
			// compares it upper-cased with "TRUE".
			_user_selection.InnerText = "True";				
		}
		#endregion

		#region Overriden Methods from IBMVSWidget

		/// <summary>
		/// Each labelled control gets the same localized string as its Text and AccessibleName, so
		/// accessibility tools announce the localized label.
		/// </summary>
		public override void NLSize()
		{	
			existingProjRadioBtn.Text = IBM.Data.Tools.Utilities.Common.CNLS.loadString("PROJ_SELECTION_EXISTINGPROJ");
			existingProjRadioBtn.AccessibleName = IBM.Data.Tools.Utilities.Common.CNLS.loadString("PROJ_SELECTION_EXISTINGPROJ");
			existingProjRadioBtn.AccessibleRole = AccessibleRole.RadioButton;
			
			newProjRadioBtn.Text = IBM.Data.Tools.Utilities.Common.CNLS.loadString("PROJ_SELECTION_NEWPROJ");
			newProjRadioBtn.AccessibleName = IBM.Data.Tools.Utilities.Common.CNLS.loadString("PROJ_SELECTION_NEWPROJ");
			newProjRadioBtn.AccessibleRole = AccessibleRole.RadioButton;

			noProjRadioBtn.Text = IBM.Data.Tools.Utilities.Common.CNLS.loadString("PROJ_SELECTION_NOPROJECT");
			noProjRadioBtn.AccessibleName = IBM.Data.Tools.Utilities.Common.CNLS.loadString("PROJ_SELECTION_NOPROJECT");
			noProjRadioBtn.AccessibleRole = AccessibleRole.RadioButton;

			projectSelectiongroupBox.Text = IBM.Data.Tools.Utilities.Common.CNLS.loadString("PROJ_SELECTION_GROUPBOX");
			projectSelectiongroupBox.AccessibleName = IBM.Data.Tools.Utilities.Common.CNLS.loadString("PROJ_SELECTION_GROUPBOX");
			projectSelectiongroupBox.AccessibleRole = AccessibleRole.Grouping;

			executeScriptCheckBox.Text = IBM.Data.Tools.Utilities.Common.CNLS.loadString("EXECUTE_CHECKBOX_LABEL");
			executeScriptCheckBox.AccessibleName = IBM.Data.Tools.Utilities.Common.CNLS.loadString("EXECUTE_CHECKBOX_LABEL");
			executeScriptCheckBox.AccessibleRole = AccessibleRole.CheckButton;

			existingProjSelection.AccessibleRole = AccessibleRole.ComboBox;
			newProjectSelection.AccessibleRole = AccessibleRole.Text;
			newProjDirLocationBtn.AccessibleRole = AccessibleRole.PushButton;
		}

		/// <summary>
		/// Writes only this element, with the same three children in the same order as
		/// CreateProjectOptionsNode, so _readXML reads either form.
		/// </summary>
		public override void WriteXML(System.Xml.XmlTextWriter writer)
		{
			writer.WriteStartElement("PROJECT_SELECTION_OPTIONS");
			
			writer.WriteElementString("USERSELECTION",this.UserProjectSelection.ToString());
			writer.WriteElementString("USERSELECTION_FILE",GetDB2ProjectName());
			writer.WriteElementString("EXECUTE_SCRIPT_CHECKBOX",executeScriptCheckBox.Checked.ToString());
			
			writer.WriteEndElement();
		}

		public override void ReadXML(XmlNode root)
		{
			this._readXML(root);
		}

		/// <summary>
		/// A null root leaves the controls unchanged.
		/// </summary>
		private void _readXML(XmlNode root)
		{
			if (root == null ) 
			{
				return ;
			}
			XmlNode _selectProjectOptionsNode = root.SelectSingleNode("PROJECT_SELECTION_OPTIONS");
			if (_selectProjectOptionsNode == null)
			{
				if ( this.existingProjSelection.Items.Count  > 1 ) 
				{
					// When no options were saved, the first solution project is selected; the
					// browse entry, the last item, is not, so no file dialog opens.
					this.existingProjSelection.SelectedIndex = 0;
				}
				return ;
			}
			// A null or blank USERSELECTION value falls back to NO_PROJECT.
			string _user_selection = HelpTopicLauncher.a(_selectProjectOptionsNode,"USERSELECTION");
			if ( _user_selection == null  || _user_selection.Trim().Length == 0 )
			{
				this.UserProjectSelection = UserSelection.NO_PROJECT;					
			}
			else 
			{
				// Enum.Parse is case-sensitive and throws ArgumentException for a name that is not
				// a UserSelection member; nothing here catches it.
				this.UserProjectSelection = (UserSelection) Enum.Parse(typeof(UserSelection),_user_selection.Trim());					
			}
			// Must follow the selection above, since SetDB2ProjectName writes only into the input
			// of the checked option.
			this.SetDB2ProjectName(
				HelpTopicLauncher.a(_selectProjectOptionsNode,"USERSELECTION_FILE"));
			string _execute_script_checkbox = HelpTopicLauncher.a(_selectProjectOptionsNode,"EXECUTE_SCRIPT_CHECKBOX");

			// A missing value means checked; any other text except "true" in any case, after
			// trimming, means unchecked. If this changes the checkbox, its CheckedChanged handler
			// runs after the radio buttons were restored and resets them as described there.
			if (_execute_script_checkbox == null || _execute_script_checkbox.Trim().ToUpper().Equals("TRUE"))
			{
				this.executeScriptCheckBox.Checked = true;					
			}
			else 
			{
				this.executeScriptCheckBox.Checked = false;					
			}
		}

		public override void ToXML()
		{
			// Without a manager or master DOM nothing is stored. The paths match the nodes
			// CreateProjectOptionsNode adds.
			if ( this.UIManager == null ) return ;
			XmlDocument _masterDom = this.UIManager.MasterModelDOM;
			if ( _masterDom == null ) return ;
			this.SetXmlNodeValueRelative(
				"PROJECT_SELECTION_OPTIONS/USERSELECTION",this.UserProjectSelection.ToString());
			this.SetXmlNodeValueRelative(
				"PROJECT_SELECTION_OPTIONS/USERSELECTION_FILE",this.GetDB2ProjectName());
			this.SetXmlNodeValueRelative(
				"PROJECT_SELECTION_OPTIONS/EXECUTE_SCRIPT_CHECKBOX",this.executeScriptCheckBox.Checked.ToString());
		}

		public override void FromXML()
		{
			// Reads back what ToXML stored, from the node GetXMLNodeAbsolute returns.
			if (this.UIManager == null ) return ;
			this._readXML(this.GetXMLNodeAbsolute( ));		
		}

		#region Validation
		
		/// <summary>
		/// Each failing check shows its own message box, so a false result has already been
		/// reported to the user.
		/// </summary>
		public override bool Validation()		
		{			
			IBMVSSelectProjWidget.UserSelection _selection = this.UserProjectSelection;
			switch (_selection)
			{
				case IBMVSSelectProjWidget.UserSelection.NEW_PROJECT:
					if (!this.ValidateDB2ProjectNameEntered(this.newProjectSelection.Text)) return false;
					return this.ValidateNewDB2ProjectName(this.newProjectSelection.Text);					
				case IBMVSSelectProjWidget.UserSelection.EXISTING_PROJECT:
					if (!this.ValidateDB2ProjectNameEntered(this.existingProjSelection.Text)) return false;
					return this.ValidateExistingDB2ProjectName(this.existingProjSelection.Text);						
				case IBMVSSelectProjWidget.UserSelection.NO_PROJECT:
				default:
					return true;						
			}
		}

		/// <summary>
		/// Rejects blank text and the browse entry's text, which is the combo box text while that
		/// entry is selected.
		/// </summary>
		private bool ValidateDB2ProjectNameEntered(string path)
		{
			if ( path == null || path.Trim().Length == 0 )
			{
				// Message Box for path has nothing in it
				System.Windows.Forms.MessageBox.Show(CNLS.loadString("DB2PROJ_FILENAME_NOTENTERED"), 
					CNLS.loadString("DB2PROJ_FILENAME_NOTENTERED_CAPTION"));
				return false;
			}
			if ( path.Equals(CNLS.loadString("EXISITNG_PROJECT_GROUPBOX_BROWSE")) )
			{
				System.Windows.Forms.MessageBox.Show(CNLS.loadString("DB2_PROJ_SEL_INVALID"), 
					CNLS.loadString("DB2_PROJ_SEL_INVALID_TITLE"));
				return false;
			}
			return true;
		}

		/// <summary>
		/// Any exception returns false without a message, unlike ValidateNewDB2ProjectName.
		/// </summary>
		private bool ValidateExistingDB2ProjectName(string path)
		{
			try 
			{
				if (!File.Exists(path))   // file does not exist
				{
					System.Windows.Forms.MessageBox.Show(CNLS.loadString("DB2_PROJ_SEL_FILENOTEXISTS_CAPTION"), 
						CNLS.loadString("DB2_PROJ_SEL_INVALIDFILENAME_TITLE"));
					return false;
				}
				// A path with no extension passes if the file exists. The extension test ignores
				// case, as the dialog's filter does, so ".IBMDBP" passes.
				if (Path.HasExtension(path) && !Path.GetExtension(path).Equals(".ibmdbp", StringComparison.OrdinalIgnoreCase))  // file extension not equal to expected extension
				{
					System.Windows.Forms.MessageBox.Show(CNLS.loadString("DB2_PROJ_SEL_INVALID_EXTENSION_CAPTION"), 
						CNLS.loadString("DB2_PROJ_SEL_INVALID_EXTENSION_TITLE"));
					return false;
				}
				return true;
			}
			catch
			{
				return false;
			}
		}
		/// <summary>
		/// Example: "C:\work\proj" gives root "C:\", file "proj" and directory "C:\work". All pass,
		/// so ".ibmdbp" is appended and "C:\work\proj.ibmdbp" is checked for existence. A relative
		/// "proj" has an empty root and fails first. A trailing separator gives an empty file name.
		/// </summary>
		private bool ValidateNewDB2ProjectName(string path)
		{
			try
			{
				string root = Path.GetPathRoot(path);
				string fileName = Path.GetFileName(path);
				string dirName = Path.GetDirectoryName(path);
				if ( root == null || root.Trim().Length == 0 || !Directory.Exists(root) )
				{
					System.Windows.Forms.MessageBox.Show(CNLS.loadString("DB2_PROJ_SEL_INVALID_PATH_CAPTION"), 
						CNLS.loadString("DB2_PROJ_SEL_INVALID_PATH_TITLE"));
					return false;
				}
				if ( fileName == null || fileName.Trim().Length == 0 )
				{
					// Message Box for path has nothing in it
					System.Windows.Forms.MessageBox.Show(CNLS.loadString("DB2_PROJ_SEL_MISSINGFILENAME_CAPTION"), 
						CNLS.loadString("DB2_PROJ_SEL_INVALIDFILENAME_TITLE"));
					return false;
				}
				if ( !this.validateDirectoryNames(dirName) || !this.ValidateProjectFileName(fileName) )
				{
					System.Windows.Forms.MessageBox.Show(CNLS.loadString("DB2_PROJ_SEL_INVALID_FILEORDIRECTORY_CAPTION"), 
						CNLS.loadString("DB2_PROJ_SEL_INVALID_FILEORDIRECTORY_TITLE"));
					return false;
				}
				if ( !Path.HasExtension(path) )
				{
					// Only the local copy used for the existence check gets the extension;
					// newProjectSelection.Text keeps what was typed.
					path += ".ibmdbp";
				}
				else if ( !Path.GetExtension(path).Equals(".ibmdbp", StringComparison.OrdinalIgnoreCase) )
				{
					System.Windows.Forms.MessageBox.Show(CNLS.loadString("DB2_PROJ_SEL_INVALID_EXTENSION_CAPTION"), 
						CNLS.loadString("DB2_PROJ_SEL_INVALID_EXTENSION_TITLE"));
					return false;
				}
				if ( !File.Exists(path) )
				{
					return true;
				}
				// An existing file passes only if the user answers Yes.
				DialogResult answer = System.Windows.Forms.MessageBox.Show(CNLS.loadString("DB2_PROJ_SEL_OVERWRITE_CAPTION"), 
					CNLS.loadString("DB2_PROJ_SEL_OVERWRITE_TITLE"), MessageBoxButtons.YesNo);
				return answer == DialogResult.Yes;
			}
			catch
			{
				System.Windows.Forms.MessageBox.Show(CNLS.loadString("DB2_PROJ_SEL_INVALID_PATH_CAPTION"), 
					CNLS.loadString("DB2_PROJ_SEL_INVALID_PATH_TITLE"));
				return false;
			}
		}
				
		#endregion

		
		#endregion

		/// <summary>
		/// Selects @path in existingProjSelection, inserting it at the
		/// top of the list first if it is not there yet.
		/// Null or empty paths are ignored.
		/// </summary>
		/// <param name="path"></param>
		private void AddToExistingProjSelections(string path)
		{			
			if ( path == null || path.Trim().Length == 0 ) 
			{
				return ;
			}
			else 
			{
				// Contains uses string equality, so a path differing only in case becomes a new
				// item. Inserting at 0 keeps the browse entry last.
				if ( this.existingProjSelection.Items.Contains(path) )
				{
					this.existingProjSelection.Text = path;
				}
				else 
				{
					this.existingProjSelection.Items.Insert(0,path);
					this.existingProjSelection.Text = path;
				}
			}
		}



        /// <summary>
        /// Checks each directory name below the root, from the leaf upward, until the parent's name
        /// equals the root's. Example: "C:\a\b" checks "b", then "a", then stops at "C:\". The root
        /// itself is never checked, because a drive root contains ':', which ValidateDirectoryName
        /// rejects. A path that is only a root passes. Any exception returns false.
        /// </summary>
        public bool validateDirectoryNames(String path)
        {
            try
            {
                if(path == null || path.Trim().Length == 0)
                {
                    return false;
                }
                DirectoryInfo dirNameinfo = new DirectoryInfo(path);
				String directoryPathname = dirNameinfo.Name;
				if(directoryPathname.Equals(dirNameinfo.Root.Name))
				{
					return true;
				}
				DirectoryInfo parentDir = dirNameinfo.Parent;
				if( !ValidateDirectoryName(directoryPathname) )
				{
					return false;
				}
				//walk up the parent directories until the root is reached
				while (!parentDir.Name.Equals(dirNameinfo.Root.Name))
				{
					directoryPathname = parentDir.Name;
					//validate the name
					if( !ValidateDirectoryName(directoryPathname))
					{
						return false;
					}
					parentDir = parentDir.Parent;
				}
				
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }

		/// <summary>
		/// Null, blank, or containing any of * : ? &lt; &gt; | " returns false.
		/// </summary>
		public bool ValidateDirectoryName(string name)
		{
			if(name != null)
			{
				char[] nameChArray = {'*', ':', '?', '<', '>', '|','"'};
				if(name.Trim().Length == 0)
				{
					return false;
				}
				if(name.IndexOfAny(nameChArray) < 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		///  gets the name of file and verifies the name of the file, doesn't compute or create 
		///  any dir.
		/// </summary>
		public bool ValidateProjectFileName(string name)
		{
			if(name != null)
			{
				char[] nameChArray = {'*', ':', '?', '<', '>', '|','"','/','\\','&','#','%'};
				if(name.Trim().Length == 0)
				{
					return false;
				}
				if(name.IndexOfAny(nameChArray) < 0)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns FileName whether the user confirmed or cancelled, since the dialog result is not
		/// checked. The using block disposes the dialog after the value is read.
		/// </summary>
		public string SaveAFileDlg(string filter, string title, IWin32Window ctrl)
		{
			using (System.Windows.Forms.SaveFileDialog _sfd = new SaveFileDialog())
			{
				_sfd.Filter = filter;
				_sfd.Title = title;
				_sfd.OverwritePrompt = false;
				_sfd.ShowDialog(ctrl);
				return _sfd.FileName;			
			}
		}

		#region Class Data Members
		private System.ComponentModel.Container components;
		#endregion
	}
}
