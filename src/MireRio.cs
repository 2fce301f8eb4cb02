/*
 * Hosts a Visual Studio package that registers an editor factory, a tool window, a menu resource
 * and a designer-manager service, and keeps a static Instance so static helpers can reach the
 * package's services. The create-database and drop-database menu callbacks first ask the DB2
 * provider whether the operation is supported. If it is, they show a dialog restyled with the
 * environment font and start an asynchronous task built from the dialog's values. Other helpers
 * read the environment version, the DB2 client version, a lock file and package resource strings.
 * Another copies a toolbox assembly into the user's Visual Studio 2008 Controls folder before
 * running the community-controls install command.
 */
#define TRACE
using System;
using System.Data;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Microsoft.VisualStudio.CommandBars;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using EnvDTE;
using IBM.Data.Tools.db2vcxml;
using IBM.Data.Tools.Designer.Common;
using IBM.Data.DB2;
using System.IO;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Task.Common;
using IBM.Data.Tools.Provider.Package.Common;
namespace IBM.Data.Tools.GUI.Designers
{
[ProvideToolWindow(typeof(ComplexToolWindow))]
[ProvideEditorLogicalView(typeof(EditorFactory), "{3A09F97D-BEDD-4cb1-9AC0-FB9102942DEF}")]
[ProvideMenuResource(1000, 1)]
[ProvideEditorLogicalView(typeof(EditorFactory), "{6132E17E-ACA0-4c70-B5C1-6C75DC7A27CD}")]
[ProvideService(typeof(IDesignerManagerLoader))]
[Guid("9b5f5dd4-f4b3-4a55-a652-8bd5d080d62c")]
[DefaultRegistryRoot("Software\\Microsoft\\VisualStudio\\8.0")]
[ProvideEditorFactoryAttribute(typeof(EditorFactory), 101)]
[ProvideLoadKey("Standard", "9.1", "DB2 Application Development Client", "IBM",1)]
public partial class MireRio : Package, IVsSolutionEvents
{
	/// <summary>
	/// Set by the constructor, so static members such as ServiceProvider see the most recently
	/// constructed package and return null before one exists.
	/// </summary>
	public static MireRio Instance;

	internal DebuggerEvents DebuggerEvents;
	internal IVsHierarchy ProjectHierarchy;

	/// <summary>
	/// The static AppendHierarchyProperty is passed as the node callback because a field
	/// initializer cannot reference instance members.
	/// </summary>
	public ProcessHierarchyNode _processNode = new ProcessHierarchyNode(AppendHierarchyProperty);

	private Random random = new Random(0);
	private string schemaFolder = "C:\\VSNETTEMPDIR";
	private object solutionCookie; 
	private SolutionClass solution;
	private Projects projects;
	private Project currentProject;
	private Configuration activeConfiguration;
	private ProjectItems captureProjectItems;
	/// <summary>
	/// Only IsPureQueryLocked sets this, and nothing there resets it, so once a matching lock file
	/// is found every later call reports true.
	/// </summary>
	private bool nodeLocked = false;
	private Project captureProject;
	private IVsSolution solutionService;
	private EnvDTE.Events dteEvents;


	DataTable connections;

	internal EditorFactory EditorFactoryInstance;

	internal _DTE Dte;
	

	//A flag to check whether the Query builder message should be shown to the user or not;
	public static bool ShowQueryBuilderMessage;


	private CommandBarButton installButton;
	private _CommandBarButtonEvents_ClickEventHandler installButtonClickHandler;
	internal VirtualProjectHierarchy ProcessNodeHelper;
	private uint cookieValue;

	// The XML window
	public static Window XMLWindow = null;
	public static ToolWindowPane XMLToolwindow = null;

	private string[] connectionNames;

	private string[] connectionStrings;

		private string[] providerNames;

		private EnvDTE.Document activeDocument;

	private static int openCount;
	private static EventHandler solutionOpenedHandler;
	private static EventHandler solutionClosedHandler;
	private static EventHandler projectChangedHandler;



	/// <summary>
	/// Default constructor of the package.
	/// Inside this method you can place any initialization code that does not require 
	/// any Visual Studio service because at this point the package object is created but 
	/// not sited yet inside Visual Studio environment. The place to do all the other 
	/// initialization is the Initialize method.
	/// </summary>

