using EnvDTE;
using IBM.Data.Tools.Designer.Common;
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using IBM.Data.Tools;
using IBM.Data.Tools.Extension.Common;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.db2vcmui.nongui.utilities;


namespace IBM.Data.Tools.GUI.Designers
{
	public class FenveRaManager : IDesignerManagerLoader
	{
		public static FenveRaToolBarItem ScriptCommand = null;
		internal static System.Collections.SortedList DesignerCache = new System.Collections.SortedList();
		private static System.Collections.SortedList designerFactories = new System.Collections.SortedList();		
		private static bool m_testMode = false;
		public static FenveRa CurrentActiveDesigner = null;
		internal static MireRio DesignerPackage = null;
		
		
		/// <summary>
			/// Method to Clear the Designers list, should be invoked by the Close Solution
			/// event, else the designer list could be very big
			/// </summary>
			/// <returns></returns>
			public static void ClearListOfDesigners()
			{
				try
				{
					// Drops every cached designer, so the next launch for any key creates a new
					// instance.
					DesignerCache.Clear();
				}
				catch (Exception e)
				{
				}
		}

		public static bool TestMode {
			get {				
				return m_testMode; 
			}
			set {	
				if (!value)
					m_testMode = false;
				else
				{
					m_testMode = value;
					// Turning test mode on reloads the factories at once from the default list
					// file, using the test graphics setup in place of the menu bar. Turning it off
					// reloads nothing.
					LoadTheDesignerFactories(null);
				}
			}
		}

		/// <summary>
		/// To load the designer factories from a configuration XML file.
		/// </summary>
		/// <param name="xmlFile">The XML file from which to load the designer factories</param>
		/// <returns></returns>
		public static bool LoadTheDesignerFactories(string xmlFile)
		{
			#region Loading the Designer Factories from their internal definitions then
			// Test mode creates the designer graphics instance. Otherwise the main toolbar is set
			// up before any factory is loaded.
			if (TestMode)
			{
				DesignerGraphics.CreateInstance();
			}
			else
			{
				// This is for the Display of the MainToolBar
				FenveRaToolBarImp.EnsureMenuBar();
			}
			#endregion

			#region Look for Designer XML file to load
			// If none then use the default file in the Tools dir
			if ((xmlFile == null) || (xmlFile.Trim().Length == 0)) 
			{
				// With no file given, the list is read from FenveRaFactoryList.xml in the
				// tools folder.
				xmlFile = Path.Combine(ExtensionUtil.ToolsVSNetLocation, "FenveRaFactoryList.xml");
			}
			#endregion

			#region Load Designers from external XML file
			// This second check applies to the combined path from above; it returns false only if
			// that path is still empty.
			if ((xmlFile == null) || (xmlFile.Trim().Length == 0)) 
			{
				return false;
			}

			XmlDocument doc;

			try
			{
				doc = new XmlDocument();
				// With no resolver, external DTDs and entities in the list file are not fetched
				// while loading.
				doc.XmlResolver = null;
				doc.Load(xmlFile);
			}
			catch(Exception)
			{
				// File must be defective, return with no designers
				return false;
			}

			return FenveRaManager.LoadFactoriesFromXml(doc);
			#endregion
		}


		/// <summary>
		/// Reads each DESIGNER_FACTORY element under the DESIGNER_FACTORIES root and registers the
		/// factory it names. Any exception, such as a missing root node or a class that cannot be
		/// loaded, stops the loop and returns false, and factories registered before that point
		/// stay registered.
		/// </summary>
		internal static bool LoadFactoriesFromXml(XmlDocument xmlDocument)
		{
			try
			{
				string assemblyName = null;
				string className = null;
				
				XmlDocument doc = xmlDocument;

				// get the DESIGNER_FACTORIES node
				XmlNode factoriesNode = doc.SelectSingleNode("/DESIGNER_FACTORIES");

				XmlNodeList factoryNodes = factoriesNode.SelectNodes("DESIGNER_FACTORY");

				foreach(XmlNode factoryNode in factoryNodes)
				{
					assemblyName = HelpTopicLauncher.GetNodeAttributeValue(factoryNode, "FACTORY_ASSEMBLY_NAME");
					// Only the file name is compared, ignoring case, so a listed
					// "IBMDesigners.dll" in any folder is redirected to the copy in the tools
					// location.
					assemblyName = FenveRaManager.ResolveAssembly(assemblyName);

					className = HelpTopicLauncher.GetNodeAttributeValue(factoryNode, "FACTORY_CLASS_NAME");

					// load the object referenced by the info in the node
					object factory = HelpTopicLauncher.LoadInstance(className, assemblyName);
					
					string module = factory.GetType().Assembly.CodeBase;
					string type = factory.GetType().AssemblyQualifiedName;

					string module2 = factory.GetType().BaseType.Name;
					string type2 = factory.GetType().BaseType.Assembly.CodeBase;
					FenveRaFactory designerFactory = null;

					string path = typeof(FenveRaFactory).Assembly.CodeBase;

					// An object that is not an FenveRaFactory becomes null here, and
					// RegisterFactory then ignores it without failing the load.
					designerFactory = factory as FenveRaFactory;
					
					FenveRaManager.RegisterFactory(designerFactory);
				}
			}
			catch(Exception)
			{
				return false;
			}
			return true;
		}


