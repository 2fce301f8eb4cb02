/*
 * Hosts an XML editor in a tool window, with text, grid and sample tabs above a schema panel
 * (dB2XSRControl1) whose grid lists schemas and their content. Opening a file, or switching to the
 * grid tab, parses the editor text into the shared XmlData DataSet for the grid. Switching back to
 * the text tab writes that DataSet back into the editor. Validation takes the editor text and
 * writes the schema bytes of the selected grid row to a temporary file, then passes that path to
 * ValidationClass.validatexml. Apply and Cancel set Tag to "OK" or "CANCEL", raise OnWindowClose,
 * and then close the tool window frame.
 */
using System;
using System.Xml;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.Data.OleDb;
using System.Windows.Forms;
using IBM.Data.DB2;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Data;
using Microsoft.VisualStudio.OLE;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.CommandBars;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Collections;
using IBM.Data.Tools.GUI.Designers.DataView;
using IBM.Data.Tools.Utilities.Common;
using EnvDTE;
using System.Diagnostics;
using ActiproSoftware.SyntaxEditor;
using Microsoft.Win32;
using Microsoft.VisualStudio.TextManager.Interop;


namespace IBM.Data.Tools.GUI.Designers
{
	/// <summary>
	/// The two constructors split the setup: the parameterless one applies localized captions and
	/// fonts, and the parent constructor wires the schema panel's events and the context menu.
	/// </summary>
	public class CompositeControl : System.Windows.Forms.UserControl
	{       const int tabLength = 16;
		/// <summary>
		/// Set only by the parent constructor and exposed through ToolWindowPane; it stays null
		/// when the parameterless constructor is used.
		/// </summary>
		private ComplexToolWindow toolWindow;
	        /// <summary>
	        /// Null until a file is opened or the grid tab is first selected; each of those
	        /// replaces it, and a switch to the text tab reads it back into the editor.
	        /// </summary>
	        public DataSet XmlData;

		public delegate void CloseEventHandler(object sender, EventArgs e);		
		/// <summary>
		/// Backing delegate for OnWindowClose; Apply raises it only when at least one handler is
		/// attached, and Cancel checks for null before raising it.
		/// </summary>
		private CloseEventHandler _windowClosed;

		/// <summary>
		/// Height of the schema panel saved when it collapses, so the next expand restores it; it
		/// is zero until the first collapse.
		/// </summary>
		private int expandedHeight;
		private bool validationPanelExpanded;
		internal Microsoft.VisualStudio.Shell.Interop.IVsWindowPane windowPane;
		private System.Windows.Forms.ContextMenu sampleContextMenu;
		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.TextBox textBox1;
		public System.Windows.Forms.Label label1;
		public System.Windows.Forms.SplitContainer splitContainer1;
		public System.Windows.Forms.TabControl tabControl1;
		public System.Windows.Forms.TabPage tabPage1;
		public CoreEditorControl coreEditorControl;
		public System.Windows.Forms.TabPage tabPage2;
		public System.Windows.Forms.DataGrid dataGrid1;
		public System.Windows.Forms.TabPage tabPage3;
		public System.Windows.Forms.RichTextBox rtSample;
		public RenbeVio.XML.DB2XSRControl dB2XSRControl1;

		/// <summary>
		/// Both accessors lock this instance, so adding and removing handlers from different
		/// threads cannot lose a subscription.
		/// </summary>
		public event CloseEventHandler OnWindowClose {			
			add {				
				lock(this) 
				{					
					_windowClosed += value;				
				}			
			} 
			
			remove {				
				lock(this) 
				{					
					_windowClosed -= value;				
				}			
			}		
		}
		/// <summary>
		/// Path.GetTempPath returns a path that ends in a directory separator, which is why callers
		/// append file names to it directly.
		/// </summary>
		private static string GetTempDir()
		{
			return System.IO.Path.GetTempPath();
		}

		public ComplexToolWindow ToolWindowPane 
		{
			get{ 
				return toolWindow;
			}
		}
		/// <summary>
		/// One dialog is kept for the control's lifetime; FileName is cleared before each showing
		/// so the previous choice is not offered again.
		/// </summary>
		OpenFileDialog openFileDialog= new OpenFileDialog();

