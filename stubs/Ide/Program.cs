// Stand-in for the IDE (Visual Studio): the start. Opens the IDE window on a solution folder, creates the package and sites it, and offers the examples' designer and the XML column editor.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IBM.Data.Tools.GUI.Designers;
using IBM.Data.Tools.Utilities.Common;

namespace Ide
{
	public static class Program
	{
		// The solution folder: the first argument, else $IDE_SOLUTION, else DatabaseTools/Solution1 in the temp folder.
		[STAThread]
		public static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			string folder = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("IDE_SOLUTION");
			if (string.IsNullOrEmpty(folder))
				folder = Path.Combine(Path.GetTempPath(), "DatabaseTools", "Solution1");
			IdeWindow ide = Start(folder);
			// As the IDE does, an exception from the package's code in a UI event is reported and the IDE goes on.
			Application.ThreadException += (s, e) => MessageBox.Show(ide, e.Exception.Message, e.Exception.GetType().Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
			Application.Run(ide);
		}

		// The IDE window with the package loaded and the solution open.
		public static IdeWindow Start(string solutionFolder)
		{
			IdeWindow ide = new IdeWindow(solutionFolder);
			SetUpIdeMachine();
			ide.CreateControl();
			MireRio package = new MireRio();
			ide.LoadPackage(package);
			string connection = ide.Connections.Connections.Keys.FirstOrDefault() ?? "";
			ide.AddStartItem("&Example table designer...", delegate
			{
				string[] values = IdePrompt.Ask(ide, "Example table designer", new[] { "Connection:", "Schema:", "Table:" }, new[] { connection, IBM.Data.DB2.DB2Connection.DefaultUserID.ToUpperInvariant(), "TABLE1" });
				if (values != null)
					Examples.ExampleRunner.Run(values[0], values[1], values[2]);
			});
			ide.AddStartItem("XML &column editor...", delegate
			{
				string[] values = IdePrompt.Ask(ide, "XML column editor", new[] { "Connection:", "Schema:", "Table:", "XML column:", "Row:" }, new[] { connection, "", "", "", "1" });
				if (values != null)
					ShowXmlColumnEditor(package, values[0], values[1], values[2], values[3], int.Parse(values[4]));
			});
			ide.Solution.Open();
			return ide;
		}

		// The XML column editor on a cell of an XML column, opened as the program's data view opens it: MireRio.ShowToolWindow
		// with the text of the row-th value (from 1), the registered XML schemas of the repository (schema, name, id, primary
		// document, then References, Valid and Namespaces for the window to fill) and the connection. The document the user
		// accepts with OK comes back through OnWindowClose/SourceDocument and goes to the Output window.
		public static ComplexToolWindow ShowXmlColumnEditor(MireRio package, string connectionName, string schema, string table, string column, int row)
		{
			IBM.Data.Tools.Provider.Common.VSConnection conn = new IBM.Data.Tools.Provider.Common.VSProviderFactory().CreateConnectionFromConnStr(
				IBM.Data.Tools.VSCache.Model.createMaster().GetVSConnStrFromConnName(connectionName), "IBM.Data.DB2");
			string text = conn.CreateCommand("SELECT " + SQLIdentifierFormatter.FormatModelIdentifier(column) + " FROM " + SQLIdentifierFormatter.FormatModelIdentifier(schema) + "." + SQLIdentifierFormatter.FormatModelIdentifier(table)).GetDataTable().Rows[row - 1][0] as string;
			System.Data.DataTable xsrObjects = conn.CreateCommand("SELECT O.XSROBJECTSCHEMA AS \"XSROBJECTSCHEMA\", O.XSROBJECTNAME AS \"XSROBJECTNAME\", O.XSROBJECTID AS \"XSROBJECTID\", C.COMPONENT AS \"COMPONENT\""
				+ " FROM SYSIBM.SYSXSROBJECTS O, SYSIBM.SYSXSROBJECTHIERARCHIES H, SYSIBM.SYSXSROBJECTCOMPONENTS C WHERE H.XSROBJECTID = O.XSROBJECTID"
				+ " AND C.XSRCOMPONENTID = H.XSRCOMPONENTID AND H.HTYPE = 'P' AND O.OBJECTTYPE = 'S' AND O.STATUS = 'C' ORDER BY 1, 2").GetDataTable();
			xsrObjects.Columns.Add(IBM.Data.Tools.Utilities.Common.CNLS.loadString("XSD_REFRENCES"), typeof(bool));
			xsrObjects.Columns.Add(IBM.Data.Tools.Utilities.Common.CNLS.loadString("XSR_VALID"), typeof(bool));
			xsrObjects.Columns.Add(IBM.Data.Tools.Utilities.Common.CNLS.loadString("NAMESPACES"), typeof(string));
			foreach (System.Data.DataRow r in xsrObjects.Rows)
				r[4] = false;
			ComplexToolWindow window = package.ShowToolWindow(text, 0, 0, column, table, schema, row, xsrObjects, conn);
			CompositeControl.CloseEventHandler closed = null;
			closed = delegate
			{
				window.CompositeControl.OnWindowClose -= closed;
				if ("OK".Equals(window.CompositeControl.Tag))
					FenveRa.WriteOutput(schema + "." + table + "." + column + " row " + row + ":\n" + window.SourceDocument);
			};
			window.CompositeControl.OnWindowClose += closed;
			return window;
		}

		// The IDE's machine as the package expects it: no console input, as for a Windows program; the Windows SDK's xsd.exe
		// under %ProgramFiles(x86)%\Microsoft SDKs\Windows\v6.0A\bin (where OpenSourceForm looks for it under IDE version 9.0),
		// here Mono's xsd; the IDE's install folder and the XML editor's schema cache in it, in the registry under the
		// package's registry root (where the XML column editor puts the schemas the user references).
		private static void SetUpIdeMachine()
		{
			Console.SetIn(TextReader.Null);
			string programFiles = Environment.GetEnvironmentVariable("ProgramFiles(x86)");
			if (string.IsNullOrEmpty(programFiles))
			{
				programFiles = Path.Combine(Path.GetTempPath(), "DatabaseTools", "Program Files (x86)");
				Environment.SetEnvironmentVariable("ProgramFiles(x86)", programFiles);
				Environment.SetEnvironmentVariable("ProgramFiles", programFiles);
			}
			string bin = Path.Combine(programFiles, "Microsoft SDKs", "Windows", "v6.0A", "bin");
			string xsd = Path.Combine(Path.GetDirectoryName(typeof(object).Assembly.Location), "xsd.exe");
			if (!File.Exists(Path.Combine(bin, "xsd.exe")) && File.Exists(xsd))
			{
				Directory.CreateDirectory(bin);
				File.Copy(xsd, Path.Combine(bin, "xsd.exe"));
			}
			string root = IBM.Data.Tools.Provider.Package.Common.VSServiceProvider.RegistryRootProductInstall;
			string productDir = Path.Combine(programFiles, "Microsoft Visual Studio 9.0") + Path.DirectorySeparatorChar;
			Directory.CreateDirectory(Path.Combine(productDir, "Xml", "Schemas"));
			using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(root + "\\Setup\\VS"))
				key.SetValue("ProductDir", productDir);
			using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(root + "\\XmlEditor"))
				key.SetValue("SchemaCacheLocation", "%VsInstallDir%\\Xml\\Schemas");
		}
	}
}
