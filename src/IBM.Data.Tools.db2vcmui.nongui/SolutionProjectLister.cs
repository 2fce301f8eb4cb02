using System;
using System.Collections;
using EnvDTE;

namespace IBM.Data.Tools.db2vcmui.nongui
{
	public static class SolutionProjectLister
	{
		private const string SolutionFolderKind = "{66A26720-8FB5-11D2-AA7E-00C04F688DDE}";

		/// <summary>
		/// All projects of the open solution, those inside solution folders included; the folders
		/// themselves are not listed.
		/// </summary>
		public static ArrayList a(_DTE dte)
		{
			ArrayList projects = new ArrayList();
			if (dte == null || dte.Solution == null)
				return projects;
			foreach (Project project in dte.Solution.Projects)
				AddProject(projects, project);
			return projects;
		}

		private static void AddProject(ArrayList projects, Project project)
		{
			if (project == null)
				return;
			if (string.Compare(project.Kind, SolutionFolderKind, StringComparison.OrdinalIgnoreCase) != 0)
			{
				projects.Add(project);
				return;
			}
			foreach (ProjectItem item in project.ProjectItems)
				AddProject(projects, item.SubProject);
		}
	}
}