	public MireRio()
	{
		Instance = this;
		// This trace call is compiled in because TRACE is defined at the top of the file.
		Trace.WriteLine(string.Format(CultureInfo.CurrentCulture, "Entering constructor for: {0}", this.ToString()));
	}
		/// <summary>
		/// Reads the version from the shared DTE object; any exception, including a missing DTE,
		/// yields "8.0", which matches the registry root declared on the class.
		/// </summary>
		public static string GetVisualStudioVersion()
		{
			string version="";
			try
			{
				version = DesignerWindowController.Dte.Version;
			}
			catch(Exception tempe)
			{
				version = "8.0";
			}
			return version;
		}
		/// <summary>
		/// Builds one tab per depth level, so nDepth 2 gives two tabs, and then appends the item's
		/// name read through VSHPROPID_Name.
		/// </summary>
		private static void AppendHierarchyProperty(IVsHierarchy hierarchy, uint itemid, int nDepth)
		{
			string spaces = "";
			object obj;
			for (int i = 0; i < nDepth; i++)
				spaces += "\t";

			hierarchy.GetProperty(itemid, (int)__VSHPROPID.VSHPROPID_Name, out obj);
			spaces += (string) obj;

		}

		/// <summary>
		/// Returns the client version string, or null after showing a message box when the provider
		/// assembly lacks the called method.
		/// </summary>
		private string GetDb2ClientVersion()
		{
			string clientVersion = null;

			try
			{
				clientVersion = DB2ConnPool.InternalOperation7();
				// When the static call first returns null, a pool object is constructed and the
				// call is repeated once; a second null is returned as is.
				if (clientVersion == null)
				{
					DB2ConnPool cpool = new DB2ConnPool();
					clientVersion = DB2ConnPool.InternalOperation7();
				}
			}
			catch (MissingMethodException me)
			{
				MessageBox.Show(me.Message, "Error missing method");
				return null;
			}
			return clientVersion;
		}

		/// <summary>
		/// The search pattern has no wildcard, so only files named exactly "nodelock" in the folder
		/// are read. Their text is lowercased before the phrase is searched for. Any exception,
		/// such as a missing folder, returns the current flag.
		/// </summary>
		private bool IsPureQueryLocked(string folderPath, bool init)
		{
			StreamReader reader = null;
			try
			{
				string[] files = System.IO.Directory.GetFiles(folderPath, "nodelock");

				for (int i = 0; i < files.Length; i++)
				{
					string file = files[i];
					reader = new StreamReader(file);
					string str = reader.ReadToEnd();

					if (str.ToLower().IndexOf("purequery runtime") > 0)
					{
						reader.Close();
						nodeLocked = true;
						break;
					}
				}
			}
			catch
			{
				if (reader != null)
					reader.Close();
				return nodeLocked;
			}
			if (reader != null)
				reader.Close();
			return nodeLocked;
		}

		private void InstallDatabaseActivity()
		{
			try
			{
			EnvDTE._DTE tempApplicationObject = DesignerWindowController.Dte;
			string  version = tempApplicationObject.Version;
				// Versions below 9.0 return at once; for example "8.0" parses to 8.0 and skips
				// everything, while "9.0" continues.
				if (Decimal.Parse(version) < Decimal.Parse("9.0"))
				{
					return;
				}
				string  vs2008ToolboxPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				vs2008ToolboxPath += "\\Visual Studio 2008";
				// Nothing is created or copied unless the Visual Studio 2008 folder already exists
				// under the user's documents folder.
				if (Directory.Exists(vs2008ToolboxPath))
				{
					vs2008ToolboxPath += "\\Controls";
					// There are three cases. Both the Controls and IBM folders are created, or
					// only the IBM folder, or only the missing assembly is copied. When the
					// assembly is already present, no file is copied.
					if (Directory.Exists(vs2008ToolboxPath) == false)
						{
							//If the Controls folder does not exist - then create it & copy the dll from the tools install path location
							Directory.CreateDirectory(vs2008ToolboxPath);
							Directory.CreateDirectory(vs2008ToolboxPath + "\\IBM");
							string tpath= VSHelperFncs.GetToolsInstallPath();
							string csrcLocation = tpath + "\\IBMDatatabaseActivity.dll";
							File.Copy(csrcLocation,vs2008ToolboxPath+"\\IBM\\IBMDatatabaseActivity.dll");

						}
						else if (Directory.Exists(vs2008ToolboxPath+"\\IBM") == false)
							{
							   //else if the IBM folder does not exist - then create it & copy the dll
							   Directory.CreateDirectory(vs2008ToolboxPath+"\\IBM");
							   string tpath= VSHelperFncs.GetToolsInstallPath();
							   string csrcLocation = tpath + "\\IBMDatatabaseActivity.dll";
							   File.Copy(csrcLocation,vs2008ToolboxPath+"\\IBM\\IBMDatatabaseActivity.dll");
							}
							else if (File.Exists(vs2008ToolboxPath+"\\IBM\\IBMDatatabaseActivity.dll") == false)
							   {
								//else if the dll does not exist - then copy the dll
									string tpath= VSHelperFncs.GetToolsInstallPath();
									string csrcLocation = tpath + "\\IBMDatatabaseActivity.dll";
									File.Copy(csrcLocation,vs2008ToolboxPath+"\\IBM\\IBMDatatabaseActivity.dll");
							   }
				}
					
				// This runs for every version of 9.0 or higher, even when the documents folder was
				// absent. Any exception in this method is caught and discarded.
				tempApplicationObject.ExecuteCommand("Tools.InstallCommunityControls","");
			}		
			catch (Exception e)
			{
			string tst = e.Message;
			}		
		}

