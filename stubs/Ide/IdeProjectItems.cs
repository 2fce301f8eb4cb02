// Stand-in for the IDE (Visual Studio): the items of a project or of one of its folders (EnvDTE ProjectItems), read from and added to the project file.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace Ide
{
	internal sealed class IdeProjectItems
	{
		private readonly IdeProject project;
		private readonly string folder;

		// folder: relative path of the folder ("" for the project), ending with the separator.
		internal IdeProjectItems(IdeProject project, string folder)
		{
			this.project = project;
			this.folder = folder;
		}

		private IdeProjectItem[] Children()
		{
			return project.Items.Where(i => i.StartsWith(folder, StringComparison.OrdinalIgnoreCase) && i.Length > folder.Length)
				.Select(i => i.Substring(folder.Length))
				.Select(rest => rest.IndexOf(Path.DirectorySeparatorChar) >= 0 ? rest.Substring(0, rest.IndexOf(Path.DirectorySeparatorChar) + 1) : rest)
				.Distinct(StringComparer.OrdinalIgnoreCase)
				.Select(name => new IdeProjectItem(project, folder + name))
				.ToArray();
		}

		public IEnumerator GetEnumerator()
		{
			return Children().Select(c => c.Com).ToList().GetEnumerator();
		}

		// A folder that exists already in the project fails, as in the IDE.
		public EnvDTE.ProjectItem AddFolder(string Name, string Kind)
		{
			string relative = folder + Name + Path.DirectorySeparatorChar;
			if (project.Items.Any(i => i.StartsWith(relative, StringComparison.OrdinalIgnoreCase)))
				throw new COMException("The folder " + Name + " already exists in the project.", unchecked((int)0x80070050));
			Directory.CreateDirectory(Path.Combine(project.ProjectDirectory, relative));
			project.AddItem(relative, true);
			return new IdeProjectItem(project, relative).Com;
		}

		// The file is listed where it is: by its path under the project folder, or by its full path outside it.
		public EnvDTE.ProjectItem AddFromFile(string FileName)
		{
			string full = Path.GetFullPath(FileName.Replace('\\', Path.DirectorySeparatorChar));
			if (!File.Exists(full))
				throw new FileNotFoundException("The file does not exist.", full);
			string root = project.ProjectDirectory + Path.DirectorySeparatorChar;
			string relative = full.StartsWith(root, StringComparison.Ordinal) ? full.Substring(root.Length) : full;
			if (!project.Items.Contains(relative, StringComparer.OrdinalIgnoreCase))
				project.AddItem(relative, false);
			return new IdeProjectItem(project, relative).Com;
		}
	}
}
