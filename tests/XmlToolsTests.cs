using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using IBM.Data.DB2;
using IBM.Data.Tools.GUI.Designers;
using IBM.Data.Tools.Utilities.Common;
using RenbeVio.XML;
using Xunit;

namespace Tests
{
	// The XML tools from the start: the XML column editor on a value of an XML column (J10), classes generated from a
	// registered XML schema (J3) and XmlProcessor's calls (J13). The server holds
	// table XT_ORDERS (ID, DOC xml) with one order and the XML schemas XT_PO and XT_MEMO (whose primary document includes
	// a second component) registered in its repository; the schemas' text is not all ASCII.
	[Collection("Package")]
	public class XmlToolsTests : IDisposable
	{
		private const string Xsd = "<?xml version=\"1.0\" encoding=\"utf-8\"?><xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\">"
			+ "<xs:element name=\"orders\"><xs:complexType><xs:sequence><xs:element name=\"item\" maxOccurs=\"unbounded\"><xs:complexType><xs:sequence>"
			+ "<xs:element name=\"name\" type=\"xs:string\"/><xs:element name=\"qty\" type=\"xs:int\"/></xs:sequence></xs:complexType></xs:element>"
			+ "</xs:sequence><xs:attribute name=\"note\" default=\"reçu ø\"><xs:simpleType><xs:restriction base=\"xs:string\">"
			+ "<xs:enumeration value=\"reçu ø\"/></xs:restriction></xs:simpleType></xs:attribute></xs:complexType></xs:element></xs:schema>";
		// XT_MEMO's primary document includes the component xt_memo_note.xsd.
		private const string MemoXsd = "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"><xs:include schemaLocation=\"xt_memo_note.xsd\"/>"
			+ "<xs:element name=\"memo\" type=\"note\"/></xs:schema>";
		private const string NoteXsd = "<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\"><xs:simpleType name=\"note\"><xs:restriction base=\"xs:string\">"
			+ "<xs:enumeration value=\"été\"/></xs:restriction></xs:simpleType></xs:schema>";
		private const string Order = "<orders><item><name>pen</name><qty>2</qty></item></orders>";
		private const string BadOrder = "<orders><item><qty>two</qty></item></orders>";
		private static readonly string Schema = DB2Connection.DefaultUserID.ToUpperInvariant();
		private readonly PackageFixture fixture;

		public XmlToolsTests(PackageFixture fixture)
		{
			this.fixture = fixture;
			PackageFixture.OnServer("CREATE TABLE IF NOT EXISTS xt_orders (id integer, doc xml)");
			PackageFixture.OnServer("DELETE FROM xt_orders");
			PackageFixture.OnServer("INSERT INTO xt_orders VALUES (1, XMLPARSE(DOCUMENT @p0))", Order);
			RemoveSchema();
			PackageFixture.OnServer("INSERT INTO sysibm.sysxsrobjects (xsrobjectid, xsrobjectschema, xsrobjectname) VALUES (7001, @p0, 'XT_PO')", Schema);
			PackageFixture.OnServer("INSERT INTO sysibm.sysxsrobjectcomponents (xsrcomponentid, component) VALUES (7002, @p0)", Encoding.UTF8.GetBytes(Xsd));
			PackageFixture.OnServer("INSERT INTO sysibm.sysxsrobjecthierarchies (xsrobjectid, xsrcomponentid, htype) VALUES (7001, 7002, 'P')");
			PackageFixture.OnServer("INSERT INTO sysibm.sysxsrobjects (xsrobjectid, xsrobjectschema, xsrobjectname, objectinfo) VALUES (7003, @p0, 'XT_MEMO', "
				+ "'<objectInfo><document docID=\"7005\"><schemaLocation>xt_memo_note.xsd</schemaLocation></document></objectInfo>')", Schema);
			PackageFixture.OnServer("INSERT INTO sysibm.sysxsrobjectcomponents (xsrcomponentid, component) VALUES (7004, @p0)", Encoding.UTF8.GetBytes(MemoXsd));
			PackageFixture.OnServer("INSERT INTO sysibm.sysxsrobjectcomponents (xsrcomponentid, component) VALUES (7005, @p0)", Encoding.UTF8.GetBytes(NoteXsd));
			PackageFixture.OnServer("INSERT INTO sysibm.sysxsrobjecthierarchies (xsrobjectid, xsrcomponentid, htype) VALUES (7003, 7004, 'P'), (7003, 7005, 'I')");
		}

