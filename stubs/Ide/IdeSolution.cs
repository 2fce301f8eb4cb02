// Stand-in for the IDE (Visual Studio): the solution (SVsSolution, and EnvDTE Solution): a .sln on disk with its projects, virtual projects added by packages, and the solution events it raises on open and close.
using System;
using Microsoft.VisualStudio;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.VisualStudio.Shell.Interop;

namespace Ide
{
	public sealed class IdeSolution
	{
		public const string CSharpProjectKind = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";
		private readonly IdeWindow ide;
		private readonly Dictionary<uint, IVsSolutionEvents> sinks = new Dictionary<uint, IVsSolutionEvents>();
		private readonly List<IdeProject> projects = new List<IdeProject>();
		private readonly List<IVsHierarchy> virtualProjects = new List<IVsHierarchy>();
		private uint lastCookie;

		public const string DB2ProjectKind = "{8a4fe668-32d2-4c16-8bfb-b348e3d49e09}";

		internal IdeWindow Ide
		{
			get { return ide; }
		}

		internal IdeSolution(IdeWindow ide, string directory)
		{
			this.ide = ide;
			Directory = Path.GetFullPath(directory);
			SolutionFile = Path.Combine(Directory, "Solution1.sln");
		}

		// The solution's folder, its .sln and the projects listed in it (one C# project when the IDE writes a new one).
		public string Directory { get; private set; }

		public string SolutionFile { get; private set; }

		public bool IsOpen { get; private set; }

		public IList<IdeProject> SolutionProjects
		{
			get { return projects.AsReadOnly(); }
		}

		// Hierarchies packages added with AddVirtualProject.
		public IList<IVsHierarchy> VirtualProjects
		{
			get { return virtualProjects.AsReadOnly(); }
		}

		public object Com
		{
			get { return ComObject.Of(this, typeof(IVsSolution), typeof(IVsHierarchy), typeof(EnvDTE.Solution), typeof(EnvDTE._Solution)); }
		}

		// Opens the .sln (written first, with one C# project, when there is none) and raises the open events.
		public void Open()
		{
			if (IsOpen)
				Close();
			if (!File.Exists(SolutionFile))
				WriteNew();
			projects.Clear();
			foreach (Match m in Regex.Matches(File.ReadAllText(SolutionFile), "^Project\\(\"(?<kind>[^\"]+)\"\\)\\s*=\\s*\"(?<name>[^\"]+)\",\\s*\"(?<path>[^\"]+)\"", RegexOptions.Multiline))
				projects.Add(new IdeProject(this, m.Groups["name"].Value, Path.Combine(Directory, m.Groups["path"].Value.Replace('\\', Path.DirectorySeparatorChar)), m.Groups["kind"].Value));
			IsOpen = true;
			foreach (IVsSolutionEvents sink in sinks.Values.ToList())
				sink.OnAfterOpenSolution(null, 0);
		}

		// Closes the documents and the solution, raising the close events; false when a listener or the user cancels.
		public bool Close()
		{
			if (!IsOpen)
				return true;
			foreach (IVsSolutionEvents sink in sinks.Values.ToList())
			{
				int cancel = 0;
				sink.OnQueryCloseSolution(null, ref cancel);
				if (cancel != 0)
					return false;
			}
			foreach (IdeWindowFrame frame in ide.Frames.Where(f => f.IsDocument).ToList())
				if (frame.CloseFrame((uint)__FRAMECLOSE.FRAMECLOSE_PromptSave) != 0)
					return false;
			foreach (IVsSolutionEvents sink in sinks.Values.ToList())
				sink.OnBeforeCloseSolution(null);
			projects.Clear();
			IsOpen = false;
			foreach (IVsSolutionEvents sink in sinks.Values.ToList())
				sink.OnAfterCloseSolution(null);
			return true;
		}

		private void WriteNew()
		{
			System.IO.Directory.CreateDirectory(Path.Combine(Directory, "Project1"));
			File.WriteAllText(Path.Combine(Directory, "Project1", "Project1.csproj"),
				"<Project Sdk=\"Microsoft.NET.Sdk\">\n  <ItemGroup>\n    <Compile Include=\"Class1.cs\" />\n  </ItemGroup>\n</Project>\n");
			File.WriteAllText(Path.Combine(Directory, "Project1", "Class1.cs"), "namespace Project1\n{\n\tpublic class Class1\n\t{\n\t}\n}\n");
			StringBuilder sln = new StringBuilder("Microsoft Visual Studio Solution File, Format Version 12.00\n");
			sln.Append("Project(\"" + CSharpProjectKind + "\") = \"Project1\", \"Project1\\Project1.csproj\", \"{" + Guid.NewGuid().ToString().ToUpper() + "}\"\nEndProject\n");
			File.WriteAllText(SolutionFile, sln.ToString());
		}