		/// <summary>
		/// The file is loaded into a DOM and its indented text goes to the editor; a DataSet is
		/// then built from the same XML and bound to the grid. A grid failure only shows a message
		/// and the editor keeps the text, while a load failure shows the exception message and
		/// changes nothing.
		/// </summary>
		public void btnOpenFile_Click(object sender, System.EventArgs e)
		{
            bool isfileselected;

            try
            {
                //Displays an OpenFileDialog so the user can select an XML file.
                openFileDialog.FileName = "";
                openFileDialog.Filter = "XML file|*.xml|All files|*.*";
                DialogResult result = openFileDialog.ShowDialog();
                
                 //Cancel button is not clicked
                if (result != DialogResult.Cancel)	
                {
                isfileselected = openFileDialog.CheckPathExists;

                 if (isfileselected == true)
                    {
                        //opening file stored on path and storing it in dom
                        if (openFileDialog.FileName.Trim().Length > 0)
                        {
                            XmlDocument dom = new XmlDocument();
                            // With no resolver, DTDs and external entities that the file
                            // references are not fetched while loading.
                            dom.XmlResolver = null;
                            dom.Load(openFileDialog.FileName);

                            {

                                if (dom.InnerXml.Length > 0)
                                {
                                    //set the dom to text view
                                    coreEditorControl.SetText(this.Beauty(dom.InnerXml));

                                    try
                                    {
                                        StringReader reader = new StringReader(dom.InnerXml);
                                        if (reader != null)
                                        {
                                            XmlData = new DataSet();
                                            XmlData.ReadXml(reader);

                                            // A DataViewManager lets the DataGrid show every table
                                            // of the DataSet and navigate its relations; Expand(0)
                                            // opens the first row's child links and throws when
                                            // there is no row 0, which is ignored.
                                            DataViewManager dvm= new DataViewManager(XmlData);
                                            dataGrid1.DataSource = dvm;
                                            try
                                            {
                                                dataGrid1.Expand(0);
                                            }
                                            catch{}

                                        }

                                    }
                                    catch (Exception ex)
                                    {
                                        MessageBox.Show(ex.Message + "\r\n"+ CNLS.loadString("MSG_NO_GRID"),CNLS.loadString("XML_DATA_VIEW"));
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    openFileDialog.Dispose();
                }
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message, CNLS.loadString("XML_DATA_VIEW"));

            }

		}
		
		//****************************************************************
        public CompositeControl()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Captions come from the localized string table and replace the designer defaults set
			// in InitializeComponent.
			label1.Text=CNLS.loadString("SOURCE");
			tabPage1.Text=CNLS.loadString("TEXT_VIEW");
			tabPage2.Text=CNLS.loadString("GRID_VIEW");
			tabPage3.Text=CNLS.loadString("SAMPLE_FILE");

			dB2XSRControl1.btnOpenFile.Text =CNLS.loadString("OPEN_XML_FILE");
			dB2XSRControl1.btnOK.Text=CNLS.loadString("OK_BUTTON");
			dB2XSRControl1.btnCancel.Text=CNLS.loadString("CANCEL_BUTTON");
			dB2XSRControl1.HelpButton.Text=CNLS.loadString("HELP_BUTTON");


			tabPage1.Text=CNLS.loadString("TEXT_VIEW");
            tabPage2.Text = CNLS.loadString("GRID_VIEW");
            tabPage3.Text = CNLS.loadString("SAMPLE_FILE");

			//Apply the fonts configured for XML
			String name;
			float size;
			// Font name and size are read through out parameters; the new font keeps the control's
			// current style.
			IBM.Data.Tools.db2vcxml.FontSettings.GetFontName(out name);
			IBM.Data.Tools.db2vcxml.FontSettings.GetFontSize(out size);

			Font font= new Font(name,size,this.Font.Style);
			this.Font=font;
			this.rtSample.Font=font;
			this.tabControl1.Font=font;
			this.dataGrid1.Font=font;
			// Only the direct children of the schema panel get the font here.
			for (int i=0;i<dB2XSRControl1.Controls.Count;i++)
			{
				dB2XSRControl1.Controls[i].Font=font;
			}
                         
		}

		
		/// <summary>
		/// Subscribed in InitializeContextMenu, so the panel's open-file button runs the same code
		/// as btnOpenFile_Click.
		/// </summary>
		private void dB2XSRControl1_ButtonOpenFileClicked(object Sender, System.EventArgs e)
		{
			btnOpenFile_Click(Sender,e);
		}

		
		/// <summary>
		/// Keys.ToString lists flag parts separated by commas, so Alt+K gives "K, Alt", which this
		/// method turns into "K". A value without a comma, such as a plain "K", returns null.
		/// </summary>
		private string GetCommandName(Keys keyCode)
		{			
			
            		string name=keyCode.ToString().Trim().ToUpper();
			int comaIndex=name.IndexOf(",");
			if(comaIndex==-1)
				return null;

			return name.Substring(0,comaIndex);
		}


		
	
		/// <summary>
		/// Handles Alt+letter mnemonics by building "&amp;" plus the key name and searching for it
		/// in caption texts: "&amp;S" matches the "&amp;Source" label and focuses textBox1. Literal
		/// checks send Alt+K to the schema grid, Alt+J to the editor and Alt+M to the tab control.
		/// The key is always passed on to the base class, so it is never consumed here.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			String Key;

			// IndexOf must be greater than zero, which holds when ALT follows a key name, as in
			// "K, ALT".
			if(keyData.ToString().ToUpper().IndexOf("ALT")>0)
			{
				Key = GetCommandName(keyData);
				Key = "&" + Key;
				Trace.WriteLine(Key);

				if (label1.Text.ToUpper().IndexOf(Key.ToUpper())>=0)
				{
					textBox1.Focus();
				}

				if ("&K".IndexOf(Key.ToUpper())>=0)
				{
					if (dB2XSRControl1.c1FlexGrid1.Rows.Count>2)
					{
						// Row 2 is the first data row in the schema grid; with no data row focus
						// falls back to row 1.
						dB2XSRControl1.c1FlexGrid1.Row= 2;
					}
					else
					{
						dB2XSRControl1.c1FlexGrid1.Row= 1;
					}
					// Column 1 is the first column that gets focus in the schema grid.
					dB2XSRControl1.c1FlexGrid1.Col= 1;
					dB2XSRControl1.c1FlexGrid1.Focus();
				}

				if (dB2XSRControl1.btnValidate.Text.ToUpper().IndexOf(Key.ToUpper())>=0)
				{
					dB2XSRControl1.btnValidate.Focus();
				}

				// The panel's label mnemonic moves focus to button1, the button that expands and
				// collapses the panel.
				if (dB2XSRControl1.label1.Text.ToUpper().IndexOf(Key.ToUpper())>=0)
				{
					dB2XSRControl1.button1.Focus();
				}

				if (dB2XSRControl1.btnGen.Text.ToUpper().IndexOf(Key.ToUpper())>=0)
				{
					dB2XSRControl1.btnGen.Focus();
				}

				if ("&J".ToUpper().IndexOf(Key.ToUpper())>=0)
				{
					coreEditorControl.Focus();
					try 
					{
						// Focusing the editor's own child control puts the caret in its text area;
						// failures, such as having no child controls, are ignored.
						User32.SetFocus(coreEditorControl.Handle);
						coreEditorControl.Controls[0].Focus();
					}
					catch{}
				}

				if ("&M".ToUpper().IndexOf(Key.ToUpper())>=0)
				{
					tabControl1.Focus();
				}
			}
			return base.ProcessCmdKey(ref msg,keyData);
		}
		
         /// <summary>
         /// The schema panel starts expanded, with image index 1 on its toggle button, matching
         /// validationPanelExpanded.
         /// </summary>
         public CompositeControl(ComplexToolWindow parent)
         {
           InitializeComponent();
           toolWindow = parent;
           dB2XSRControl1.button1.Click += new System.EventHandler(this.button1_Click);
           dB2XSRControl1.btnGen.Click += new EventHandler(btnGen_Click);
           dB2XSRControl1.btnValidate.Click += new EventHandler(btnValidate_Click);
           dB2XSRControl1.c1FlexGrid1.EnterCell += new System.EventHandler(FlexGridCellEnter);
           // After each cell edit, gridAfterEdit writes or removes the row's schema file in the
           // schema cache.
           dB2XSRControl1.c1FlexGrid1.AfterEdit+=new C1.Win.C1FlexGrid.RowColEventHandler(this.FlexGridAfterEdit);
           InitializeContextMenu();
           dB2XSRControl1.StatusLabel.Text = "";
           validationPanelExpanded = true;
           dB2XSRControl1.button1.ImageIndex = 1;
         }

		private void FlexGridAfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			gridAfterEdit(sender, e);
		}
		
		private void FlexGridCellEnter(object sender,EventArgs e)
		{

		}

		/// <summary>
		/// Reads the byte array in the "COMPONENT" column of the grid's current row, which it finds
		/// through the CurrencyManager for the grid's DataSource and DataMember. The XML is saved
		/// to one fixed temporary file that is overwritten on each call. When there is no current
		/// row, or on any failure such as a DBNull value, inputFile stays "" and an empty document
		/// is returned.
		/// </summary>
		private XmlDocument GetData(out string inputFile)
		{
			XmlDocument domIn;
			domIn = new XmlDocument();
			domIn.XmlResolver = null;
			inputFile = "";

			//find the selected datarow
			//get the Inputcolumn of the current datarow
			//step a: convert input colum bye-array to a string
			//step-b : Convert string to domDocument

			try
			{
				CurrencyManager cm = (CurrencyManager) dB2XSRControl1.c1FlexGrid1.BindingContext[dB2XSRControl1.c1FlexGrid1.DataSource, dB2XSRControl1.c1FlexGrid1.DataMember];
				object oo= dB2XSRControl1.c1FlexGrid1.DataSource;
				DataRowView drv = cm.Current as DataRowView;

				if (drv != null)
				{
					DataRow dr = drv.Row;

					byte[] inputArrIn =new byte[0];
					inputArrIn =(byte[])dr["COMPONENT"];
					int size =inputArrIn.GetUpperBound(0);

					string strmEncoding = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>";
					System.Text.UTF8Encoding tmp = new System.Text.UTF8Encoding();
					string validXml=tmp.GetString(inputArrIn);

					// The blob is decoded as UTF-8, and a leading byte order mark is stripped
					// here. An empty blob makes Substring throw, which the catch turns into an
					// empty document.
					if (validXml.Substring(0,1) =="\uFEFF")
						validXml =validXml.Substring(1,validXml.Length-1);
					// Text without a declaration gets one: "<schema/>" becomes "<?xml
					// version=\"1.0\" encoding=\"utf-8\" ?><schema/>".
					if (validXml.IndexOf("<?xml version=")<0)
						validXml =strmEncoding+validXml;

					// Whitespace is preserved so the saved temporary file keeps the stored layout.
					domIn.PreserveWhitespace = true;
					domIn.LoadXml(validXml);

                    string strTemppath = GetTempDir() + @"vsnetTempData.xml";


					domIn.Save(strTemppath);
					inputFile = strTemppath;
				}
					
			}
			catch
			{
				return domIn;
			}

			return domIn;
		}

		/// <summary>
		/// After an edit, the current row's schema is written under the schema cache as name plus
		/// id plus ".xsd". For example, XSROBJECTNAME "PO" and XSROBJECTID "42" give "PO42.xsd". It
		/// is written when the row's reference flag is true and deleted when the flag is false.
		/// Every exception is swallowed, so a DBNull flag or a missing registry key leaves the
		/// cache untouched.
		/// </summary>
		public void gridAfterEdit(object sender, System.EventArgs e)
		{
			try
			{
                string inputName = "";

                XmlDocument dom = GetData(out inputName);


                if (dom!=null)
				{
					XmlNode tmp=dom.DocumentElement;
				}
                CurrencyManager cm = (CurrencyManager)dB2XSRControl1.c1FlexGrid1.BindingContext[dB2XSRControl1.c1FlexGrid1.DataSource, dB2XSRControl1.c1FlexGrid1.DataMember];
				DataRowView drv = cm.Current as DataRowView;
				if (drv != null)
				{
					DataRow dr = drv.Row;

					// The name of the flag column is read from the localized string table, not
					// from a literal.
					bool reference = (bool)dr[CNLS.loadString("XSD_REFRENCES")];
                    string name = dr["XSROBJECTNAME"].ToString();
					string id =dr["XSROBJECTID"].ToString();
                    string fname = name+id+".xsd";


					string xsdpath = GetXSDPath()+@"\"+fname;

					if (reference == true)
					{
						dom.Save(xsdpath);
					}
					else
					{
						if (System.IO.File.Exists(xsdpath))
						{
							System.IO.File.Delete(xsdpath);
						}
					}


					// The raw byte column is hidden again so the grid does not show the schema
					// bytes.
					dB2XSRControl1.c1FlexGrid1.Cols["COMPONENT"].Visible=false;

				}



			}

			catch(System.Exception)
			{}

		}
		/// <summary>
		/// Joins the product install directory with the XML editor's schema cache location, after
		/// removing the "%VsInstallDir%\" token. For example, ProductDir "X\" and
		/// "%VsInstallDir%\xml\Schemas" give "X\xml\Schemas", so ProductDir must end in a
		/// separator. If either key is missing, OpenSubKey returns null and the next call throws.
		/// </summary>
		private string GetXSDPath()
		{
			RegistryKey xmlEditorKey=Registry.CurrentUser.OpenSubKey(IBM.Data.Tools.Provider.Package.Common.VSServiceProvider.RegistryRootProductInstall+ @"\XmlEditor");
			string schemaCacheDir=(string)xmlEditorKey.GetValue("SchemaCacheLocation");
			RegistryKey setupKey=Registry.LocalMachine.OpenSubKey(IBM.Data.Tools.Provider.Package.Common.VSServiceProvider.RegistryRootProductInstall+@"\Setup\VS");
			string productDir=(string)setupKey.GetValue("ProductDir");

			schemaCacheDir=schemaCacheDir.Replace("%VsInstallDir%\\","");
			
			return productDir+schemaCacheDir;
		}
       
		
		private DataTable GetDataTable(XmlNode theRow)
		{
			return null;
		}

		/// <summary>
		/// Like the single-row overload, but it reads the cell at rowIndex and columnIndex of the
		/// DataSource taken as a DataTable. It saves to a temporary file that is named per row. A
		/// DataSource that is not a DataTable, or a cell that is not a byte array, throws inside
		/// the try and yields an empty document with inputFile "".
		/// </summary>
		private XmlDocument GetData(out string inputFile,int columnIndex ,int rowIndex)
		{
			XmlDocument domIn;
			DataTable gridTableIn;
			domIn = new XmlDocument();
			domIn.XmlResolver = null;
			inputFile = "";
			
			try
			{
				gridTableIn = dB2XSRControl1.c1FlexGrid1.DataSource as DataTable;

				byte[] inputArrIn = new byte[0];
				inputArrIn = gridTableIn.Rows[rowIndex][columnIndex] as byte[];
				int size = inputArrIn.GetUpperBound(0);

				string strmEncoding = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>";
				System.Text.UTF8Encoding tmp = new System.Text.UTF8Encoding();
				string validXml = tmp.GetString(inputArrIn);

				// Same decoding as the single-row overload: UTF-8, with a leading byte order mark
				// removed.
				if (validXml.Substring(0,1) =="\uFEFF")
					validXml =validXml.Substring(1,validXml.Length-1);
				if (validXml.IndexOf("<?xml version=")<0)
					validXml =strmEncoding+validXml;

				domIn.PreserveWhitespace = true;
				domIn.LoadXml(validXml);

				// Row 0 gives "vsnetTempData_0.xml", so schemas for different rows do not
				// overwrite each other.
				string strTemppath = GetTempDir() + @"vsnetTempData_"+rowIndex.ToString()+".xml";
                
				domIn.Save(strTemppath);
				inputFile = strTemppath;
				
			}
			catch
			{
				return domIn;
			}

			return domIn;
		}


		/// <summary>
		/// Validates the editor text against the schema of the selected grid row. The status label
		/// is cleared first and set to the success text only when validatexml returns true. A parse
		/// or validation exception is shown in a message box.
		/// </summary>
		private void btnValidate_Click(object sender, System.EventArgs e)
		{
			string xmlstring = "";
			XmlDocument domIn = null;
			System.Collections.ArrayList list =null;
			string fullFileName = "";
			try 
			{
				dB2XSRControl1.StatusLabel.Text = "";
				// The nested tests amount to Row >= 2: rows 0 and 1 are not data rows, so clicking
				// there does nothing.
				if (dB2XSRControl1.c1FlexGrid1.Row != 0)
					if (dB2XSRControl1.c1FlexGrid1.Row !=1)
						if (dB2XSRControl1.c1FlexGrid1.Row >= 0)
						{
							xmlstring = this.coreEditorControl.GetText();

							if (xmlstring.Trim().Length ==0)
							{
								FenveRa.WriteOutput(CNLS.loadString("MSG_XML2"));
								System.Windows.Forms.MessageBox.Show(CNLS.loadString("MSG_XML12"),CNLS.loadString("VALIDATION_ERROR"));
								return;
							}

							domIn = new XmlDocument();
							domIn.LoadXml(xmlstring);

							if (domIn.InnerXml.Length == 0)
							{
								FenveRa.WriteOutput(CNLS.loadString("MSG_XML2"));
								System.Windows.Forms.MessageBox.Show(CNLS.loadString("MSG_XML12"),CNLS.loadString("VALIDATION_ERROR"));
								return;
							}

							list = new System.Collections.ArrayList();
							object oo = dB2XSRControl1.c1FlexGrid1.DataSource;
							fullFileName = "";
							// Grid row 2 maps to table row 0, so grid Row 4 reads table row 2,
							// column 3, into "vsnetTempData_2.xml". Only the file path is used
							// here. If the schema cannot be read, the list stays empty.
							GetData(out fullFileName,3,dB2XSRControl1.c1FlexGrid1.Row-2);

							if (fullFileName.Length > 0)
							{
								list.Add(fullFileName);
								fullFileName="";
							}

							bool val = ValidationClass.validatexml(domIn.InnerXml,list);
                            dB2XSRControl1.c1FlexGrid1.Cols["COMPONENT"].Visible=false;

							if (val)
							{
								dB2XSRControl1.StatusLabel.Text = CNLS.loadString("XSRMT21");
							}
						}
			}
			catch(System.Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message, CNLS.loadString("VALIDATION_ERROR"));
			}
		}
		//End of Validate button Click
        
