// Stand-in for the IDE (Visual Studio): one item of a project (EnvDTE ProjectItem): a file, or a folder with items of its own.
using System.IO;

namespace Ide
{
	internal sealed class IdeProjectItem
	{
		private readonly IdeProject project;
		private readonly string path;

		internal IdeProjectItem(IdeProject project, string path)
		{
			this.project = project;
			this.path = path;
		}

		public EnvDTE.ProjectItem Com
		{
			get { return ComObject.Of<EnvDTE.ProjectItem>(this); }
		}

		public string get_Name()
		{
			return Path.GetFileName(path.TrimEnd(Path.DirectorySeparatorChar));
		}

		public EnvDTE.ProjectItems get_ProjectItems()
		{
			return ComObject.Of<EnvDTE.ProjectItems>(new IdeProjectItems(project, path.EndsWith(Path.DirectorySeparatorChar.ToString()) ? path : path + Path.DirectorySeparatorChar));
		}

		public EnvDTE.Project get_SubProject()
		{
			return null;
		}

		private string FullPath()
		{
			return Path.Combine(project.ProjectDirectory, path);
		}

		// Opens the file in the IDE's text editor (the only view kind this IDE has).
		public EnvDTE.Window Open(string ViewKind)
		{
			return project.Ide.OpenTextDocument(FullPath()).get_ActiveWindow();
		}
	}
}