		/// <summary>
		/// Queries the package instance for the OLE service provider and returns null when no
		/// package exists or the service is missing.
		/// </summary>
		public static Microsoft.VisualStudio.OLE.Interop.IServiceProvider ServiceProvider
		{
			get
			{
				Microsoft.VisualStudio.OLE.Interop.IServiceProvider provider = null;
				if (Instance != null)
				{
					provider = Instance.GetService(typeof(Microsoft.VisualStudio.OLE.Interop.IServiceProvider)) as Microsoft.VisualStudio.OLE.Interop.IServiceProvider;
				}
				return provider;
			}
		}

		/// <summary>
		/// Closes the window without saving. The field is cleared only after Close returns; if
		/// Close throws, the exception is swallowed and the field keeps its value.
		/// </summary>
		public static void CloseXMLWindow()
		{
			try
			{
				if (XMLWindow != null)
				{
					XMLWindow.Close(vsSaveChanges.vsSaveChangesNo);
					XMLWindow = null;
				}
			}
			catch
			{}
		}

		/// <summary>
		/// Hides the base method to make service lookup public for callers outside the package.
		/// </summary>
		public new object GetService(Type serviceType)
		{
			return base.GetService(serviceType);
		}

		/// <summary>
		/// The direct cast throws when the returned service has the wrong type; TryGetService below
		/// returns null instead.
		/// </summary>
		internal T GetService<T>() where T : class
		{
			return (T)GetService(typeof(T));
		}

		internal T TryGetService<T>() where T : class
		{
			return GetService(typeof(T)) as T;
		}

		public Bitmap GetPackageBitmap(string resID)
		{
			return null;
		}

		public Bitmap GetPackageBitmap(string resID, int index)
		{
			return null;
		}

		/// <summary>
		/// Uses the global service rather than Instance, so it needs a sited environment but no
		/// package reference. The package GUID comes from the class's Guid attribute, and a failing
		/// HRESULT is turned into an exception.
		/// </summary>
		internal static string GetResourceString(string resourceName)
		{
			string resourceValue;
			IVsResourceManager resourceManager = (IVsResourceManager)Package.GetGlobalService(typeof(SVsResourceManager));
			if (resourceManager == null)
				throw new InvalidOperationException("Could not get SVsResourceManager service. Make sure the package is Sited before calling this method.");
			Guid packageGuid = typeof(MireRio).GUID;
			int hr = resourceManager.LoadResourceString(ref packageGuid, -1, resourceName, out resourceValue);
			Microsoft.VisualStudio.ErrorHandler.ThrowOnFailure(hr);
			return resourceValue;
		}

		public Bitmap GetIconAtIndex(Bitmap bmp, int index)
		{
			return null;
		}

		private void OnHelperEvent(object sender, EventArgs args)
		{
		}
		
		/// <summary>
		/// This function is the callback used to execute a command when the a menu item is clicked.
		/// </summary>
		