		private void btnGen_Click(object sender, System.EventArgs e)
		{
			// GenXMLSample returns the path of the generated sample, or an empty string when none
			// was made.
			string fName =dB2XSRControl1.GenXMLSample();
			if (fName.Length > 0)
			{
				System.IO.FileInfo fr = new System.IO.FileInfo(fName);
				// An empty file shows a message instead of loading, because an empty file cannot
				// be parsed.
				if (fr.Length!=0)
				{
				//load the generated sample file
				XmlDocument dd =new XmlDocument();
				dd.Load(fName);

					rtSample.Text = Beauty(dd.InnerXml);
					
					this.tabControl1.TabPages[2].Select();
					//select the Tab Page is there 
					this.tabControl1.TabIndex =2;
					this.tabControl1.TabPages[2].Select();
					//select the Tab Page is there 
					this.tabControl1.TabIndex =2;
					// SelectTab shows the sample page, and the Selecting handler then disables
					// Validate for tab index 2.
					this.tabControl1.SelectTab(2);
				}
				else
				{
					
					System.Windows.Forms.MessageBox.Show(CNLS.loadString("XSRMT2"),CNLS.loadString("DB2_XMLDES"));
				}
			}
			return;
		}

        /// <summary>
        /// Reformats XML as indented text by writing it through a UTF-16 XmlTextWriter into memory
        /// and reading it back. The StreamReader's byte order mark detection decodes the UTF-16
        /// bytes. Input that is not well-formed returns "", so callers show an empty text.
        /// </summary>
        private string Beauty(string xmlStringInput )
		{

			string strRet = "";
			MemoryStream mStrSt = new MemoryStream();
		
			XmlTextWriter writer = new XmlTextWriter(mStrSt,System.Text.Encoding.Unicode);

            XmlDocument xd = new XmlDocument();

			try 
			{
                xd.LoadXml(xmlStringInput);	
				writer.Formatting = System.Xml.Formatting.Indented;
				xd.WriteContentTo (writer);
				writer.Flush ();
				mStrSt.Flush ();

				// have to rewind the memory stream in order
				// to read its contents.
				mStrSt.Position = 0;

				// read MemoryStream contents into a StreamReader.
				StreamReader sr = new StreamReader (mStrSt);

				// extract the text from the StreamReader.
				strRet = sr.ReadToEnd ();
			}
			catch(System.Xml.XmlException )
			{}

			// Both the stream and the writer are closed on the success path and after an
			// XmlException.
			mStrSt.Close();
			writer.Close();
			return strRet;

		}
//End of Generate button Click
		