		/// <summary>
		/// Creating a manager sets the static package that GetDTE and GetDesignerPackage read, so
		/// the latest instance replaces any earlier package for the whole process.
		/// </summary>
		public FenveRaManager(MireRio pkg)
		{
			DesignerPackage = pkg;
		}
		
		/// <summary>
		/// Loads the set of designers described by the specified XML onto the current framework
		/// </summary>
		/// <param name="listOfDesignerXmlFactories"></param>
		/// <returns></returns>
		public bool Load(string listOfDesignerXmlFactories)
		{
			// The factory list is given here as XML text rather than a file path. A parse error or
			// load failure returns false.
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			
			try
			{
				doc.LoadXml(listOfDesignerXmlFactories);
				
				return LoadFactoriesFromXml(doc);
			}
			catch(Exception e)
			{
				return false;
			}
		}

		/// <summary>
		/// Provides the DTE object
		/// </summary>
		/// <returns></returns>
		public EnvDTE._DTE GetDTE()
		{
			// Returns null until a manager has been created with a package.
			if (FenveRaManager.GetDesignerPackage()  == null)
			{
				return null;
			}

			return DesignerPackage.Dte;
		}

		/// <summary>
		/// Gets the OIG framework package
		/// </summary>
		/// <returns></returns>
		public static MireRio GetDesignerPackage()
		{
			return DesignerPackage;
		}

		// IMPORTANT NOTE: ******
		// That the LaunchDesigner functions provided below are the functions that MUST
		// be used by the OIG framework to launch and manage all the designers. Do not
		// attempt to use the Get*Designer functions to launch the designers

		/// <summary>
		/// To Launch an Designer
		/// </summary>
		/// <param name="factoryID"></param>
		/// <param name="designerID"></param>
		/// <param name="targetObject"></param>
		/// <param name="name"></param>
		/// <param name="args"></param>
		/// <param name="mode"></param>
		public static FenveRa LaunchDesigner(string factoryID, string designerID, IBM.Data.Tools.IBMObjects.Core targetObject, string connXML, object[] args, string designerTitleCaption, IBMVSCodeGenerator.CodeGeneratorMode mode, string moniker)
		{
			#region Load and Activate/Display the designer

			// get the designer
			FenveRa designer = GetDesigner(factoryID, designerID, targetObject, connXML, args, designerTitleCaption, mode, moniker);

			// A null designer means the factory ID is not registered or no designer could be
			// created. The user sees a message and nothing is activated.
			if (designer == null)
			{
				MessageBox.Show("Internal error: Designer factory " + factoryID + " could not be found to instantiate the " + 
					designerID + " designer!", "Designer Factory Not Found");
				return null;
			}

			// activate it
			ActivateDesigner(designer);
			#endregion
			
			return designer;
		}

		public static FenveRa LaunchDesigner(string factoryID, string designerID, IBM.Data.Tools.IBMObjects.Core targetObject, string connXML, object[] args, string designerTitleCaption, string moniker)
		{
			return LaunchDesigner(factoryID, designerID, targetObject, connXML, args, designerTitleCaption, IBMVSCodeGenerator.CodeGeneratorMode.CREATE, moniker);
		}