		private void OnCreateDatabaseClick(object sender, EventArgs args)
		{
			// If the provider reports no create support, a message is shown and the clicked menu
			// command is disabled. Exceptions from the check are swallowed, and the dialog is then
			// shown anyway.
			try
			{
				VSProvider providerObj = new VSProviderFactory().CreateProvider("IBM.Data.DB2");
				if (!providerObj.DbCreateDropDbSupport())
				{
					MessageBox.Show("Create database is not supported in a machine with 8.x (Stinger) server + 9.x (Viper) client setup scenario.","Information");
					MenuCommand menuCommand = sender as MenuCommand;
					menuCommand.Enabled = false;
					return;
				}
			}
			catch
			{}


			try
			{
				CreateDbDlg dlg;

				dlg = new CreateDbDlg(); 
				ApplyFontToForm(dlg);
				// Only an OK result with a non-empty name creates a task. The task receives a
				// fresh provider and the shared task manager and runs asynchronously; a null task
				// is skipped.
				if( dlg.ShowDialog() == DialogResult.OK )
				{
					VSProvider vspObj = new VSProviderFactory().CreateProvider("IBM.Data.DB2");
					string sName = dlg.DbName;
					string sServer = dlg.ServerName;
					string sUser = dlg.UserName;
					string sPassword = dlg.Password;
					string sLogMode = dlg.LoggingMode;
					if( sName != null )
					{
						if( sName.Length !=0 )
						{
							TaskServerDataAccess dataAccessInst = new TaskServerDataAccess();
							TaskCreateDb createDb = dataAccessInst.createTaskCreateDb(sName,sServer,sUser,sPassword,sLogMode,
																					vspObj,VSServiceProvider.TaskManagerInst);
							if (createDb != null)
								createDb.RunAsync();
						}
					}
				}
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message,"Error");
			}	
		}

		/// <summary>
		/// Loads the package with the fixed GUID first and then this package by its own GUID. The
		/// returned package reference is overwritten and not used.
		/// </summary>
		internal void LoadPackages ()
		{
			
			const string guidIBMComPkgString = "{109809AA-6C79-4287-ACE1-F34A725EE0A9}";

			Guid newPackageGuid = new Guid(guidIBMComPkgString);
			Guid      designerPackageGuid = typeof(MireRio).GUID;
			IVsShell shellService = this.GetService<IVsShell>();
			IVsPackage vsPackage = null;
			shellService.LoadPackage(ref newPackageGuid, out vsPackage);
			shellService.LoadPackage(ref designerPackageGuid, out vsPackage);
		}

		/// <summary>
		/// Sets all controls on the form to the system font.
		/// </summary>
		private void ApplyFontToForm(Form theForm)
		{
			String strFont;
			float fFontSize;

			FontSettings.GetFontName(out strFont);
			FontSettings.GetFontSize(out fFontSize);

			// Keeps the form's current style but takes the environment's font name and size. Only
			// the form's direct child controls are assigned the font.
			Font NewFont = new Font(strFont, fFontSize, theForm.Font.Style);
			theForm.Font = NewFont;
			for( int i=0; i<theForm.Controls.Count; i++ )
			{
				theForm.Controls[i].Font = NewFont;
			}
		}

		/// <summary>
		/// Mirrors the create-database callback, with the same support check and menu disabling,
		/// but its dialog has no logging mode. Any exception after the check is shown in an error
		/// box.
		/// </summary>
		private void OnDropDatabaseClick(object sender, EventArgs args)
		{
			try
			{
				VSProvider providerObj = new VSProviderFactory().CreateProvider("IBM.Data.DB2");
				if (!providerObj.DbCreateDropDbSupport())
				{
					MessageBox.Show("Drop database is not supported in a machine with 8.x (Stinger) server + 9.x (Viper) client setup scenario.", "Information");
					MenuCommand menuCommand = sender as MenuCommand;
					menuCommand.Enabled = false;
					return;
				}
			}
			catch
			{}
			
			
			
			try
			{
				DropDbDlg dlg;

				dlg = new DropDbDlg();

				ApplyFontToForm(dlg);
				if( dlg.ShowDialog() == DialogResult.OK )
				{
					VSProvider vspObj = new VSProviderFactory().CreateProvider("IBM.Data.DB2");

					string sName = dlg.DbName;
					string sServer = dlg.ServerName;
					string sUser = dlg.UserName;
					string sPassword = dlg.Password;
					if( sName != null )
					{
						if( sName.Length !=0 )
						{
							TaskServerDataAccess dataAccessInst = new TaskServerDataAccess();
							TaskDropDb DropDb = dataAccessInst.createTaskDropDb(sName,sServer,sUser,sPassword,
																				vspObj,VSServiceProvider.TaskManagerInst);
							if (DropDb != null)
								DropDb.RunAsync();
						}
					}
				}
		}
		catch (Exception e)
		{
			MessageBox.Show(e.Message,"Error");
		}	
	}
}
}