		private void button3_Click(object sender, System.EventArgs e)
		{
		}

		//Code for Apply button
		public void button2_Click(object sender, System.EventArgs e)
		{
			// Apply does nothing without a DTE. Text that will not parse shows an error and keeps
			// the window open. Empty text passes, and the window closes. Any exception raised by
			// listeners or by closing the window is swallowed.
			XmlDocument dom=null;
			string sb_string="";

			if (DesignerWindowController.Dte==null)
				return;

			dom = new XmlDocument();
			try
			{
				sb_string = this.coreEditorControl.GetText();
				if(sb_string.Trim().Length >0)
				{
					dom.PreserveWhitespace=true;
					dom.LoadXml(sb_string);
				}
			}
			catch(System.Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(CNLS.loadString("MSG_XML12") + ":" + ex.Message, CNLS.loadString("DB2_XMLDES"));
				return;	
			}

			try
			{
				if(_windowClosed!=null) 
				{
					// When the grid tab is showing, switching back to the text tab and calling the
					// Selecting handler by hand copies the grid edits back into the editor before
					// the OK tag is set and listeners read the result; text edits made on the text
					// tab stay as they are.
					bool gridShowing = tabControl1.SelectedIndex == 1;
					tabControl1.SelectedIndex = 0;
					tabControl1.SelectedIndex = 0;
						
					// The arguments name page 0 with the Selecting action, so the handler takes
					// its text-tab branch and also sets the Validate button's Tag to "0".
					TabControlCancelEventArgs s = new TabControlCancelEventArgs(tabControl1.TabPages[0],0,false,TabControlAction.Selecting);

					if (gridShowing)
						dataTabControlSelecting(tabControl1, s);

					// The result is set before raising the event so that listeners can read the
					// outcome from Tag.
					this.Tag = "OK";

					_windowClosed(this, new EventArgs());
				}
			}
			catch{}

			try
			{
				ClosePatentWindow();
			}
			catch{}
		}