		/// <summary>
		/// To Launch an Designer
		/// </summary>
		/// <param name="factoryID"></param>
		/// <param name="designerID"></param>
		/// <param name="subjectSql"></param>
		/// <param name="name"></param>
		/// <param name="args"></param>
		/// <param name="mode"></param>
		public static FenveRa LaunchDesigner(string factoryID, string designerID, IBM.Data.Tools.IBMObjects.Core targetObject, string connXML, object[] args, string designerTitleCaption, IBMVSCodeGenerator.CodeGeneratorMode mode)
		{
			return LaunchDesigner(factoryID, designerID, targetObject, connXML, args, designerTitleCaption, mode, null);
		}

		/// <summary>
		/// To Launch an Designer
		/// </summary>
		/// <param name="factoryID"></param>
		/// <param name="designerID"></param>
		/// <param name="subjectSql"></param>
		/// <param name="name"></param>
		/// <param name="args"></param>
		/// <param name="mode"></param>
		public static FenveRa LaunchDesigner(string factoryID, string designerID, IBM.Data.Tools.IBMObjects.Core targetObject, string connXML, object[] args, string designerTitleCaption)
		{
			return LaunchDesigner(factoryID, designerID, targetObject, connXML, args, designerTitleCaption, IBMVSCodeGenerator.CodeGeneratorMode.CREATE, null);
		}

		/// <summary>
		/// Gets an designer (caller will need to launch the designer)
		/// </summary>
		/// <param name="factoryID"></param>
		/// <param name="designerID"></param>
		/// <param name="targetObject"></param>
		/// <param name="name"></param>
		/// <param name="args"></param>
		/// <param name="mode"></param>
		/// <returns></returns>
		public static FenveRa GetDesigner(string factoryID, string designerID, IBM.Data.Tools.IBMObjects.Core targetObject, string connXML, object[] args, string designerTitleCaption, IBMVSCodeGenerator.CodeGeneratorMode mode, string moniker)
		{
			// get the factory
			FenveRaFactory factory = null;

			// get the designer
			FenveRa designer = null;

			// store the designer (set to null by caller) in the list
			string designerKey = null;

			// The cache key is the factory ID and designer ID joined by a hyphen, so "Tables" and
			// "Create" give "Tables-Create". FindDesigner, SetDesignerTitle and
			// RemoveCachedDesigner build the same string, so all four must change together or
			// lookups will miss.
			designerKey = factoryID + "-" + designerID;

			// see if a designer like the one requested already exists
			if(DesignerCache.Contains(designerKey))
			{								
				designer = DesignerCache[designerKey] as FenveRa;

				// get it's factory
				factory = designer.Factory;
				return designer;
			}

			// no factory is registered under this id
			if (!designerFactories.Contains(factoryID))
			{
				return null;
			}

			// This check would be required in all caess of LaunchDesigner Invoking
			FenveRa checkForDesign = FindDesigner(targetObject);
			if (checkForDesign != null)
			{
				checkForDesign.Activate();
				return checkForDesign;
			}

			// get the factory for this designer
			factory = designerFactories[factoryID] as FenveRaFactory;
			
			// create an designer from the factory
			designer = FenveRaManager.CreateAndCacheDesigner(factory, designerKey);																	

			// valid argument being checked, as no designer could be obtained from FenveRa factory
			if (designer == null)
			{					
				return null;
			}

			// need to let the designer know how it was created (in case it needs to do stuff
			// like figure out it's parent
			designer.DesignerTitle = designerTitleCaption;
			designer.InitializeCore(factoryID, designerID, factory, targetObject, connXML, args, designerTitleCaption, mode, moniker);

			// return the designer
			return designer;
		}

		/// <summary>
		///	Find the designer corresponding to the target object.
		/// </summary>
		/// <param name="targetObject"></param>
		private static FenveRa FindDesigner(IBM.Data.Tools.IBMObjects.Core targetObject)
		{
			return null;
		}

		public static FenveRa GetDesigner(string factoryID, string designerID, IBM.Data.Tools.IBMObjects.Core targetObject, string connXML, object[] args, string designerTitleCaption, string moniker)
		{
			return GetDesigner(factoryID, designerID, targetObject, connXML, args, designerTitleCaption, IBMVSCodeGenerator.CodeGeneratorMode.CREATE, moniker);
		}

