// Stand-in for the IDE (Visual Studio): a project of the solution (EnvDTE Project): its project file on disk and the items listed in it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace Ide
{
	public sealed class IdeProject
	{
		private readonly IdeSolution solution;

		internal IdeProject(IdeSolution solution, string name, string fullName, string kind)
		{
			this.solution = solution;
			Name = name;
			FullName = fullName;
			Kind = kind;
		}

		public string Name { get; private set; }

		// Path of the project file.
		public string FullName { get; private set; }

		// The project type GUID from the solution file, e.g. "{FAE04EC0-...}" for C#.
		public string Kind { get; private set; }

		internal IdeWindow Ide
		{
			get { return solution.Ide; }
		}

		public string ProjectDirectory
		{
			get { return Path.GetDirectoryName(FullName); }
		}

		public EnvDTE.Project Com
		{
			get { return ComObject.Of<EnvDTE.Project>(this); }
		}

		// The item paths the project file lists, relative to the project folder (folders end with the separator).
		public IList<string> Items
		{
			get
			{
				XmlDocument document = Load();
				return document.SelectNodes("/*/ItemGroup/*[@Include]").OfType<XmlElement>()
					.Select(e => e.GetAttribute("Include").Replace('\\', Path.DirectorySeparatorChar)).ToList();
			}
		}

		internal XmlDocument Load()
		{
			XmlDocument document = new XmlDocument();
			document.Load(FullName);
			return document;
		}

		// Adds an item to the project file; Compile for code, Content for other files, Folder for folders.
		internal void AddItem(string relativePath, bool folder)
		{
			XmlDocument document = Load();
			string include = relativePath.Replace(Path.DirectorySeparatorChar, '\\');
			string type = folder ? "Folder" : relativePath.EndsWith(".cs", StringComparison.OrdinalIgnoreCase) || relativePath.EndsWith(".vb", StringComparison.OrdinalIgnoreCase) ? "Compile" : "Content";
			XmlElement group = document.CreateElement("ItemGroup");
			XmlElement item = document.CreateElement(type);
			item.SetAttribute("Include", include);
			group.AppendChild(item);
			document.DocumentElement.AppendChild(group);
			document.Save(FullName);
		}

		// Members of EnvDTE Project the code calls (Name, FullName, Kind above).
		// The project file is written on every change; saving under another name copies it there.
		public void Save(string FileName)
		{
			string path = string.IsNullOrEmpty(FileName) ? FullName : Path.GetFullPath(FileName.Replace('\\', Path.DirectorySeparatorChar));
			if (path != FullName)
				File.Copy(FullName, path, true);
		}

		public EnvDTE.ProjectItems get_ProjectItems()
		{
			return ComObject.Of<EnvDTE.ProjectItems>(new IdeProjectItems(this, ""));
		}
	}
}
