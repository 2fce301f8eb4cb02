using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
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
	// table XT_ORDERS (ID, DOC xml) with one order and the XML schema XT_PO registered in its repository.
	[Collection("Package")]
	public class XmlToolsTests : IDisposable
	{
		private const string Xsd = "<?xml version=\"1.0\" encoding=\"utf-8\"?><xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\">"
			+ "<xs:element name=\"orders\"><xs:complexType><xs:sequence><xs:element name=\"item\" maxOccurs=\"unbounded\"><xs:complexType><xs:sequence>"
			+ "<xs:element name=\"name\" type=\"xs:string\"/><xs:element name=\"qty\" type=\"xs:int\"/></xs:sequence></xs:complexType></xs:element>"
			+ "</xs:sequence></xs:complexType></xs:element></xs:schema>";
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
		}

		// The server is left as the test found it.
		public void Dispose()
		{
			RemoveSchema();
			PackageFixture.OnServer("DROP TABLE xt_orders");
		}

		private static void RemoveSchema()
		{
			PackageFixture.OnServer("DELETE FROM sysibm.sysxsrobjecthierarchies WHERE xsrobjectid = 7001");
			PackageFixture.OnServer("DELETE FROM sysibm.sysxsrobjectcomponents WHERE xsrcomponentid = 7002");
			PackageFixture.OnServer("DELETE FROM sysibm.sysxsrobjects WHERE xsrobjectid = 7001");
		}

		[Fact]
		public void XmlColumnEditorEditsValidatesAndGeneratesASample()
		{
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
				Assert.True(xsr.btnValidate.Enabled);
				xsr.btnValidate.PerformClick();
				Assert.Equal(CNLS.loadString("XSRMT21"), xsr.StatusLabel.Text);
				// Referencing the schema puts it into the IDE's XML schema cache; unreferencing takes it out.
				string cached = (string)Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\VisualStudio\\8.0\\Setup\\VS").GetValue("ProductDir") + "Xml/Schemas/XT_PO7001.xsd";
				schemaRow[CNLS.loadString("XSD_REFRENCES")] = true;
				control.gridAfterEdit(xsr.c1FlexGrid1, EventArgs.Empty);
				Assert.Contains("name=\"orders\"", File.ReadAllText(cached));
				schemaRow[CNLS.loadString("XSD_REFRENCES")] = false;
				control.gridAfterEdit(xsr.c1FlexGrid1, EventArgs.Empty);
				Assert.False(File.Exists(cached));
				xsr.btnGen.PerformClick();
				Assert.Equal(2, control.tabControl1.SelectedIndex);
				Assert.Contains("<qty>", control.rtSample.Text);
				control.tabControl1.SelectedIndex = 0;
				window.SourceDocument = BadOrder;
			});
			fixture.Post(() => xsr.btnValidate.PerformClick());
			Assert.Contains("qty", fixture.CloseMessageBox());
			fixture.Ui(() => Assert.Equal("", xsr.StatusLabel.Text));

			// OK hands back the text as edited on the text tab, not the document of the earlier grid visit (the start writes it
			// to the Output window), and hides the window.
			fixture.Ui(() =>
			{
				xsr.btnOK.PerformClick();
				Assert.Equal("OK", control.Tag);
				Assert.Equal(1, ((Microsoft.VisualStudio.Shell.Interop.IVsWindowFrame)window.Frame).IsVisible());
			});
			fixture.WaitUntil(() => fixture.Ide.Dte.Output.Text.Values.Any(t => t.Contains("XT_ORDERS.DOC row 1:") && t.Contains("<qty>two</qty>")));
		}

		[Fact]
		public void GenerateClassesFromARegisteredSchemaAddsThemToTheProject()
		{
			// The classes are generated into the temp folder's VSNETTEMPDIR: what an earlier run left there must not count.
			string generated = Path.Combine(Path.GetTempPath(), "VSNETTEMPDIR");
			if (Directory.Exists(generated))
				foreach (string stale in Directory.GetFiles(generated, "XT_PO.*"))
					File.Delete(stale);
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

			Ide.IdeProject project = fixture.Ui(() => fixture.Ide.Solution.SolutionProjects[0]);
			string folder = Path.Combine(project.ProjectDirectory, "Designer XLinq");
			string code = File.ReadAllText(Path.Combine(folder, "XT_PO.cs"));
			Assert.Contains("class orders", code);
			Assert.Contains("namespace TestSchemas.ordersItemXLinq", code);
			Assert.Contains("<orders>", File.ReadAllText(Path.Combine(folder, "XT_PO.xml")));
			IList items = fixture.Ui(() => project.Items.ToList());
			foreach (string file in new[] { "XT_PO.xsd", "XT_PO.xml", "XT_PO.cs" })
				Assert.Contains(Path.Combine("Designer XLinq", file), items.Cast<string>());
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
