using System;
using System.IO;
using System.Xml;
using EnvDTE;
using IBM.Data.Tools.db2vcmui.nongui;

namespace IBM.Data.Tools.GUI.Designers
{
	public static class SqlErrorParser
	{
		/// <summary>
		/// Carries out a DB2PROJECT_XML_TO_PROCESS request (FenveRaUtilities.ConstructProjectSelectionOptionXML)
		/// for a script: the project (DB2PROJECT_COMMAND: loaded or created and added to the solution
		/// when the solution does not hold it yet) gets a new file (DB2FILE_COMMAND) holding the
		/// script, named after the file type, which is opened for editing when the post action is
		/// EDIT. result is 0 when the file is in the project; scriptFileName is the file's path.
		/// </summary>
		public static void a(string projectSelectionXml, string script, out int result, out string scriptFileName)
		{
			result = 1;
			scriptFileName = null;
			if (projectSelectionXml == null)
				return;
			XmlDocument request = new XmlDocument();
			request.LoadXml(projectSelectionXml);
			XmlNode projectCommand = request.DocumentElement.SelectSingleNode("DB2PROJECT_COMMAND");
			XmlNode fileCommand = request.DocumentElement.SelectSingleNode("DB2FILE_COMMAND");
			if (projectCommand == null || fileCommand == null)
				return;

			_DTE dte = DesignerWindowController.dte;
			if (dte == null)
				dte = MireRio.Instance.Dte;
			Project project = GetProject(dte, Value(projectCommand, "DB2PROJECT_NAME"), Value(projectCommand, "DB2PROJECT_ACTION"));
			if (project == null)
				return;

			string contents = Value(fileCommand, "DB2FILE_CONTENTS");
			if (contents.Length == 0)
				contents = script;
			string fileName = Path.Combine(Path.GetDirectoryName(project.FullName), GetFileName(project, Value(fileCommand, "DB2FILE_NAME"), Value(fileCommand, "DB2FILE_TYPE")));
			File.WriteAllText(fileName, contents);
			ProjectItem item = project.ProjectItems.AddFromFile(fileName);
			if (Value(fileCommand, "DB2FILE_POSTACTION") == "EDIT")
				item.Open(EnvDTE.Constants.vsViewKindTextView).Activate();
			scriptFileName = fileName;
			result = 0;
		}

		private static string Value(XmlNode node, string name)
		{
			XmlNode child = node.SelectSingleNode(name);
			return child == null ? "" : child.InnerText.Trim();
		}

		/// <summary>
		/// The project of the solution whose file is projectName; a project not yet in the solution
		/// is added from its file, which CREATE_NEW writes first.
		/// </summary>
		private static Project GetProject(_DTE dte, string projectName, string action)
		{
			if (projectName.Length == 0)
				return null;
			string fullName = Path.GetFullPath(projectName);
			foreach (Project project in SolutionProjectLister.a(dte))
			{
				if (string.Compare(Path.GetFullPath(project.FullName), fullName, StringComparison.OrdinalIgnoreCase) == 0)
					return project;
			}
			if (action == "CREATE_NEW")
			{
				if (!Path.HasExtension(fullName))
					fullName += ".ibmdbp";
				Directory.CreateDirectory(Path.GetDirectoryName(fullName));
				File.WriteAllText(fullName, "<DB2Project Name=\"" + System.Security.SecurityElement.Escape(Path.GetFileNameWithoutExtension(fullName)) + "\" />\r\n");
			}
			else if (!File.Exists(fullName))
				return null;
			return dte.Solution.AddFromFile(fullName, false);
		}

		/// <summary>
		/// The requested name, or the file type (Script without one) numbered so that no file of the
		/// project's folder is overwritten: TABLE1.sql, TABLE2.sql, ...
		/// </summary>
		private static string GetFileName(Project project, string requested, string fileType)
		{
			if (requested.Length > 0)
				return requested;
			string prefix = fileType;
			foreach (char c in Path.GetInvalidFileNameChars())
				prefix = prefix.Replace(c.ToString(), "");
			if (prefix.Length == 0 || prefix == IBMVSWidgetManager.UNKNOWN_ID)
				prefix = "Script";
			string directory = Path.GetDirectoryName(project.FullName);
			int number = 1;
			while (File.Exists(Path.Combine(directory, prefix + number + ".sql")))
				number++;
			return prefix + number + ".sql";
		}
	}
}
