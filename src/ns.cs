// Namespaces that files of this package name in using directives and that hold no type
// the package uses; each is declared here so that those directives resolve.
namespace DB2Intellisense { }
namespace IBM.Data.DB2Types { }
namespace IBM.Data.Tools.Compare.Entities { }
namespace IBM.Data.Tools.Design.Core { }
namespace IBM.Data.Tools.GUI.Designers.DB2SPDesigner { }
namespace IBM.Data.Tools.GUI.Designers.DataView { }
namespace IBM.Data.Tools.GUI.Designers.Debug { }
namespace IBM.Data.Tools.GUI.Designers.Debug.NodeLockApi { }
namespace IBM.Data.Tools.GUI.Designers.Editor { }
namespace IBM.Data.Tools.GUI.Designers.Storedprocs { }
namespace IBM.Data.Tools.GUI.VSDesignersControls { }
namespace IBM.Data.Tools.LanguageService.Interop { }
namespace IBM.Data.Tools.Profiler.Common.Help { }
namespace IBM.Data.Tools.TableFinder.SQLReferenceFinder { }
namespace IBM.Data.Tools.Utilities { }
namespace IBM.Data.Tools.Utilities.UI { }
namespace IBM.Data.Tools.db2vdbax { }
namespace IBM.Data.Tools.db2vdbax.Diagnostics.Duplicates { }
namespace IBM.Data.Tools.db2vdbgi { }
namespace IBM.Data.Tools.db2vmdlx { }
namespace PackageInterfaces { }
namespace db2utillib { }