		/// <summary>
		/// Initializes the designer framework for the given DTE object and registers the
		/// designer factories listed in the given file
		/// </summary>
		/// <param name="applicationObject">The DTE object</param>
		/// <param name="designerFactoriesListFileName">The XML file listing the designer factories</param>
		[Obsolete]
		public static void Initialize(EnvDTE._DTE applicationObject, 
									  string designerFactoriesListFileName)
		{
			DesignerGraphics.CreateInstance();

			DesignerWindowController.SetDte(applicationObject);

			// register the designer factories
			LoadTheDesignerFactories(designerFactoriesListFileName);
		}

		internal static FenveRa CreateAndCacheDesigner(FenveRaFactory factory, string designerKey)
		{        			
			FenveRa designer = null;
			
			// lets get the designer's module name and designer name
			string moduleName, interfaceName;
			factory.GetDesignerInfo(out moduleName, out interfaceName);			
			designer = HelpTopicLauncher.LoadInstance(interfaceName, moduleName) as FenveRa;

			// If LoadInstance yields nothing or an object that is not an FenveRa, the cast
			// gives null, which is handed back without being cached.
			if (designer == null)
				return null;
			
			// add the designer to our list of designers
			DesignerCache.Add(designerKey, designer);

			designer.inTestMode = TestMode;

			// hand back the designer		
			return designer;
		}
				
		public static FenveRa ActivateDesigner(string factoryID, string designerID)
		{
			FenveRa designer = FindDesigner(factoryID, designerID);
		
			if (designer == null)
			{
				return null;
			}
			// need to activate the ToolBar Object as well				
			FenveRaToolBarImp.UpdateShowScriptItem(designer);
			return ActivateDesigner(designer);
		}

		/// <summary>
		/// Records the designer as CurrentActiveDesigner after activating it. The designer must not
		/// be null.
		/// </summary>
		public static FenveRa ActivateDesigner(FenveRa designer)
		{		
			// it's a windows form, so we just need to activate it
			designer.Activate();
			CurrentActiveDesigner = designer;			

			// all done
			return designer;
		}

		/// <summary>
		///	Find the designer corresponding to the factory id and designer id.
		/// </summary>
		/// <param name="factoryID"></param>
		/// <param name="designerID"></param>
		public static FenveRa FindDesigner(string factoryID, string designerID)
		{
			FenveRa designer = null;
			string designerKey = factoryID + "-" + designerID;
		
			if(DesignerCache.Contains(designerKey))
			{
				designer = DesignerCache[designerKey] as FenveRa;
			}

			// no match
			return designer;
		}

		#region Loading and edit of Designer factories list
		/// <summary>
		/// This method adds a designer factory to our list of registered designer factories
		/// </summary>
		/// <param name="factory"></param>
		public static void RegisterFactory(FenveRaFactory factory)
		{
			// A factory with a null, empty or whitespace FactoryID is ignored, since it could
			// never be found by ID.
			if (factory == null)
				return;

			if (factory.FactoryID == null)
				return;

			if (factory.FactoryID.Trim().Length == 0)
				return;

			// remove it if it already exists
			if(designerFactories.Contains(factory.FactoryID) == true)
				designerFactories.Remove(factory.FactoryID);

			// add the designer factory to our register via the factory id
			designerFactories.Add(factory.FactoryID, factory);
		}
		#endregion
		
		#region Designer Manager private methods and events
		private static bool HandleDesignersCommonCommand(FenveRaManager.FenveRaCommonEnum cmd, FenveRa currDesigner)
		{
			return (currDesigner.IsCommandValid(cmd));
		}

		private static bool IsCommandEnabledOnDesignerCommonActions(FenveRaManager.FenveRaCommonEnum cmd, FenveRa currDesigner)
		{
			return (currDesigner.IsCommandEnabled(cmd));
		}
		private static void HandleDesignerCommonActions(object s, System.EventArgs commandEvent)
		{		
		}
			
		#endregion
		
		#region Managment of Designer Factory and its Designer in Manager
		internal static void SetDesignerTitle(string factoryID, string designerID, string designerTitle)
		{
			// store the designer (set to null by caller) in the list
			string designerKey = factoryID + "-" + designerID;
						
			if(DesignerCache.Contains(designerKey))
			{
				// An empty or null title is replaced by a single space. Titles for designers that
				// are not cached are ignored.
				if ((designerTitle == null) || (designerTitle.Length == 0))
					designerTitle = " ";
				((FenveRa)DesignerCache[designerKey]).DesignerTitle = designerTitle;													
			}
		}
		/// <summary>
		/// A designer whose key is not in the cache produces an "Orphaned Designer" message box
		/// rather than an exception.
		/// </summary>
		internal static void RemoveCachedDesigner(FenveRa designer)
		{
			string designerKey = designer.FactoryID + "-" + designer.DesignerID;
			if (DesignerCache.Contains(designerKey))
				DesignerCache.Remove(designerKey);
			else
				MessageBox.Show("Orphaned Designer: " + designerKey, "Internal Error");
		}
		#endregion
		