		// The server is left as the test found it.
		public void Dispose()
		{
			RemoveSchema();
			PackageFixture.OnServer("DROP TABLE xt_orders");
		}

		private static void RemoveSchema()
		{
			PackageFixture.OnServer("DELETE FROM sysibm.sysxsrobjecthierarchies WHERE xsrobjectid IN (7001, 7003)");
			PackageFixture.OnServer("DELETE FROM sysibm.sysxsrobjectcomponents WHERE xsrcomponentid IN (7002, 7004, 7005)");
			PackageFixture.OnServer("DELETE FROM sysibm.sysxsrobjects WHERE xsrobjectid IN (7001, 7003)");
		}

		[Fact]
		public void XmlColumnEditorEditsValidatesAndGeneratesASample()
		{
			// Opened twice on the same window, as for two values; OK below still runs once.
			fixture.Ui(() => Ide.Program.ShowXmlColumnEditor(fixture.Package, DB2Connection.DefaultDatabase, Schema, "XT_ORDERS", "DOC", 1));
			ComplexToolWindow window = fixture.Ui(() => Ide.Program.ShowXmlColumnEditor(fixture.Package, DB2Connection.DefaultDatabase, Schema, "XT_ORDERS", "DOC", 1));
			CompositeControl control = window.CompositeControl;
			RenbeVio.XML.DB2XSRControl xsr = control.dB2XSRControl1;
			fixture.Ui(() =>
			{
				Assert.Equal(Order, window.SourceDocument);
				Assert.Equal(Schema + ".XT_ORDERS.DOC", control.textBox1.Text);
				// Grid view: the document as tables; an edit there comes back to the text.
				control.tabControl1.SelectedIndex = 1;
				Assert.IsType<DataViewManager>(control.dataGrid1.DataSource);
				control.XmlData.Tables["item"].Rows[0]["name"] = "pencil";
				control.tabControl1.SelectedIndex = 0;
				Assert.Contains("<name>pencil</name>", window.SourceDocument);
				// The schema's grid row is below the captions and the filter row.
				DataTable schemas = (DataTable)xsr.c1FlexGrid1.DataSource;
				DataRow schemaRow = schemas.Rows.Cast<DataRow>().Single(r => Schema.Equals(r["XSROBJECTSCHEMA"]) && "XT_PO".Equals(r["XSROBJECTNAME"]));
				xsr.c1FlexGrid1.Row = schemas.Rows.IndexOf(schemaRow) + 2;
				window.SourceDocument = Order.Replace("<orders>", "<orders note=\"reçu ø\">");
				Assert.True(xsr.btnValidate.Enabled);
				xsr.btnValidate.PerformClick();
				Assert.Equal(CNLS.loadString("XSRMT21"), xsr.StatusLabel.Text);
				// Referencing the schema puts it into the IDE's XML schema cache; unreferencing takes it out.
				string cached = (string)Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\VisualStudio\\8.0\\Setup\\VS").GetValue("ProductDir") + "Xml/Schemas/XT_PO7001.xsd";
				schemaRow[CNLS.loadString("XSD_REFRENCES")] = true;
				control.gridAfterEdit(xsr.c1FlexGrid1, EventArgs.Empty);
				Assert.Contains("default=\"reçu ø\"", File.ReadAllText(cached));
				schemaRow[CNLS.loadString("XSD_REFRENCES")] = false;
				control.gridAfterEdit(xsr.c1FlexGrid1, EventArgs.Empty);
				Assert.False(File.Exists(cached));
				xsr.btnGen.PerformClick();
				Assert.Equal(2, control.tabControl1.SelectedIndex);
				Assert.Contains("<qty>", control.rtSample.Text);
				Assert.Contains("note=\"reçu ø\"", control.rtSample.Text);
				// A schema's included component is fetched for its sample.
				xsr.c1FlexGrid1.Row = schemas.Rows.IndexOf(schemas.Rows.Cast<DataRow>().Single(r => Schema.Equals(r["XSROBJECTSCHEMA"]) && "XT_MEMO".Equals(r["XSROBJECTNAME"]))) + 2;
				xsr.btnGen.PerformClick();
				Assert.Contains("<memo>été</memo>", control.rtSample.Text);
				xsr.c1FlexGrid1.Row = schemas.Rows.IndexOf(schemaRow) + 2;
				control.tabControl1.SelectedIndex = 0;
				window.SourceDocument = "<orders><item>";
			});
			fixture.Post(() => xsr.btnValidate.PerformClick());
			fixture.CloseMessageBox();
			fixture.Ui(() => window.SourceDocument = BadOrder);
			fixture.Post(() => xsr.btnValidate.PerformClick());
			Assert.Contains("qty", fixture.CloseMessageBox());
			fixture.Ui(() => Assert.Equal("", xsr.StatusLabel.Text));

			// Alt+K goes to the schema grid's filter row when the filter leaves no schema row.
			fixture.Ui(() =>
			{
				DataGridViewCell filter = xsr.c1FlexGrid1.Controls.OfType<DataGridView>().Single().Rows[0].Cells["XSROBJECTNAME"];
				filter.Value = "NO SUCH SCHEMA";
				Assert.Equal(2, xsr.c1FlexGrid1.Rows.Count);
				typeof(Control).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { Message.Create(control.Handle, 0x104, (IntPtr)Keys.K, IntPtr.Zero), Keys.K | Keys.Alt });
				Assert.Equal(1, xsr.c1FlexGrid1.Row);
				filter.Value = "";
			});