		/// <summary>
		/// Closes the frame of the tool window held by MireRio.XMLToolwindow with
		/// FRAMECLOSE_NoSave, so no save prompt appears. It throws a COMException when there is no
		/// tool window, and does nothing when its frame is null.
		/// </summary>
		public void ClosePatentWindow()
		{
			Microsoft.VisualStudio.Shell.ToolWindowPane win;
            
			//If the window is not null close it
			win = MireRio.XMLToolwindow;

			if (win==null)
				throw new  System.Runtime.InteropServices.COMException("DB2 XML Designer Tool Window Not Present.");

			if (win.Frame!=null)
			{
				Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame frame = (Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame)win.Frame;    

                frame.CloseFrame((uint)__FRAMECLOSE.FRAMECLOSE_NoSave);
			}
		}

		private void button4_Click(object sender, System.EventArgs e)
		{
		System.Windows.Forms.MessageBox.Show(coreEditorControl.GetText());
		}
		//*************************
		//Code for cancel button in the properties window
        public void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Cancel sets Tag to "CANCEL" before raising the event, and unlike Apply it does not
			// copy grid edits back to the editor.
			if (DesignerWindowController.Dte==null)
				return;

			this.Tag = "CANCEL";
			if(_windowClosed!=null) {
				_windowClosed(this, new EventArgs());
			}
			