		// Members of IVsSolution the code calls.
		public int AdviseSolutionEvents(IVsSolutionEvents pSink, out uint pdwCookie)
		{
			pdwCookie = ++lastCookie;
			sinks[pdwCookie] = pSink;
			return 0;
		}

		public int UnadviseSolutionEvents(uint dwCookie)
		{
			return sinks.Remove(dwCookie) ? 0 : VSConstants.E_INVALIDARG;
		}

		public int AddVirtualProject(IVsHierarchy pHierarchy, uint grfAddVPFlags)
		{
			if (virtualProjects.Contains(pHierarchy))
				return VSConstants.E_INVALIDARG;
			virtualProjects.Add(pHierarchy);
			foreach (IVsSolutionEvents sink in sinks.Values.ToList())
				sink.OnAfterOpenProject(pHierarchy, 1);
			return 0;
		}

		// Removing a hierarchy that is not in the solution leaves nothing to do.
		public int RemoveVirtualProject(IVsHierarchy pHierarchy, uint grfRemoveVPFlags)
		{
			if (pHierarchy == null || !virtualProjects.Contains(pHierarchy))
				return 0;
			foreach (IVsSolutionEvents sink in sinks.Values.ToList())
				sink.OnBeforeCloseProject(pHierarchy, 1);
			virtualProjects.Remove(pHierarchy);
			if ((grfRemoveVPFlags & (uint)__VSREMOVEVPFLAGS.REMOVEVP_DontCloseHierarchy) == 0)
				pHierarchy.Close();
			return 0;
		}

		public int GetProperty(int propid, out object pvar)
		{
			pvar = propid == (int)__VSPROPID.VSPROPID_IsSolutionOpen ? (object)IsOpen : null;
			return pvar == null ? VSConstants.E_INVALIDARG : 0;
		}

		// A solution at location\name.sln, or (no location) the solution of this IDE's folder, opened.
		public int CreateSolution(string lpszLocation, string lpszName, uint grfCreateFlags)
		{
			if (!string.IsNullOrEmpty(lpszLocation))
			{
				Directory = Path.GetFullPath(lpszLocation);
				SolutionFile = Path.Combine(Directory, (string.IsNullOrEmpty(lpszName) ? "Solution1" : lpszName) + ".sln");
			}
			Open();
			return 0;
		}

		// The empty GUID names the solution itself.
		public int GetProjectOfGuid(ref Guid rguidProjectID, out IVsHierarchy ppHierarchy)
		{
			ppHierarchy = rguidProjectID == Guid.Empty && IsOpen ? (IVsHierarchy)Com : null;
			return ppHierarchy == null ? VSConstants.E_INVALIDARG : 0;
		}

		// Members of IVsHierarchy (the solution node) the code calls.
		public int GetProperty(uint itemid, int propid, out object pvar)
		{
			pvar = itemid == VSConstants.VSITEMID_ROOT && propid == (int)__VSHPROPID.VSHPROPID_ExtObject ? Com : null;
			return pvar == null ? VSConstants.E_INVALIDARG : 0;
		}

		// Members of EnvDTE Solution the code calls.
		public EnvDTE.Projects get_Projects()
		{
			return ComObject.Of<EnvDTE.Projects>(new IdeProjects(projects));
		}

		public string get_FileName()
		{
			return IsOpen ? SolutionFile : "";
		}

		// Adds the project file to the solution (its kind from the extension: .ibmdbp DB2, .vbproj VB, else C#).
		public EnvDTE.Project AddFromFile(string FileName, bool Exclusive)
		{
			string path = Path.GetFullPath(FileName.Replace('\\', Path.DirectorySeparatorChar));
			if (!File.Exists(path))
				throw new FileNotFoundException("The project file does not exist.", path);
			string extension = Path.GetExtension(path).ToLowerInvariant();
			string kind = extension == ".ibmdbp" ? DB2ProjectKind : extension == ".vbproj" ? "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}" : CSharpProjectKind;
			IdeProject project = new IdeProject(this, Path.GetFileNameWithoutExtension(path), path, kind);
			string relative = path.StartsWith(Directory + Path.DirectorySeparatorChar) ? path.Substring(Directory.Length + 1) : path;
			File.AppendAllText(SolutionFile, "Project(\"" + kind + "\") = \"" + project.Name + "\", \"" + relative.Replace(Path.DirectorySeparatorChar, '\\') + "\", \"{" + Guid.NewGuid().ToString().ToUpper() + "}\"\nEndProject\n");
			projects.Add(project);
			return project.Com;
		}
	}
}