			// OK hands back the text as edited on the text tab, not the document of the earlier grid visit (the start writes it
			// to the Output window), and hides the window.
			int closings = 0;
			CompositeControl.CloseEventHandler counter = delegate { closings++; };
			fixture.Ui(() =>
			{
				control.OnWindowClose += counter;
				xsr.btnOK.PerformClick();
				control.OnWindowClose -= counter;
				Assert.Equal(1, closings);
				Assert.Equal("OK", control.Tag);
				Assert.Equal(1, ((Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame)window.Frame).IsVisible());
			});
			fixture.WaitUntil(() => fixture.Ide.Dte.Output.Text.Values.Any(t => t.Contains("XT_ORDERS.DOC row 1:") && t.Contains("<qty>two</qty>")));
		}

		// The editor's code window is built on the control's handle: when the handle is recreated, the old one is closed
		// and a new one built.
		[Fact]
		public void XmlEditorHasOneCodeWindowAfterItsHandleIsRecreated()
		{
			fixture.Ui(() =>
			{
				CompositeControl control = new ComplexToolWindow().CompositeControl;
				control.CreateControl();
				CoreEditorControl editor = control.coreEditorControl;
				typeof(Control).GetMethod("RecreateHandle", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(editor, null);
				editor.SetText(Order);
				Assert.Equal(Order, editor.GetText());
				Assert.Single(editor.Controls);
				control.Dispose();
			});
		}

		[Fact]
		public void GenerateClassesFromARegisteredSchemaAddsThemToTheProject()
		{
			RemoveEarlierGenerated("XT_PO");
			fixture.Invoke(new Guid("{9b5f5dd4-f4b3-4a55-a652-8bd5d080d62c}"), 377);
			OpenSourceForm form = fixture.WaitForForm<OpenSourceForm>();
			fixture.Ui(() =>
			{
				form.cmbConn.SelectedItem = DB2Connection.DefaultDatabase;
				form.comboBox1_SelectionChangeCommitted(form.cmbConn, EventArgs.Empty);
				form.rbtnUseRegXSR.Checked = true;
				form.cmbXSROwner.SelectedItem = Schema;
				form.cmbXSRSchema_SelectionChangeCommitted(form.cmbXSROwner, EventArgs.Empty);
				Assert.Contains("XT_PO", form.cmbXSRName.Items.Cast<object>().Select(o => o.ToString()));
				form.cmbXSRName.SelectedItem = "XT_PO";
			});
			fixture.Post(() => form.btnOk.PerformClick());
			fixture.WaitUntil(() => form.IsDisposed || !form.Visible, 120000, "The generate classes form closing");

			string folder = AddedToProject("XT_PO");
			string code = File.ReadAllText(Path.Combine(folder, "XT_PO.cs"));
			Assert.Contains("class orders", code);
			Assert.Contains("namespace TestSchemas.ordersItemXLinq", code);
			Assert.Contains("XmlEnumAttribute(\"reçu ø\")", code);
			Assert.Contains("default=\"reçu ø\"", File.ReadAllText(Path.Combine(folder, "XT_PO.xsd")));
			Assert.Contains("<orders note=\"reçu ø\">", File.ReadAllText(Path.Combine(folder, "XT_PO.xml")));
		}

		[Fact]
		public void GenerateClassesFromAFileChosenUnderAllFiles()
		{
			RemoveEarlierGenerated("xt_order");
			string xml = Path.Combine(fixture.SolutionFolder, "xt_order.xml");
			File.WriteAllText(xml, Order);
			// The file picker cancelled: nothing is generated and the form closes; then an XML file chosen under "All files".
			foreach (bool choose in new[] { false, true })
			{
				fixture.Invoke(new Guid("{9b5f5dd4-f4b3-4a55-a652-8bd5d080d62c}"), 377);
				OpenSourceForm form = fixture.WaitForForm<OpenSourceForm>();
				fixture.Ui(() => form.rbtnUseDocFromFile.Checked = true);
				fixture.Post(() => form.btnOk.PerformClick());
				Form picker = fixture.WaitForForm<Form>(match: f => f.Modal && !(f is OpenSourceForm));
				fixture.Ui(() =>
				{
					ComboBox[] boxes = PackageFixture.All(picker).OfType<ComboBox>().Where(c => c.GetType() == typeof(ComboBox)).ToArray();
					ComboBox types = boxes.Single(c => c.Items.Cast<object>().Any(i => i.ToString() == "All files"));
					types.SelectedIndex = 2;
					boxes.Single(c => c != types).Text = xml;
					PackageFixture.All(picker).OfType<Button>().Single(b => b.Text == (choose ? "Open" : "Cancel")).PerformClick();
				});
				fixture.WaitUntil(() => form.IsDisposed || !form.Visible, 120000, "The generate classes form closing");
			}

			Assert.Contains("class orders", File.ReadAllText(Path.Combine(AddedToProject("xt_order"), "xt_order.cs")));
		}

		// The classes are generated into the temp folder's VSNETTEMPDIR: what an earlier run left there must not count.
		private static void RemoveEarlierGenerated(string name)
		{
			string generated = Path.Combine(Path.GetTempPath(), "VSNETTEMPDIR");
			if (Directory.Exists(generated))
				foreach (string stale in Directory.GetFiles(generated, name + ".*"))
					File.Delete(stale);
		}

		// Checks that the schema, the document and the classes of the name are items of the solution's project, and returns
		// the project's folder they are in.
		private string AddedToProject(string name)
		{
			Ide.IdeProject project = fixture.Ui(() => fixture.Ide.Solution.SolutionProjects[0]);
			IList items = fixture.Ui(() => project.Items.ToList());
			foreach (string extension in new[] { ".xsd", ".xml", ".cs" })
				Assert.Contains(Path.Combine("Designer XLinq", name + extension), items.Cast<string>());
			return Path.Combine(project.ProjectDirectory, "Designer XLinq");
		}

		[Fact]
		public void ConnectionCacheXmlOfATableBecomesItsDataSet()
		{
			// The connection's cached catalog XML of the table, as the cache keeps it: its columns from SYSCAT.COLUMNS.
			DataTable columns = Catalog();
			XmlDocument doc = new XmlDocument();
			XmlElement cols = (XmlElement)doc.AppendChild(doc.CreateElement("TABLE")).AppendChild(doc.CreateElement("COLUMNS"));
			cols.SetAttribute("TIMESTAMP", "2024-01-02-03.04.05");
			foreach (DataRow row in columns.Rows)
			{
				XmlElement col = (XmlElement)cols.AppendChild(doc.CreateElement("COLUMN"));
				foreach (DataColumn c in columns.Columns)
					col.AppendChild(doc.CreateElement(c.ColumnName.ToUpperInvariant())).InnerText = row[c].ToString();
			}
			Assert.True(FileUtil.createCacheLocation(true, "xt:cache"));
			string file = FileUtil.getDefaultCacheLocation(false) + "\\xt_cache\\XT_ORDERS.xml";
			doc.Save(file);

			string stamp;
			DataSet set = XmlProcessor.convertXmlStringToDataSet("COLUMN", File.ReadAllText(file), out stamp);
			Assert.Equal("2024-01-02-03.04.05", stamp);
			Assert.Equal("TABLE", set.DataSetName);
			DataTable table = set.Tables["COLUMN"];
			Assert.Equal(new[] { "ID", "DOC" }, table.Rows.Cast<DataRow>().Select(r => r[CNLS.loadString("COLNAME")]));
			Assert.Equal(new[] { "INTEGER", "XML" }, table.Rows.Cast<DataRow>().Select(r => r[CNLS.loadString("TYPENAME")]));
			Assert.False(table.Columns.Contains(CNLS.loadString("TABNAME")));
		}

		[Fact]
		public void ValidationVerdictsFollowTheSchema()
		{
			string xsd = Path.Combine(fixture.SolutionFolder, "xt_po.xsd");
			File.WriteAllText(xsd, Xsd);
			Assert.True(fixture.Ui(() => ValidationClass.validatexml(Order, new ArrayList { xsd })));
			Assert.True(fixture.Ui(() => ValidationClass.validatexml(BadOrder, new ArrayList())));
			bool verdict = true;
			fixture.Post(() => verdict = ValidationClass.validatexml(BadOrder, new ArrayList { xsd }));
			string message = fixture.CloseMessageBox();
			Assert.Contains("'qty'", message);
			fixture.WaitUntil(() => !verdict);
			fixture.Post(() => verdict = ValidationClass.validatexml("<orders><item>", new ArrayList { xsd }));
			fixture.CloseMessageBox();
			fixture.WaitUntil(() => !verdict);
		}

		[Fact]
		public void ProjectSelectionOptionsDecideBetweenProjectCommandsAndAFile()
		{
			string wizard = "<DDL><DDLCONTENTS>CREATE TABLE T (C INT)</DDLCONTENTS><DDL_OBJECTTYPE>Table</DDL_OBJECTTYPE>"
				+ "<SCHEMAINFO CONNECTION_NAME=\"xt:ddl\" SCHEMA=\"S\"><X/></SCHEMAINFO><SCRIPT_HEADER_CONTENTS>-- head</SCRIPT_HEADER_CONTENTS>"
				+ "<PROJECT_SELECTION_OPTIONS><USERSELECTION>{0}</USERSELECTION><USERSELECTION_FILE>C:\\p\\Proj1.db2proj</USERSELECTION_FILE>"
				+ "<EXECUTE_SCRIPT_CHECKBOX>{1}</EXECUTE_SCRIPT_CHECKBOX></PROJECT_SELECTION_OPTIONS></DDL>";
			string fileName, contents, selection;
			XmlDocument commands = new XmlDocument();
			commands.LoadXml(XmlProcessor.processDDLXmlFromWizard(string.Format(wizard, "new_project", "true"), out fileName, out contents, out selection));
			Assert.Equal("", fileName);
			Assert.Equal("new_project", selection);
			Assert.Equal("CREATE_NEW", commands.SelectSingleNode("//DB2PROJECT_COMMAND/DB2PROJECT_ACTION").InnerText);
			Assert.Equal("C:\\p\\Proj1.db2proj", commands.SelectSingleNode("//DB2PROJECT_COMMAND/DB2PROJECT_NAME").InnerText);
			Assert.Equal("xt:ddl", ((XmlElement)commands.SelectSingleNode("//DB2PROJECT_COMMAND/SCHEMAINFO")).GetAttribute("CONNECTION_NAME"));
			Assert.Null(commands.SelectSingleNode("//SCHEMAINFO/X"));
			Assert.Equal("YES", commands.SelectSingleNode("//DB2FILE_COMMAND/DB2FILE_ISDIRTY").InnerText);
			Assert.Equal("2", commands.SelectSingleNode("//DB2FILE_COMMAND/DB2COMMAND_ID").InnerText);
			Assert.StartsWith("-- head\n", contents);

			commands.LoadXml(XmlProcessor.processDDLXmlFromWizard(string.Format(wizard, "EXISTING_PROJECT", "False"), out fileName, out contents, out selection));
			Assert.Equal("LOAD_EXISTING", commands.SelectSingleNode("//DB2PROJECT_ACTION").InnerText);
			Assert.Equal("NO", commands.SelectSingleNode("//DB2FILE_ISDIRTY").InnerText);
			Assert.Equal("", XmlProcessor.processDDLXmlFromWizard(string.Format(wizard, "SOMEWHERE", "true"), out fileName, out contents, out selection));

			// No project: the script goes to a new file of the connection's server files, named after the object type.
			string folder = FileUtil.getDefaultCacheLocation(true) + "\\..\\server_files\\xt_ddl";
			if (Directory.Exists(folder))
				Directory.Delete(folder, true);
			folder += "\\TableS";
			Assert.Equal("", XmlProcessor.processDDLXmlFromWizard(string.Format(wizard, "NO_PROJECT", ""), out fileName, out contents, out selection));
			Assert.Equal("ibmdbtbl1_tmp.sql", Path.GetFileName(fileName));
			Assert.Equal(Path.GetFullPath(folder), Path.GetDirectoryName(fileName));
			Assert.Equal(contents, File.ReadAllText(fileName));
			Assert.Equal("ibmdbtbl2_tmp.sql", Path.GetFileName(XmlProcessor.writeDDLFile("Table", "x", "xt:ddl")));
			Assert.Equal("trigger1_tmp.sql", Path.GetFileName(XmlProcessor.writeDDLFile("Trigger", "x", "xt:ddl")));

			// An object dialog's settings, its root element carrying an attribute other than TYPE.
			XmlDocument dialog = new XmlDocument();
			dialog.LoadXml("<TABLE_DLG VERSION=\"1\"><SCHEMA_NAME>S</SCHEMA_NAME><TABLE_NAME>T</TABLE_NAME><PROJECT_SELECTION_OPTIONS>"
				+ "<USERSELECTION>EXISTING_PROJECT</USERSELECTION><USERSELECTION_FILE>C:\\p\\Proj1.db2proj</USERSELECTION_FILE>"
				+ "<EXECUTE_SCRIPT_CHECKBOX>true</EXECUTE_SCRIPT_CHECKBOX></PROJECT_SELECTION_OPTIONS></TABLE_DLG>");
			string execute = null, objSchema = null, objName = null, specificName = null, tableSchema = null, tableName = null;
			string result = fixture.Ui(() => XmlProcessor.processXmlFromWizard(dialog, IBM.Data.Tools.db2vcxml.ObjectType.Table, commands.SelectSingleNode("//SCHEMAINFO"),
				out selection, out execute, out objSchema, out objName, out specificName, out tableSchema, out tableName));
			Assert.Equal("S.T", objSchema + "." + objName);
			commands.LoadXml(result);
			Assert.Equal("LOAD_EXISTING", commands.SelectSingleNode("//DB2PROJECT_ACTION").InnerText);
			Assert.Equal("YES", commands.SelectSingleNode("//DB2FILE_ISDIRTY").InnerText);
		}

		private DataTable Catalog()
		{
			using (DbConnection conn = new DB2Connection("Database=" + DB2Connection.DefaultDatabase))
			{
				conn.Open();
				DbCommand cmd = conn.CreateCommand();
				cmd.CommandText = "SELECT tabschema, tabname, colname, colno, typename, length, nulls FROM syscat.columns WHERE tabname = 'XT_ORDERS' ORDER BY colno";
				DataTable table = new DataTable();
				using (DbDataReader reader = cmd.ExecuteReader())
					table.Load(reader);
				return table;
			}
		}
	}
}