		    ClosePatentWindow();

		}
		//End of Cancel button click
		//*******************

		private void dataTabControlSelecting(object ob, System.Windows.Forms.TabControlCancelEventArgs s)
		{
			// The Validate button's Tag records the index of the page being selected, as a string
			// such as "1".
			dB2XSRControl1.btnValidate.Tag = s.TabPageIndex.ToString();

			// Validate is disabled on the sample page. On other pages it is enabled only when a
			// data row (Row > 1) is selected, and otherwise keeps its current state.
			if (s.TabPageIndex ==2)
			{
				dB2XSRControl1.btnValidate.Enabled = false;
			}
			else if (dB2XSRControl1.c1FlexGrid1.Row > 1)
			{
				dB2XSRControl1.btnValidate.Enabled = true;
			}

			// Moving to the grid tab with empty editor text returns early, leaving the old grid
			// binding and XmlData in place. Text that will not parse cancels the switch.
			if(s.TabPageIndex ==1)
			{
				XmlDocument domtest = null;
				try 
				{
					if (this.coreEditorControl.GetText().Trim().Length ==0)
					{
						return;
					}

					// XmlData is replaced before parsing, so after a parse failure it holds an
					// empty DataSet, and a later return to the text tab, finding no tables, leaves
					// the editor text alone.
					XmlData = new DataSet();
					domtest = new XmlDocument();
					domtest.PreserveWhitespace=true;
					domtest.LoadXml(this.coreEditorControl.GetText());
				}
				catch(System.Exception ex)
				{
                	        System.Windows.Forms.MessageBox.Show(CNLS.loadString("MSG_XML12") + ":" + ex.Message, CNLS.loadString("DB2_XMLDES"));
                            s.Cancel = true;
                            return;
				}

				if (domtest.InnerXml.Length == 0)
				{
					return;
				}

				StringReader reader = new StringReader(coreEditorControl.GetText());
				try
				{
					XmlData.ReadXml(reader);
					dataGrid1.DataSource = null;
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message + "\r\n"+ CNLS.loadString("MSG_NO_GRID"),CNLS.loadString("XML_DATA_VIEW"));
					// The switch is cancelled, but the code below still rebinds the grid to
					// whatever ReadXml loaded before it failed.
					s.Cancel = true;
				}

				DataViewManager dvm= new DataViewManager(XmlData);
				dataGrid1.DataSource = dvm;
				try
				{
					dataGrid1.Expand(0);
				}
				catch{}
				return;
			}
			// Moving to the text tab replaces the editor text with the DataSet's own
			// serialization, so the editor's formatting is lost. Any failure returns quietly and
			// leaves the text unchanged.
			if (s.TabPageIndex ==0)
            {
				if (XmlData == null)
				{
					return;
				}

				try
				{
					XmlDocument domtest = new XmlDocument();
					domtest.PreserveWhitespace=true;
					if (XmlData.Tables.Count > 0)
					{
						domtest.LoadXml(XmlData.GetXml());
						if (domtest.InnerXml.Length > 0)
						{
							// GetXml wraps the tables in an element named after DataSetName; when
							// that root is "NewDataSet", only its children go to the editor,
							// otherwise the whole document does.
							XmlNode nodeTemp1 =  domtest.SelectSingleNode("NewDataSet");
							if(nodeTemp1 !=null)
								coreEditorControl.SetText(nodeTemp1.InnerXml);
							else
								coreEditorControl.SetText(domtest.InnerXml);
						}
					}
				}
				catch
				{
					return;
				}
			}
		}

		private void btnPatentCancel_Click(object sender, System.EventArgs e)
		{
		}

		private void btnPatent_Click(object sender, System.EventArgs e)
		{
        }

		private void CollapseValidationPanel()
		{
			dB2XSRControl1.Height = dB2XSRControl1.button1.Height + 5;
			validationPanelExpanded = false;
			dB2XSRControl1.btnGen.Visible = false;
			dB2XSRControl1.btnValidate.Visible = false;
		}

		private void btnPatentCancel_Click_1(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Collapsing shrinks the panel to the toggle button's height plus 5 pixels and hides
		/// Generate and Validate. Expanding restores the saved height. Image index 0 marks the
		/// collapsed state and 1 the expanded state.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			if (validationPanelExpanded)
			{
				expandedHeight = dB2XSRControl1.Height;
				dB2XSRControl1.Height = dB2XSRControl1.button1.Height + 5;
				validationPanelExpanded = false;
				dB2XSRControl1.btnGen.Visible = false;
				dB2XSRControl1.btnValidate.Visible = false;
				dB2XSRControl1.button1.ImageIndex = 0;
			}
			else
			{
				dB2XSRControl1.Height = expandedHeight;
				validationPanelExpanded = true;
				dB2XSRControl1.btnGen.Visible = true;
				dB2XSRControl1.btnValidate.Visible = true;
				dB2XSRControl1.button1.ImageIndex = 1;
			}
		}

		//Added for context menu
        private void InitializeContextMenu()
		{
			// Hooking the open-file forwarding here means that only the parent constructor, which
			// calls this method, connects the panel's open-file button.
			dB2XSRControl1.ButtonOpenFileClicked+=new RenbeVio.XML.DB2XSRControl.ClickEventHandler(dB2XSRControl1_ButtonOpenFileClicked);
            sampleContextMenu= new System.Windows.Forms.ContextMenu();

            System.Windows.Forms.MenuItem menu10 = new System.Windows.Forms.MenuItem();
			menu10.Text = "Copy Sample";

            System.Windows.Forms.MenuItem menu1 = new System.Windows.Forms.MenuItem();
            menu1.Text = CNLS.loadString("UNDO");

            System.Windows.Forms.MenuItem menu2 = new System.Windows.Forms.MenuItem();
            menu2.Text = CNLS.loadString("CUT");

            System.Windows.Forms.MenuItem menu3 = new System.Windows.Forms.MenuItem();
            menu3.Text = CNLS.loadString("COPY");

            System.Windows.Forms.MenuItem menu4 = new System.Windows.Forms.MenuItem();
            menu4.Text = CNLS.loadString("EDIT_PASTE");

            System.Windows.Forms.MenuItem menu8 = new System.Windows.Forms.MenuItem();
			menu8.Text = CNLS.loadString("SEL_ALL");

            // The order of the array sets the menu order, with the sample copy item first,
            // followed by undo, cut, copy, paste and select all.
            sampleContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {menu10,menu1,menu2,menu3, menu4,menu8});
			menu10.Click+=new EventHandler(copySampleItem_Click);
			menu1.Click+=new EventHandler(Undo);
			menu2.Click+=new EventHandler(Cut);
			menu3.Click+=new EventHandler(Copy);
			menu4.Click+=new EventHandler(Paste);
			menu8.Click+=new EventHandler(SelectAll);
			
			rtSample.ContextMenu = sampleContextMenu;

		}

		/// <summary>
		/// Copies the current selection to the clipboard, then switches to the text tab and loads
		/// the whole sample into the editor. SetText runs after SelectTab, so it replaces any text
		/// the Selecting handler wrote from XmlData.
		/// </summary>
		private void copySampleItem_Click(object sender,EventArgs e)
		{
			if (rtSample.Text.Trim().Length > 0 )
			{
				rtSample.Copy();
				tabControl1.TabPages[0].Select();
				tabControl1.SelectTab(0);
				this.coreEditorControl.SetText(rtSample.Text);
			}
		}

		private void contextMenu1_Popup(object sender,EventArgs e)
		{
		}

		/// <summary>
		/// These context menu commands act only on the sample box, rtSample, not on the editor.
		/// </summary>
		public void Undo (object sender, System.EventArgs e) 
		{
			
				rtSample.Undo();
		}
		
		public void Cut(object sender, System.EventArgs e) 
		{
				rtSample.Cut();
		}

		public void Copy(object sender, System.EventArgs e) 
		{
				rtSample.Copy();
		}
		
		public void Paste(object sender, System.EventArgs e) 
		{
                rtSample.Paste();
		}

		public void SelectAll(object sender, System.EventArgs e) 
		{
				rtSample.SelectAll();
		}

		private void menu7_Click_1(object sender, System.EventArgs e)
		{
		}

		private void dB2XSRControl1_Load(object sender, System.EventArgs e)
		{
		}

		private void rtSample_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
		}


		//added for Help
		public void btnhelp_Click(object sender, System.EventArgs e)
		{
			// Opens help for the designer's keyword through the shared service provider.
			IBM.Data.Tools.Provider.Package.Common.VSServiceProvider.HelpDisplayHelpFromKeyword("vs.ibmdb.data.xmldesigner");
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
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
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.coreEditorControl = new CoreEditorControl();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.dataGrid1 = new System.Windows.Forms.DataGrid();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.rtSample = new System.Windows.Forms.RichTextBox();
			this.dB2XSRControl1 = new RenbeVio.XML.DB2XSRControl();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
			this.tabPage3.SuspendLayout();
			this.SuspendLayout();
			// 
			// textBox1
			// 
			this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textBox1.Location = new System.Drawing.Point(71, 7);
			this.textBox1.Name = "textBox1";
			this.textBox1.ReadOnly = true;
			this.textBox1.Size = new System.Drawing.Size(500, 20);
			this.textBox1.TabIndex = 40;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Name = "label1";
			this.label1.Padding = new System.Windows.Forms.Padding(6);
			this.label1.Size = new System.Drawing.Size(53, 25);
			this.label1.TabIndex = 45;
			this.label1.Text = "&Source";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// splitContainer1
			// 
			this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.splitContainer1.Location = new System.Drawing.Point(3, 38);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.tabControl1);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.dB2XSRControl1);
			this.splitContainer1.Size = new System.Drawing.Size(566, 444);
			this.splitContainer1.SplitterDistance = 233;
			this.splitContainer1.TabIndex = 48;
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Controls.Add(this.tabPage3);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Location = new System.Drawing.Point(0, 0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(566, 233);
			this.tabControl1.TabIndex = 2;
			this.tabControl1.Selecting += new System.Windows.Forms.TabControlCancelEventHandler(this.dataTabControlSelecting);
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.coreEditorControl);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(558, 207);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "Text View";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// coreEditorControl
			// 
			this.coreEditorControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.coreEditorControl.BackColor = System.Drawing.SystemColors.Window;
			this.coreEditorControl.Location = new System.Drawing.Point(-2, 3);
			this.coreEditorControl.Name = "coreEditorControl";
			this.coreEditorControl.Size = new System.Drawing.Size(560, 207);
			this.coreEditorControl.TabIndex = 2;
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.dataGrid1);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(558, 207);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Grid View";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// dataGrid1
			// 
			this.dataGrid1.AlternatingBackColor = System.Drawing.Color.White;
			this.dataGrid1.BackColor = System.Drawing.Color.White;
			this.dataGrid1.BackgroundColor = System.Drawing.SystemColors.Window;
			this.dataGrid1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.dataGrid1.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
			this.dataGrid1.CaptionForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.dataGrid1.DataMember = "";
			this.dataGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGrid1.FlatMode = true;
			this.dataGrid1.Font = new System.Drawing.Font("Tahoma", 8F);
			this.dataGrid1.ForeColor = System.Drawing.Color.Black;
			this.dataGrid1.HeaderFont = new System.Drawing.Font("Tahoma", 8F);
			this.dataGrid1.HeaderForeColor = System.Drawing.SystemColors.WindowText;
			this.dataGrid1.LinkColor = System.Drawing.Color.Purple;
			this.dataGrid1.Location = new System.Drawing.Point(3, 3);
			this.dataGrid1.Name = "dataGrid1";
			this.dataGrid1.ParentRowsBackColor = System.Drawing.Color.Gray;
			this.dataGrid1.ParentRowsForeColor = System.Drawing.Color.White;
			this.dataGrid1.SelectionBackColor = System.Drawing.Color.Maroon;
			this.dataGrid1.SelectionForeColor = System.Drawing.Color.White;
			this.dataGrid1.Size = new System.Drawing.Size(552, 201);
			this.dataGrid1.TabIndex = 7;
			// 
			// tabPage3
			// 
			this.tabPage3.Controls.Add(this.rtSample);
			this.tabPage3.Location = new System.Drawing.Point(4, 22);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage3.Size = new System.Drawing.Size(558, 207);
			this.tabPage3.TabIndex = 2;
			this.tabPage3.Text = "Sample XML";
			this.tabPage3.UseVisualStyleBackColor = true;
			// 
			// rtSample
			// 
			this.rtSample.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rtSample.Location = new System.Drawing.Point(3, 3);
			this.rtSample.Name = "rtSample";
			this.rtSample.Size = new System.Drawing.Size(552, 201);
			this.rtSample.TabIndex = 8;
			this.rtSample.Text = "";
			// 
			// dB2XSRControl1
			// 
			this.dB2XSRControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dB2XSRControl1.Location = new System.Drawing.Point(0, 0);
			this.dB2XSRControl1.Name = "dB2XSRControl1";
			this.dB2XSRControl1.Size = new System.Drawing.Size(566, 207);
			this.dB2XSRControl1.TabIndex = 0;
			// 
			// CompositeControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.label1);
			this.Name = "CompositeControl";
			this.Size = new System.Drawing.Size(572, 485);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
			this.tabPage3.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
