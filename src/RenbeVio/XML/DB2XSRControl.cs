/*
 * Shows XML schema repository components from a bound row source in a grid and turns the selected
 * schema into a sample XML file. GenXMLSample drives the work: the first GetXMLDoc overload
 * decodes the current row's COMPONENT bytes and saves them to a temp file. If that schema has
 * includes, DownLoadXSD queries the catalog through vsConn and the second GetXMLDoc overload
 * writes each component into the temp directory under its schemaLocation name. GenerateSampleXml
 * then picks a root element and writes Sample.xml. vsConn must be assigned before a schema with
 * includes is processed.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Microsoft.VisualStudio;

using IBM.Data.Tools.Provider.Common;
using Microsoft.Xml.XMLGen;

namespace RenbeVio.XML
{
	public class DB2XSRControl : System.Windows.Forms.UserControl
	{
		public delegate void ClickEventHandler(object sender, EventArgs e);
		
		/// <summary>
		/// DownLoadXSD queries through this connection; it is dereferenced without a null check.
		/// </summary>
		public IBM.Data.Tools.Provider.Common.VSConnection vsConn;
		public event ClickEventHandler ButtonOpenFileClicked;

		#region Fields
		public System.Windows.Forms.Button button1;
		public C1.Win.C1FlexGrid.C1FlexGrid c1FlexGrid1;
		public System.Windows.Forms.Button btn;
		public System.Windows.Forms.Button btnGen;
		public System.Windows.Forms.Button btnValidate;
		public System.Windows.Forms.ImageList imageList1;
		public System.Windows.Forms.Label label1;
		public System.Windows.Forms.Label StatusLabel;
		private System.ComponentModel.IContainer components;
		public System.Windows.Forms.Button HelpButton;
		public System.Windows.Forms.Button btnOpenFile;
		public System.Windows.Forms.Button btnOK;
		public System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// The fixed seed repeats the same number sequence for each instance, so temp names like
		/// vsnetTempData&lt;n&gt;.xml recur across runs; GetXMLDoc deletes an existing file before
		/// saving.
		/// </summary>
		private System.Random rnd = new System.Random(0);
		/// <summary>
		/// Every element must be a HostedControl, because the paint loop casts each one.
		/// </summary>
		private System.Collections.ArrayList _links = new System.Collections.ArrayList();
		#endregion

		#region Events

		public static string GetTempDir()
		{
			// GetTempPath ends with a directory separator, which is why callers append file names
			// with plain string concatenation.
			return System.IO.Path.GetTempPath();
		}

		public DB2XSRControl()
		{
			InitializeComponent();
			StatusLabel.Text = "";
			this.c1FlexGrid1.Cols[0].Width = 15;
			// These localized strings from resource keys replace the text the designer assigned.
			label1.Text = IBM.Data.Tools.Utilities.Common.CNLS.loadString("XML_EDIT");
			
			btnValidate.Text = IBM.Data.Tools.Utilities.Common.CNLS.loadString("XSD_VALIDATE");
			btnGen.Text = IBM.Data.Tools.Utilities.Common.CNLS.loadString("GEN_SAMPLE");
			button1.AccessibleName=IBM.Data.Tools.Utilities.Common.CNLS.loadString("XML_EDIT");
			button1.AccessibleDescription=IBM.Data.Tools.Utilities.Common.CNLS.loadString("XML_EDIT");
		}

		private void DB2XSRControl_Paint(object sender, PaintEventArgs e)
		{
			foreach(HostedControl ctrl in _links)
				ctrl.Paint();

		}


		/////////////////////////////////////
		//Get XML data from document column//
		/////////////////////////////////////
		private System.Xml.XmlDocument GetXMLDoc(out string fileName)
		{
			// The result and fileName come from the grid's current row. On any failure the
			// document returned may be empty. fileName stays "" if loading fails, or is the
			// intended path if only the save fails.
			System.Xml.XmlDocument theDoc = new System.Xml.XmlDocument();
			fileName = "";
			string tempxmlfile="";
			try
			{
				object tableName = c1FlexGrid1.DataSource;
				// The CurrencyManager for the grid's DataSource and DataMember tracks the row the
				// grid points at. Its Current is a DataRowView when the source is a DataTable or
				// DataView.
				System.Windows.Forms.CurrencyManager cm = (System.Windows.Forms.CurrencyManager)this.BindingContext[c1FlexGrid1.DataSource, c1FlexGrid1.DataMember];
				System.Data.DataRowView drv = cm.Current as DataRowView;
				System.Data.DataRow selectedRow = drv.Row;
				byte[] componentBytes = new byte[0];
				// A DBNull column gives null here, so GetUpperBound throws and the outer catch
				// returns an empty document with fileName "".
				componentBytes = selectedRow["COMPONENT"] as byte[];
				// An empty array returns -1 without throwing. GetString then yields "", and
				// Substring(0,1) throws into the catch.
				int componentUpperBound = componentBytes.GetUpperBound(0x00);
				string head = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>";
				System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
				string str_xml = encoding.GetString(componentBytes);
				//remove the byte order mark from XML
				if(str_xml.Substring(0,1)=="\uFEFF")
				{
					str_xml = str_xml.Substring(1, str_xml.Length-1);
				}
				else if(! (str_xml.IndexOf("<?xml version=")>=0))
				{
					// Only text without a BOM gets the declaration added, e.g. "<a/>" becomes head
					// + "<a/>". Text that had a BOM is loaded as-is even if it lacks a
					// declaration.
					str_xml = head + str_xml;
				}


				theDoc.PreserveWhitespace = true;
				// A null resolver stops LoadXml from fetching DTDs or external entities.
				theDoc.XmlResolver = null;
				theDoc.LoadXml(str_xml);
				int fileNumber = rnd.Next();
				// For example, rnd.Next() = 1234 gives <temp>vsnetTempData1234.xml.
				tempxmlfile = GetTempDir() + "vsnetTempData" + fileNumber.ToString() + ".xml";
				try
				{
					System.IO.File.Delete(tempxmlfile);
				}
				catch{}
				theDoc.Save(tempxmlfile);
				fileName = tempxmlfile;
			}
			catch
			{
				fileName = tempxmlfile;
				return theDoc;
			}
			return theDoc;
		}

		private string GetKeys(Keys key)
		{
			// For a combined Keys value, ToString gives comma-separated names, and the text before
			// the first comma is returned. A single name with no comma returns null.
			string keys = key.ToString().Trim().ToUpper();
			
			int pos = keys.IndexOf(",");
			
			if(pos ==-1)
				return null;
			else
				return keys.Substring(0,pos);
		}

		public string GenXMLSample()
		{
			string xmlString = "";
			string xsdFile="";

			try
			{
				System.Windows.Forms.CurrencyManager cm = (System.Windows.Forms.CurrencyManager)this.BindingContext[c1FlexGrid1.DataSource, c1FlexGrid1.DataMember];
				System.Data.DataRowView drv = cm.Current as DataRowView;
				System.Data.DataRow selectedRow = drv.Row;
				// Column index 2 of the current row is used as the XSR object id.
				string xsrObjectId = selectedRow[0x02].ToString();
				// Only the saved file path is used; the returned document is ignored.
				this.GetXMLDoc(out xsdFile);
				System.Xml.XmlTextReader xsdReader = new System.Xml.XmlTextReader(xsdFile);
				xsdReader.XmlResolver = null;
				// With a null handler, schema errors throw here and reach the catch below. The
				// schema is read only to check for includes.
				System.Xml.Schema.XmlSchema xmlSchema = System.Xml.Schema.XmlSchema.Read(xsdReader, null);
				xsdReader.Close();
				// The includes are written into the temp directory before GenerateSampleXml runs.
				if (xmlSchema.Includes.Count > 0)
				{
					//Fetch the included schema documents first
					this.DownLoadXSD(xsrObjectId);
				}
				if (xsdFile.Length>0)
				{
					xmlString = GenerateSampleXml(xsdFile);
				}
			}
			catch (Exception ex)
			{
				System.Windows.Forms.MessageBox.Show("Generate XML sample failed.\r\n" + ex.Message,"Error");
				return "";
			}
			return xmlString;
		}

		private static void XsdValidationHandle(object sender, System.Xml.Schema.ValidationEventArgs e)
		{
			System.Windows.Forms.MessageBox.Show("Error in Schema - " + e.Message,"XML Schema Error");
		}

		/// <summary>
		/// Returns the path of Sample.xml, or "" when no root is chosen or any step fails. The same
		/// file name is overwritten on each call.
		/// </summary>
		public static string GenerateSampleXml(string xsdFile)
		{
			try
			{
				System.Collections.ArrayList rootNames = new ArrayList();
				System.Xml.XmlTextReader xsdReader = new System.Xml.XmlTextReader(xsdFile);
				xsdReader.XmlResolver = null;
				// The handler shows a message box for each schema error instead of throwing.
				System.Xml.Schema.XmlSchema xmlSchema = System.Xml.Schema.XmlSchema.Read(xsdReader, new System.Xml.Schema.ValidationEventHandler(XsdValidationHandle));
				xsdReader.Close();
				System.Xml.XmlQualifiedName qName = null;
				System.Xml.Serialization.XmlSchemas xmlSchemas = new System.Xml.Serialization.XmlSchemas();
				xmlSchemas.Add(xmlSchema);
				System.Xml.Serialization.XmlSchemaImporter xmlSchemaImporter = new System.Xml.Serialization.XmlSchemaImporter(xmlSchemas);
				
				RootElementPicker picker = new RootElementPicker();
				System.Xml.Schema.XmlSchemaObjectEnumerator enumerator = xmlSchema.Items.GetEnumerator();
				System.Xml.Schema.XmlSchemaObject item;
				while (enumerator.MoveNext())
				{
					item = enumerator.Current;
					if (item is System.Xml.Schema.XmlSchemaElement)
					{
						// Only top-level element declarations become root candidates, each
						// qualified with the schema's targetNamespace.
						qName = new System.Xml.XmlQualifiedName((item as System.Xml.Schema.XmlSchemaElement).Name, xmlSchema.TargetNamespace);
						rootNames.Add(qName);
						picker.AddRootElement(qName.Name);
					}
				}
				// Exactly one candidate skips the dialog. With zero or several, the picker is
				// shown; with zero, its list is empty.
				if (rootNames.Count == 1)
				{
					qName = rootNames[0] as System.Xml.XmlQualifiedName;
				}
				else
				{
					picker.StartPosition = FormStartPosition.CenterParent;
					picker.ShowDialog();
					// -1 means the picker closed without a selection.
					if (picker.selectedIndex == -1)
					{
						return "";
					}
					qName = rootNames[picker.selectedIndex] as System.Xml.XmlQualifiedName;
					picker.selectedIndex=-1;
				}

				string filename = GetTempDir() + "Sample.xml";
				// A null encoding makes XmlTextWriter write UTF-8.
				System.Xml.XmlTextWriter xmlTextWriter = new System.Xml.XmlTextWriter(filename, null);
				xmlTextWriter.Formatting = System.Xml.Formatting.Indented;
				XmlSampleGenerator xmlGenerator = new XmlSampleGenerator(xmlSchema, qName);
				// These settings limit repeated elements and list values to one occurrence each,
				// keeping the sample small.
				xmlGenerator.MaxThreshold = 1;
				xmlGenerator.ListLength = 1;
				xmlGenerator.WriteXml(xmlTextWriter);
				xmlTextWriter.Close();

				return GetTempDir() + "Sample.xml";
			}
			catch(System.Exception ex) 
			{
				System.Windows.Forms.MessageBox.Show(ex.Message, "XML Pattern"); 
				return "";
			}

		}


		// Download the schema components of an XSR object from
		// SYSIBM.SYSXSROBJECTCOMPONENTS into the temp directory
		private void DownLoadXSD(string xsrObjectId)
		{
			string savedFile = "";
			// On OS390 platforms nothing is downloaded.
			if (vsConn.DataConn.DbPlatformName.ToUpper() == "OS390")
			{
				return;
			}
			long objectId;
			// Only an id that parses as a long is placed into the SQL text.
			if (!long.TryParse(xsrObjectId, out objectId))
			{
				return;
			}
			string command ="SELECT   XSROBJECTID, OBJECTINFO FROM SYSIBM.SYSXSROBJECTS WHERE (XSROBJECTID =" + objectId.ToString() + ")";
			IBM.Data.Tools.Provider.Common.VSCommand CMD;
			System.Data.DataTable data;
			string xsrObjectInfo;			
			CMD = vsConn.CreateCommand(command);
			data = CMD.GetDataTable();
			// If no row matches, Rows[0] throws. The exception reaches GenXMLSample's catch, which
			// shows the error.
			xsrObjectInfo = data.Rows[0][1] as string;
			if(xsrObjectInfo==null)
				return;
			if(xsrObjectInfo.Length <=0)
				return;
			// Read the XML data out
			byte[] fileData = new byte[0];
			System.Xml.XmlDocument theDoc = new System.Xml.XmlDocument();
			theDoc.XmlResolver = null;
			theDoc.LoadXml(xsrObjectInfo);
			string xmlfilename="";
			string xmlfileID="";
			// Every schemaLocation element in the document is counted. The loop below skips
			// entries with no docID attribute on the parent, empty text or a non-numeric docID.
			int icount=theDoc.SelectNodes("//schemaLocation").Count;
			
			int i=0;
			for(i=0;i<icount;i++)
			{
				if(theDoc.SelectNodes("//schemaLocation")[i].ParentNode.SelectSingleNode("@docID") == null)
					continue;
				xmlfilename = theDoc.SelectNodes("//schemaLocation")[i].InnerText;
				xmlfileID = theDoc.SelectNodes("//schemaLocation")[i].ParentNode.SelectSingleNode("@docID").InnerText;
				if(xmlfilename.Length <= 0)
					continue;
				long componentId;
				if(!long.TryParse(xmlfileID, out componentId))
					continue;
				command="SELECT  COMPONENT FROM  SYSIBM.SYSXSROBJECTCOMPONENTS  WHERE  (XSRCOMPONENTID = " + componentId.ToString()+")";
				CMD = vsConn.CreateCommand(command);
				data = CMD.GetDataTable();
				fileData = new byte[0];
				fileData = data.Rows[0][0] as byte[];
				// Each component's bytes are saved in the temp directory under the file name given
				// by its schemaLocation text.
				this.GetXMLDoc(out savedFile,fileData,xmlfilename);
				xmlfilename="";
				xmlfileID="";
			}
			return;
		}


		/// <summary>
		/// Decodes the bytes the same way as the first overload, but saves under a caller-given
		/// name inside the temp directory. fileName stays "" when nothing is written.
		/// </summary>
		private System.Xml.XmlDocument GetXMLDoc(out string fileName, byte[] fileData,string tempfilename)
		{
			System.Xml.XmlDocument theDoc = new System.Xml.XmlDocument();
			fileName = "";
			try
			{
				byte[] componentBytes = new byte[0];
				componentBytes = fileData;
				int componentUpperBound = componentBytes.GetUpperBound(0x00);
				string head = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>";
				System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
				string str_xml = encoding.GetString(componentBytes);
				//remove the byte order mark from XML
				if(str_xml.Substring(0,1)=="\uFEFF")
				{
					str_xml = str_xml.Substring(1, str_xml.Length-1);
				}
				else if(! (str_xml.IndexOf("<?xml version=")>=0))
				{
					str_xml = head + str_xml;
				}


				theDoc.PreserveWhitespace = true;
				theDoc.XmlResolver = null;
				theDoc.LoadXml(str_xml);
				string baseDir = System.IO.Path.GetFullPath(GetTempDir());
				string tempxmlfile = System.IO.Path.GetFullPath(System.IO.Path.Combine(baseDir, tempfilename));
				// A name that resolves outside the temp directory is not saved. For example,
				// "a.xsd" becomes <temp>a.xsd and is saved, while "..\x.xsd" resolves to the
				// parent directory and is skipped.
				if (!tempxmlfile.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
				{
					return theDoc;
				}
				theDoc.Save(tempxmlfile);
				fileName = tempxmlfile;
			}
			catch
			{
				return theDoc;
			}
			return theDoc;
		}

		private void XMLControl_RowColChange(object sender, System.EventArgs e)
		{
			// Grid rows 0 and 1 disable both buttons, rows 2 and above enable them, and a negative
			// row disables them.
			if(c1FlexGrid1.Row == 1 || c1FlexGrid1.Row == 0)
			{
				btnGen.Enabled = false;
				btnValidate.Enabled = false;
				return;
			}
			if(c1FlexGrid1.Row >= 0) 
			{
				btnGen.Enabled = true;
				btnValidate.Enabled = true;
			}
			else
			{
				btnGen.Enabled = false;
				btnValidate.Enabled = false;
				return;
			}
			// A Tag that is set and not "0" disables Validate again after it was enabled.
			if(btnValidate.Tag ==null || btnValidate.Tag.ToString() == "0" ) 
				return;
			btnValidate.Enabled = false;
		}

		private void btnValidate_Click(object sender, System.EventArgs e)
		{
		}

		private void btnGen_Click(object sender, System.EventArgs e)
		{
		}

		private void Button_Click(object sender, System.EventArgs e)
		{
			
		}

		public void btnOpenFile_Click(object sender, System.EventArgs e)
		{
			// With no subscribers nothing happens; exceptions thrown by subscribers are swallowed.
			if(ButtonOpenFileClicked == null)
			{
				return;
			}
			try
			{
				ButtonOpenFileClicked(sender, e);
			}
			catch{}
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
		
		}

		#endregion

		#region Clean up

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components holds the ImageList created in InitializeComponent, so disposing it
				// releases that resource.
				if(components != null)
				{
					components.Dispose();
				}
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DB2XSRControl));
			this.button1 = new System.Windows.Forms.Button();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.c1FlexGrid1 = new C1.Win.C1FlexGrid.C1FlexGrid();
			this.btnGen = new System.Windows.Forms.Button();
			this.btnValidate = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.StatusLabel = new System.Windows.Forms.Label();
			this.HelpButton = new System.Windows.Forms.Button();
			this.btnOpenFile = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.c1FlexGrid1)).BeginInit();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.ImageIndex = 0;
			this.button1.ImageList = this.imageList1;
			this.button1.Location = new System.Drawing.Point(-1000, -1000);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(19, 19);
			this.button1.TabIndex = 0;
			this.button1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Visible = false;
			this.button1.Click += new System.EventHandler(this.Button_Click);
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "Plus.gif");
			this.imageList1.Images.SetKeyName(1, "Minus.gif");
			// 
			// c1FlexGrid1
			// 
			this.c1FlexGrid1.AccessibleDescription = "DB2 XML Designer Advanced Options";
			this.c1FlexGrid1.AccessibleName = "Advanced Options";
			this.c1FlexGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.c1FlexGrid1.ColumnInfo = "10,1,0,0,0,85,Columns:0{Width:18;}\t";
			this.c1FlexGrid1.Location = new System.Drawing.Point(3, 16);
			this.c1FlexGrid1.Name = "c1FlexGrid1";
			this.c1FlexGrid1.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.Row;
			this.c1FlexGrid1.Size = new System.Drawing.Size(528, 101);
			this.c1FlexGrid1.Styles = new C1.Win.C1FlexGrid.CellStyleCollection(resources.GetString("c1FlexGrid1.Styles"));
			this.c1FlexGrid1.TabIndex = 1;
			this.c1FlexGrid1.RowColChange += new System.EventHandler(this.XMLControl_RowColChange);
			// 
			// btnGen
			// 
			this.btnGen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnGen.Location = new System.Drawing.Point(416, 123);
			this.btnGen.Name = "btnGen";
			this.btnGen.Size = new System.Drawing.Size(115, 24);
			this.btnGen.TabIndex = 3;
			this.btnGen.Text = "&Generate Sample";
			this.btnGen.UseVisualStyleBackColor = true;
			this.btnGen.Click += new System.EventHandler(this.btnGen_Click);
			// 
			// btnValidate
			// 
			this.btnValidate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnValidate.BackColor = System.Drawing.SystemColors.Control;
			this.btnValidate.Location = new System.Drawing.Point(297, 123);
			this.btnValidate.Name = "btnValidate";
			this.btnValidate.Size = new System.Drawing.Size(115, 24);
			this.btnValidate.TabIndex = 2;
			this.btnValidate.Text = "&Validate";
			this.btnValidate.UseVisualStyleBackColor = false;
			this.btnValidate.Click += new System.EventHandler(this.btnValidate_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(0, 0);
			this.label1.Margin = new System.Windows.Forms.Padding(0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(95, 13);
			this.label1.TabIndex = 30;
			this.label1.Text = "&Advanced Options";
			// 
			// StatusLabel
			// 
			this.StatusLabel.AutoSize = true;
			this.StatusLabel.Location = new System.Drawing.Point(19, 161);
			this.StatusLabel.Name = "lbl";
			this.StatusLabel.Size = new System.Drawing.Size(0, 13);
			this.StatusLabel.TabIndex = 31;
			// 
			// HelpButton
			// 
			this.HelpButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.HelpButton.Location = new System.Drawing.Point(416, 182);
			this.HelpButton.Name = "btnhelp";
			this.HelpButton.Size = new System.Drawing.Size(115, 27);
			this.HelpButton.TabIndex = 51;
			this.HelpButton.Text = "Help";
			// 
			// btnOpenFile
			// 
			this.btnOpenFile.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOpenFile.Location = new System.Drawing.Point(69, 182);
			this.btnOpenFile.Name = "btnOpenFile";
			this.btnOpenFile.Size = new System.Drawing.Size(107, 27);
			this.btnOpenFile.TabIndex = 48;
			this.btnOpenFile.Text = "&Open File";
			this.btnOpenFile.Click += new System.EventHandler(this.btnOpenFile_Click);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.Location = new System.Drawing.Point(180, 182);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(114, 27);
			this.btnOK.TabIndex = 49;
			this.btnOK.Text = "OK";
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.Location = new System.Drawing.Point(298, 182);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(114, 27);
			this.btnCancel.TabIndex = 50;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// DB2XSRControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.HelpButton);
			this.Controls.Add(this.btnOpenFile);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.StatusLabel);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnValidate);
			this.Controls.Add(this.btnGen);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.c1FlexGrid1);
			this.Name = "DB2XSRControl";
			this.Size = new System.Drawing.Size(534, 222);
			((System.ComponentModel.ISupportInitialize)(this.c1FlexGrid1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
