using System.Collections;
using System.Collections.Generic;
using System.Linq;
using IBM.Data.Tools.Designer.Common;
using IBM.Data.Tools.GUI.Designers;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.VSCache;
using IBM.Data.Tools.db2vcnui;
using Microsoft.VisualStudio.Data;
using Microsoft.VisualStudio.Shell;

namespace Examples
{
	/// <summary>
	/// What a designer author's package does to open the example designer: takes the designer
	/// manager service, hands it the factory and launches the designer on a table of a Server
	/// Explorer connection. The start calls Run.
	/// </summary>
	public static class ExampleRunner
	{
		public static FenveRa Run(string connectionName, string schema, string tableName)
		{
			IDesignerManagerLoader loader = (IDesignerManagerLoader)Package.GetGlobalService(typeof(IDesignerManagerLoader));
			loader.Load("<DESIGNER_FACTORIES><DESIGNER_FACTORY FACTORY_ASSEMBLY_NAME=\"Examples\" FACTORY_CLASS_NAME=\"Examples.ExampleTableDesignerFactory\"/></DESIGNER_FACTORIES>");

			VSConnection connection = new VSProviderFactory().CreateConnectionFromConnStr(Model.createMaster().GetVSConnStrFromConnName(connectionName), "IBM.Data.DB2");
			ExampleTable table = new ExampleTable(schema, tableName);
			table.Parent = connection.DataConn;
			table.Columns.Add("ID INTEGER NOT NULL");

			FenveRa designer = FenveRaManager.LaunchDesigner(ExampleTableDesignerFactory.ID, schema + "." + tableName, table, connection.GetXml(), null,
				"Table", IBMVSCodeGenerator.CodeGeneratorMode.CREATE, connectionName + "/" + schema + "." + tableName);
			// The designer works on the Server Explorer's connection, and its SQL editors complete from its catalog.
			DataViewHierarchyAccessor hierarchy;
			MVSDataHelpers.GetViewHierarchyAccessor(((DataExplorerConnectionManager)Package.GetGlobalService(typeof(DataExplorerConnectionManager))).FindConnection(connectionName), out hierarchy);
			designer.DataViewHierarchy = hierarchy;
			designer.SQLAnalyzer = new SqlAnalysisEngine();
			return designer;
		}
	}

	/// <summary>
	/// The factory of the example designer. Its ID is the package's table designer GUID, whose
	/// command bars and commands the designer gets.
	/// </summary>
	public class ExampleTableDesignerFactory : FenveRaFactory
	{
		public const string ID = "{660CCF19-FB6B-41ab-8EE3-65F76B3F31BF}";

		public override string FactoryID
		{
			get { return ID; }
		}

		public override void GetDesignerInfo(out string designerAssemblyName, out string designerFullyQualifiedClassName)
		{
			designerAssemblyName = typeof(ExampleTableDesigner).Assembly.GetName().Name;
			designerFullyQualifiedClassName = typeof(ExampleTableDesigner).FullName;
		}
	}

	/// <summary>
	/// A table designer: one design view, and the statements built from the table it is given.
	/// </summary>
	public class ExampleTableDesigner : IBMVSScriptDesigner
	{
		protected override ArrayList GetDesignerViews()
		{
			return new ArrayList(new string[] { typeof(ExampleTableView).Assembly.GetName().Name, typeof(ExampleTableView).FullName });
		}

		/// <summary>
		/// Dirty while the views hold another name or other columns than the table given.
		/// </summary>
		public override int IsDesignerDirty()
		{
			ReSetTheObject();
			ExampleTable table = (ExampleTable)InputObject, original = (ExampleTable)OriginalInputObject;
			return table.Name == original.Name && table.Columns.SequenceEqual(original.Columns) ? 0 : 1;
		}

		protected override string GenerateCreateStatement()
		{
			ExampleTable table = (ExampleTable)InputObject;
			return "CREATE TABLE " + QualifiedName(table) + " (\r\n  " + string.Join(",\r\n  ", table.Columns.ToArray()) + "\r\n)";
		}

		/// <summary>
		/// Drops the table as it was given (drop and create replaces it).
		/// </summary>
		protected override string GenerateDropStatement()
		{
			return "DROP TABLE " + QualifiedName((ExampleTable)OriginalInputObject);
		}

		/// <summary>
		/// Adds the columns the table was given without, one statement each.
		/// </summary>
		protected override string GenerateAlterStatement()
		{
			ExampleTable table = (ExampleTable)InputObject;
			List<string> statements = new List<string>();
			foreach (string column in table.Columns)
			{
				if (!((ExampleTable)OriginalInputObject).Columns.Contains(column))
					statements.Add("ALTER TABLE " + QualifiedName(table) + " ADD COLUMN " + column);
			}
			return string.Join("\r\n" + statementSeparator + "\r\n", statements.ToArray());
		}

		private static string QualifiedName(ExampleTable table)
		{
			return table.af() == null ? table.Name : table.af() + "." + table.Name;
		}
	}
}