		#region Load Assembly
		private static string ResolveAssembly(string assemblyName)
		{
			// ensure the VSDesigner's was a null or empty string was not given
			if (assemblyName == null)
				return assemblyName;

			if (assemblyName.Trim().Length == 0)
				return assemblyName;

			// the IBMDesigners assembly is resolved from the tools location
			if(Path.GetFileName(assemblyName).ToLower().Equals("ibmdesigners.dll"))
			{
				return Path.Combine(ExtensionUtil.ToolsLocation, "IBMDesigners.dll");
			}

			return assemblyName;		
		}

		#endregion
		
		/// <summary>
		/// Common commands that a designer is asked whether it supports or has enabled.
		/// </summary>
		public enum FenveRaCommonEnum 
		{ 
			SCRIPT_COMMAND,
			SHOW_SQL,
			EXECUTE_SCRIPT,
			SAVE_SCRIPT,
			ADD_TO_PROJECT		
		}
	}

	/// <summary>
	/// The fixed GUID gives this listener type a stable COM identity, so it should not be changed
	/// once clients depend on it.
	/// </summary>
	[Guid("BE5DE6A9-6EE7-4ee1-A915-818744C4318C")]
	public class FenveRaListener
		{
			public FenveRaListener()
			{			
			}
			/// <summary>
			/// This event will occur when the designer is about to be actiavted.
			/// Why is this not provided beforehand? Because this activate event is implemented as IOleComponetCallback.fDoSetting
			/// so by the time our event just after that is provided to the user, the wsd list of window
			/// frames has changed.
			/// </summary>
			public virtual bool ActivateDesigner(object sender, FenveRaActivateEventArgs args)
			{
				// Returning true lets activation go ahead. Overrides decide whether it is allowed.
				return true;
			}
			/// <summary>
			/// This event will occur when the designer is about to be Deactiavted.
			/// </summary>
			public virtual bool DeActivateDesigner(object sender, FenveRaActivateEventArgs args)
			{
				return true;
			}
			/// <summary>
			/// This event occurs when the designer is being closed.
			/// Provide the clean up code here.
			/// </summary>
			public virtual void CloseDesigner(object sender, FenveRaCloseEventArgs args)
			{			
			}
		}
	/// <summary>
	/// Adds script execution, display and add to project callbacks to the designer listener. Every
	/// default does nothing.
	/// </summary>
	[Guid("E1E1AFC8-540A-4a95-A6EA-AF8ECD8BDEE4")]
	public class IBMVSScriptDesignerListener : FenveRaListener
	{
		public IBMVSScriptDesignerListener()
		{			
		}
		/// <summary>
		/// This event occurs when the script that's being executed is just after the execution
		/// has started.
		/// </summary>
		public virtual void OnExecuteBeforeScript(object sender, IBMVSScriptEventArgs args)
		{
		}
		/// <summary>
		/// This event occurs after the execution of the script is complete. You could check the
		/// status of the execution whether it completed in success and perform additional activity
		/// on it
		/// </summary>
		public virtual void OnExecuteAfterScript(object sender, IBMVSScriptEventArgs args)
		{
		}
		/// <summary>
		/// This event occurs just after the execution script denote the operation in the script
		/// editor.
		/// </summary>
		public virtual void OnShowScript(object sender, IBMVSScriptEventArgs args)
		{
		}
		/// <summary>
		/// This event occurs before the script in the script editor is being saved. And also
		/// this event finally provides that the script is completely Saved.		 
		/// </summary>
		public virtual void OnBeforeAddToProject(object sender, IBMVSScriptEventArgs args)
		{
		}
		/// <summary>
		/// This event denote that the script has been added at the location that the end user requested.
		/// 
		/// </summary>
		public virtual void OnAfterAddToProject(object sender, IBMVSScriptEventArgs args)
		{
		}
	}
}
