using System;
using System.ComponentModel.Design;
using System.Windows.Forms;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

using EnvDTE;
using IBM.Data.Tools.Designer.Common;
using IBM.Data.Tools.GUI.Designers.Debug;
using IBM.Data.Tools.GUI.Designers.Editor;
using IBM.Data.Tools.GUI.Designers.Storedprocs;
using IBM.Data.Tools.GUI.Designers.Debug.NodeLockApi;
using System.IO;
using System.IO.IsolatedStorage;
using System.Security.Principal;

namespace IBM.Data.Tools.GUI.Designers
{
	/// <summary>
	/// This is the class that implements the package exposed by this assembly.
	///
	/// The minimum requirement for a class to be considered a valid package for Visual Studio
	/// is to implement the IVsPackage interface and register itself with the shell.
	/// This package uses the helper classes defined inside the Managed Package Framework (MPF)
	/// to do it: it derives from the Package class that provides the implementation of the
	/// IVsPackage interface and uses the registration attributes defined in the framework to
	/// register itself and its components with the shell.
	/// </summary>
    public partial class MireRio : Microsoft.VisualStudio.Shell.Package, IVsSolutionEvents
	{
        public delegate void ProcessHierarchyNode(IVsHierarchy hierarchy, uint itemid, int recursionLevel);

        /// <summary>
        /// Searches the directory tree under the given path, depth first, for files named
        /// "nodelock" whose text mentions the query runtime. The result is kept in the nodeLocked
        /// field, so the recursive calls below need not return anything.
        /// </summary>
        private bool FindPureQueryRuntime(string file)
        {
            // Once a match has been found anywhere, every later call returns at once, including
            // the remaining calls in the recursion.
            if (nodeLocked)
            {
               return true;
            }
            TextReader tr = null;
            try
            {
               string[] toplevel_dirs = Directory.GetDirectories(file);
               for (int m = 0; m < toplevel_dirs.Length; m++)
               {
                  string toplevel_dir_safe = toplevel_dirs[m];
                  string[] lockfiles = Directory.GetFiles(toplevel_dir_safe, "nodelock");
                  for (int n = 0; n < lockfiles.Length; n++)
                  {
                     string salesDataPath = lockfiles[n];
                     tr = new StreamReader(salesDataPath);
                     string xmlfile = tr.ReadToEnd();

                     // Lowering the file text makes the match case-insensitive.
                     int idx = xmlfile.ToLower().IndexOf("purequery runtime");
                     if (idx > 0) {
                        tr.Close();
                        nodeLocked = true;
                        break;
                     }
                  }
                  // Only descends into subdirectories while nothing has been found. Sibling
                  // directories are still visited, but they return at once through the check
                  // above.
                  if (!nodeLocked)
                  {
                     FindPureQueryRuntime(toplevel_dir_safe);
                  }
               }
            }
            catch
            {
               if (tr != null)
               {
                  tr.Close();
               }
               return nodeLocked;
            }
            if (tr != null)
            {
               tr.Close();
            }
            return nodeLocked;
        }
        private static void OnCreateXmlSchemaChanged(Object sender, EventArgs e)
        {
        }
        private static void OnPlaceholderChanged(Object sender, EventArgs e)
        {
        }
        private static void OnOpenSourceFormChanged(Object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Sets the shared static state to its starting values before any instance is created.
        /// </summary>
        static MireRio()
        {
           Instance = null;
           ShowQueryBuilderMessage = true;
           XMLWindow = null;
           XMLToolwindow = null;
           openCount = 0;
        }
    }
}
