// Stand-in for the IDE (Visual Studio): the solution's project collection (EnvDTE Projects), 1-based or by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Ide
{
	internal sealed class IdeProjects
	{
		private readonly List<IdeProject> projects;

		internal IdeProjects(List<IdeProject> projects)
		{
			this.projects = projects;
		}

		public EnvDTE.Project Item(object index)
		{
			string name = index as string;
			IdeProject project = name != null ? projects.FirstOrDefault(p => p.Name == name) : projects[Convert.ToInt32(index) - 1];
			if (project == null)
				throw new ArgumentException("No project " + index + " in the solution.");
			return project.Com;
		}

		public IEnumerator GetEnumerator()
		{
			return projects.Select(p => p.Com).ToList().GetEnumerator();
		}
	}
}
