using System;
using System.Xml;
using System.Collections;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using IBM.Data.Tools.Provider.Common;
using System.Runtime.InteropServices;

namespace IBM.Data.Tools.GUI.Designers
{
    /// <summary>
    /// This class represents a Visual Studio Designer, it is mainly an abstract class that needs to
    /// be inherited in order to create a new Visual Studio Designer.
    /// </summary>
    [Guid("E065FCB8-E455-494c-B902-FFF49B9AF2AC")]
    public class FenveRa
    {
        #region Variables

        internal MultiViewDesigner core;
        private IBM.Data.Tools.IBMObjects.Core originalInputObject;
        internal IBM.Data.Tools.IBMObjects.Core inputObject;
        internal bool isClosed;
        internal bool isInitialized;
        private string designerTitle;
        private Microsoft.VisualStudio.Data.DataViewHierarchyAccessor dataViewHierarchy;

        /// <summary>
        /// Tooltip text of the toolbar item that activates this designer.
        /// </summary>
        public string ToolbarActivateToolTip;

        /// <summary>
        /// False caption separator to be used to override the default Caption.
        /// </summary>
		public string				CaptionSeparator = "/";
		
		/// <summary>
		/// This is a Test Flag it is used to avoid expensive UI operation that can not be properly
		/// accessed from the Unit testing GUI framework, it is as well used to display message boxes
		/// for Development time exceptions, this flag needs to be ON while in Unit Testing mode, In order
		/// for us to preven annoying message boxes.
		/// </summary>
		internal bool				inTestMode = FenveRaManager.TestMode;

        #endregion

        #region Events

        /// <summary>
        /// Raised before the designer is saved.
        /// </summary>
        public event FenveRaCore.BeforeSaveDesignerEventHandler OnBeforeSaveHandler;

        /// <summary>
        /// Raised when the designer is closed.
        /// </summary>
        public event FenveRaCore.CloseDesignerEventHandler OnCloseHandler;

        /// <summary>
        /// Raised when the designer is activated.
        /// </summary>
        public event FenveRaCore.ActivateDesignerEventHandler OnActivateHandler;

        /// <summary>
        /// Raised when the designer is deactivated.
        /// </summary>
        public event FenveRaCore.ActivateDesignerEventHandler OnDeActivateHandler;

        #endregion

        #region Constructor

        /// <summary>
        /// This is the constructor of the Visual Studio designer.
        /// </summary>
        public FenveRa()
        {
            core = new MultiViewDesigner(this);
        }

        #endregion

        #region Data connection

        /// <summary>
        /// Gets/sets the data view hierarchy the designer was opened from.
        /// </summary>
        public Microsoft.VisualStudio.Data.DataViewHierarchyAccessor DataViewHierarchy
        {
            get
            {
                return dataViewHierarchy;
            }
            set
            {
                dataViewHierarchy = value;
            }
        }

        /// <summary>
        /// The designer's data connection: the data view hierarchy's, else the input object's parent.
        /// </summary>
        internal IBM.Data.Tools.IBMObjects.DataConn GetDataConn()
        {
            IBM.Data.Tools.IBMObjects.DataConn conn = getDataConnectionFromHierarchy();
            if (conn == null && InputObject != null)
                conn = InputObject.Parent as IBM.Data.Tools.IBMObjects.DataConn;
            return conn;
        }

        /// <summary>
        /// Gets the data connection of the data view hierarchy, falls back to the parent of the input object.
        /// </summary>
        /// <returns>the data connection object.</returns>
        public IBM.Data.Tools.IBMObjects.DataConn getDataConnectionFromHierarchy()
        {
            // connection is declared outside the try so the catch block can tell whether the
            // provider object was locked and must be unlocked.
            System.Data.Common.DbConnection connection = null;
            Microsoft.VisualStudio.Data.DataViewHierarchyAccessor hierarchy = null;
            try
            {
                hierarchy = DataViewHierarchy;
                VSConnection vsConnection = null;
                // With no data view hierarchy there is no connection to resolve, so null is
                // returned without falling back to the input object's parent.
                if (hierarchy == null)
                    return null;
                // If the connection support is not a VSConnectionSupport, support is null and the
                // next use throws; the catch block then falls back to the input object's parent.
                IBM.Data.Tools.Provider.Package.Common.VSConnectionSupport support = hierarchy.Connection.ConnectionSupport as IBM.Data.Tools.Provider.Package.Common.VSConnectionSupport;
                // Passing -1 to GetLockedProviderObject is followed by UnlockProviderObject on
                // both the normal and the exception path; every successful lock here must be
                // paired with an unlock.
                connection = hierarchy.Connection.GetLockedProviderObject(-1) as System.Data.Common.DbConnection;
                string invariantName = support.InvariantName;
                VSProvider provider = ProviderManager.GetManager().GetProvider(invariantName);
                // The provider is looked up by the invariant name of the connection support, so
                // the DataConn returned matches the provider that created the hierarchy's
                // connection.
                vsConnection = provider.CreateConnection(connection);
                // The unlock comes only after CreateConnection has used the locked provider
                // object, so the connection cannot be handed back before it is wrapped.
                if (connection != null)
                    hierarchy.Connection.UnlockProviderObject();
                if (vsConnection != null)
                    return vsConnection.DataConn;
                // When the provider yields no VSConnection, the connection falls back to the input
                // object's parent; if that parent is not a DataConn, the result is null.
                return InputObject.Parent as IBM.Data.Tools.IBMObjects.DataConn;
            }
            catch (Exception)
            {
                // This unlocks only when the lock was obtained; if the exception came before
                // GetLockedProviderObject returned, connection is still null and nothing is
                // unlocked.
                if (connection != null)
                    hierarchy.Connection.UnlockProviderObject();
                // Same fallback as the normal path. InputObject can be null here, in which case
                // this line throws out of the catch block.
                return InputObject.Parent as IBM.Data.Tools.IBMObjects.DataConn;
            }
        }

        /// <summary>
        /// Gets/sets the moniker of the designer document.
        /// </summary>
        public string Moniker
        {
            get
            {
                return core.Moniker;
            }
            set
            {
                core.Moniker = value;
            }
        }

        /// <summary>
        /// Gets the window frame of the multi-view editor hosting this designer, null if there is none.
        /// </summary>
        public IVsWindowFrame WindowFrame
        {
            get
            {
                // The owner is read once into a local so the null check and the frame read use the
                // same editor instance.
                MultiViewEditor owner = m_multiViewEditorOwner;
                if (owner == null)
                    return null;
                return owner.windowFrame;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// This is an Image that could appear in the toolbar, DO NOT make this property virtual.
        /// </summary>
        public System.Drawing.Image ToolbarActivateImage
        {
            get
            {
                return core.ActivateIcon;
            }
            set
            {
                core.ActivateIcon = value;
            }
        }

        #endregion

        #region CheckToolbarState

        /// <summary>
        /// This method is called in order to change the state of the buttons in all the temporarily added toolbars.
        /// It looks in all available toolbars to find the ones that this designer has introduced and it checks the
        /// state of the main IDE toolbar buttons associated with this designer and tries to accommodate for the state
        /// that should be applied in the temporarily added toolbar.
        /// </summary>
        public void CheckToolbarState()
        {
            try
            {
                // The outer catch returns quietly if the toolbar list or its enumeration fails, so
                // the toolbar state check never raises to the caller.
                foreach (System.Windows.Forms.ToolBar tb in ListOfTemporaryToolBars)
                {
                    for (int i = 0; i < tb.Buttons.Count; i++)
                    {
                        try
                        {
                            System.Windows.Forms.ToolBarButton tbb = tb.Buttons[i];
                            object[] objs = new object[2];
                            // Each temporary button's Tag is expected to be an object array whose
                            // first element is the IDE command bar button it mirrors. The array
                            // allocated on the line above is replaced at once by this cast.
                            objs = tbb.Tag as object[];
                            Microsoft.VisualStudio.CommandBars.CommandBarButton button = objs[0] as Microsoft.VisualStudio.CommandBars.CommandBarButton;
                            // A button whose Tag is missing, of another type, or holds no command
                            // bar button throws here; the inner catch skips it and leaves its
                            // enabled state unchanged.
                            if (!button.Enabled)
                            {
                                tbb.Enabled = false;
                                continue;
                            }
                            // The temporary button is enabled only when the mirrored IDE button is
                            // enabled, so both stay in the same state.
                            tbb.Enabled = true;
                        }
                        catch { }
                    }
                }
            }
            catch { return; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets the FactoryID from this designer
        /// </summary>
        public string FactoryID
        {
            get
            {
                return core.FactoryID;
            }
        }

        /// <summary>
        /// Gets the DesignerFactory that spoons this designer
        /// </summary>
        public FenveRaFactory Factory
        {
            get
            {
                return core.Factory;
            }
        }

        /// <summary>
        /// Gets the Visual Studio DTE Object.
        /// </summary>
        /// <returns>the Visual Studio DTE Object, if the object is null or not set returns null.</returns>
        public EnvDTE._DTE GetTheDTEObject()
        {
            if (FenveRaManager.DesignerPackage != null)
                return FenveRaManager.DesignerPackage.Dte;
            return null;
        }

		/// <summary>
		/// Gets the designer ID.
		/// </summary>
		public string DesignerID
		{
			get
			{
				return core.DesignerID;
			}
		}

        /// <summary>
        /// Initializes the designer with init data.
        /// </summary>
        protected virtual void DesignerInitializer(object[] args)
        {
            // The base implementation ignores the init data; derived designers override this to
            // consume the args.
            return;
        }
        /// <summary>
        /// Internal entry point so the designer infrastructure can call the protected initializer.
        /// </summary>
        internal void InvokeDesignerInitializer(object[] args) { DesignerInitializer(args); }

        /// <summary>
        /// Gets or sets a persistiable user data to the designer manager.
        /// </summary>
        public object[] UserData
        {
            get
            {
                return core.UserData;
            }
            set
            {
                core.UserData = value;
            }
        }

		/// <summary>
		/// Gets the views of this designer, usually the driven designer classes will override this
		/// method to create their own views.
		/// </summary>
		/// <returns>Returns an ArrayList of the designer views.</returns>
		protected virtual ArrayList GetDesignerViews()
		{
			// Returning null means the base designer contributes no views; derived designers
			// return their own list.
			return null;
		}
        /// <summary>
        /// Internal entry point so the infrastructure can reach the protected view factory.
        /// </summary>
        internal ArrayList CollectDesignerViews() { return GetDesignerViews(); }

		/// <summary>
		/// Gets the ToolbarItems that need to be inserted into the toolbar.
		/// </summary>
		/// <returns>Returns an ArrayList of the toolbar items.</returns>
		protected virtual ArrayList GetDesignerToolBarItems()
		{
			return null;
		}
        /// <summary>
        /// Internal entry point for the protected toolbar item factory; the base returns null,
        /// meaning no toolbar items.
        /// </summary>
        internal ArrayList CollectToolBarItems() { return GetDesignerToolBarItems(); }

        #endregion

        #region				/* Events */

        /// <summary>
        /// This method is called when the Deactivate event of the designer is called.
        /// </summary>
        /// <returns>the result of the handlers, true if there are none.</returns>
        internal bool RaiseDeActivateDesigner(object sender, FenveRaActivateEventArgs args, out bool handled)
        {
            // With no subscriber the deactivation is allowed and handled reports false so the
            // caller can apply its own default.
            if (OnDeActivateHandler == null)
            {
				handled = false;
                return true;
            }
			handled = true;
            // With several subscribers, a multicast delegate returns only the last handler's
            // result, so earlier handlers cannot veto on their own.
            return OnDeActivateHandler(sender, args);
        }

        /// <summary>
        /// This method is called when the Activate event of the designer is called.
        /// </summary>
        /// <returns>the result of the handlers, true if there are none.</returns>
        internal bool RaiseActivateDesigner(object sender, FenveRaActivateEventArgs args, out bool handled)
        {
            // With no subscriber the activation is allowed and handled is false.
            if (OnActivateHandler == null)
            {
				handled = false;
                return true;
            }
			handled = true;
            // As with deactivation, only the last subscribed handler's return value decides the
            // result.
            return OnActivateHandler(sender,args);
        }
        #endregion

        #region InitializeTheChildren
        /// <summary>
        /// Thie method is called in order to Initialize the Designers other children designers.
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="xPath"></param>
        protected virtual void InitializeTheChildren(IBMVSWidgetManager manager, string xPath)
        {
        }
        internal void InitializeChildrenInternal(IBMVSWidgetManager manager,string xPath) { InitializeTheChildren(manager, xPath); }
        #endregion

        #region InitializeTheMasterDomModel
        /// <summary>
        /// Initializes The Master Designer Widget Tag.
        /// </summary>
        /// <param name="widgetsXMLTag"></param>
        protected virtual void InitializeTheMasterDomModel(string widgetsXMLTag)
        {
        }
        internal void InitializeMasterDomModelInternal(string widgetsXMLTag) { InitializeTheMasterDomModel(widgetsXMLTag); }

        #endregion

        #region IsDesignerDirty
        /// <summary>
        /// Tells whether the current designer is dirty or not.
        /// </summary>
        /// <returns></returns>
        public virtual int IsDesignerDirty()
        {
            // The base implementation always reports 1; derived designers override this to report
            // their real dirty state.
            return 1;
        }
        #endregion

        #region NLSize
        public virtual void NLSize()
        {
        }
        internal void ApplyNLSize() { NLSize(); }
        #endregion

        #region Accessiblize
        public virtual void Accesselize()
        {
        }
        #endregion

        #region ListOfTemporaryToolBars

        /// <summary>
        /// Gets an array of all the temporary toolbars added by this designer through its CommitChanges method
        /// </summary>
        public System.Collections.ArrayList ListOfTemporaryToolBars
        {
            get
            {
                // The list is created on first access, so callers never receive null and
                // core.temporaryToolBars is shared with the core.
                if (core.temporaryToolBars == null)
                    core.temporaryToolBars = new System.Collections.ArrayList();
                return core.temporaryToolBars;
            }
        }

        #endregion

        internal void ApplyAccesselize() { Accesselize(); }

        /// <summary>
        /// The designer implements the transfer Object.ToXML() mechanism via this method.
        /// It loops thru the list of all the VSDesignerViews which provide the interaction with
        /// their respective widget managers, the widget manager is traversed via the object.ToXML() mechanism until
        /// the Master Designer Widget managers creates the actual XML that represents widgets values and macro expansions.
        /// </summary>
        public virtual void ToXML()
        {
            // With no master model DOM there is nowhere for views to write, so serialisation is
            // skipped.
            if (MasterModelDOM == null)
                return;
            foreach (FenveRaView view in ListOfDesignerViews)
            {
                // Flagged views are skipped both here and in FromXML, so they neither write to nor
                // read from the model.
                if (view.IsFlagged)
                    continue;
                view.ToXML();
            }
        }

        /// <summary>
        /// The designer implements the transfer XML.ToObject() mechanism via this method.
        /// It loops thru the list of all the VSDesignerViews which provide the interaction with
        /// their respective widget managers, the widget manager is traversed via the XML.ToObject() mechanism until
        /// the Master Designer Widget managers get the actual XML values that represent widgets values and macro expansions,
        /// and then inserts those values back into the Designer Widgets.
        /// </summary>
        public virtual void FromXML()
        {
            // Unlike ToXML, there is no MasterModelDOM null check here; each view's FromXML must
            // cope with a missing model.
            foreach (FenveRaView view in ListOfDesignerViews)
            {
                if (view.IsFlagged)
                    continue;
                view.FromXML();
            }
        }

        #region Debugging utils

        /// <summary>
        /// Gets/sets the currently active designer view.
        /// </summary>
        public FenveRaView CurrentActiveView
        {
            get
            {
                return core.CurrentActiveView;
            }
            set
            {
                core.CurrentActiveView = value;
            }
        }

        /// <summary>
        /// Gets the parent designer of this designer.
        /// </summary>
        public FenveRa ParentDesigner
        {
            get
            {
                return core.ParentDesigner;
            }
            set
            {
                core.ParentDesigner = value;
            }
        }

        /// <summary>
        /// Gets the XML of the database connection object associated with this designer.
        /// </summary>
        public string DataConnectionXML
        {
            get
            {
                return core.DataConnectionXML;
            }
            set
            {
                core.DataConnectionXML = value;
            }
        }

        /// <summary>
        /// Gets/sets the root xml tag name to be used by the FenveRaManager object in order to contain
        /// the widget xml.
        /// </summary>
        public virtual string XMLManagerRootTagName
        {
            get
            {
                return core.XMLManagerRootTagName;
            }
            set
            {
                core.XMLManagerRootTagName = value;
            }
        }
        internal void InitializeCore(string factoryID, string designerID, FenveRaFactory factory, IBM.Data.Tools.IBMObjects.Core targetObject, string connectionXML, object[] userData, string designerTitle, IBMVSCodeGenerator.CodeGeneratorMode mode, string moniker)
        {
            // The parent designer is set before InitializeDesigner runs, so the core can use it while
            // initializing.
            core.ParentDesigner = this; core.InitializeDesigner(factoryID, designerID, factory, targetObject, connectionXML, userData, designerTitle, mode, moniker);
        }

        /// <summary>
        /// Gets the XML of the widget manager that is required to control the data view aspect of the data editor.
        /// It is used during unit testing.
        /// </summary>
        /// <returns>XML Text string, or null if not applicable.</returns>
        public string GetXML() { return core.GetXML(); }
        #endregion Debugging utils End

        #region MasterModelDOM

        /// <summary>
        /// Gets the XMLDOM of the parent master designer MasterWidgetManager object.
        /// </summary>
        public virtual XmlDocument MasterModelDOM 
        { 
            get
            {
                return core.MasterModelDOM;
            }
            set
            {
                core.MasterModelDOM = value;
            }
        }

        #endregion
        
        #region HandleTheSpecialInternalDesignerViews

        /// <summary>
        /// This method clears the analyzer targets, derived designers override it in order to handle
        /// their special internal designer views.
        /// </summary>
        internal virtual void HandleTheSpecialInternalDesignerViews()
        {
            // The base implementation only clears the analyzer targets; an override must clear
            // them itself or call the base method.
            core.analyzerTargets.Clear();
            return;
        }

        #endregion

		#region PostInitialize
		/// <summary>
		/// This method is called whenever there is a FromObject invocation that is yet to follow in order to respond to whether we are dealing 
		/// with an existing designer that is originally built from a Database object or the creation of a brand new
		/// empty designer,
		/// This method needs to be overriden by the designer developer. Its a sutiable place to set the main widget 
		/// initializations.
		/// </summary>
		protected virtual void PostInitialize()
		{
		}
		internal void ApplyPostInitialize() { PostInitialize(); }
		#endregion

        #region CreateAndAppendNode,GetXmlNodeRelative,GetXmlNodeValueRelative,SetXmlNodeValueRelative,GetXMLNodeAbsolute
        /// <summary>
        /// This method creates a node with the given node tag name and appends it to the given XmlNode.
        /// </summary>
        /// <param name="nodeTagName">The tag name of the create node.</param>
        /// <param name="nodeToAppend">an xml document (to the root element) or an XmlNode, If this argument is supplied as null a node with no parent is created.</param>
        /// <returns>Returns the created XmlNode object </returns>
        public XmlNode CreateAndAppendNode(string nodeTagName, XmlNode nodeToAppend)
        {
            return core.CreateAndAppendNode(nodeTagName, nodeToAppend);
        }

        /// <summary>
        ///  This method Selects different XmlNode object from the MasterModelDOM XmlDocument.
        /// </summary>
        /// <param name="xpath">Relative path from root</param>
        /// <returns>Returns the XmlNode specified by the given xPath</returns>
        public XmlNode GetXmlNodeRelative(string xpath)
        {
            return core.GetXmlNodeRelative(xpath);
        }
         /// <summary>
        /// This method locates an XmlNode using the XPath strig relative to the MasterModelDOM and returns its value
        /// </summary>
        /// <param name="xpath">Relative path from root</param>
        /// <returns>Returns the value of an XmlNode specified by the given xPath</returns>
        public string GetXmlNodeValueRelative(string xpath)
        {
            return core.GetXmlNodeValueRelative(xpath);
        }
        
        /// <summary>
        /// This method locates an XmlNode using the XPath string relative to the MasterModelDOM and sets its value.
        /// </summary>
        /// <param name="xpath">XPath string.</param>
        /// <param name="val">value to be written</param>
        /// <returns></returns>
        public void SetXmlNodeValueRelative(string xpath, string val)
        {
            core.SetXmlNodeValueRelative(xpath, val);
        }
        /// <summary>
        /// This method returns the XmlNode for the given element in the lexicography: 
        /// root element-> TAGNAME/id(s)+/../..
        /// </summary>
        /// <returns>Returns the XmlNode </returns>
        public XmlNode GetXMLNodeAbsolute()
        {
            return core.GetXMLNodeAbsolute();
        }

        #endregion
        
        #region Mode
        
        /// <summary>
        /// Gets/Sets the code generator mode which could be either Create,Alter or Drop.
        /// </summary>
        public virtual IBMVSCodeGenerator.CodeGeneratorMode Mode
        {
			get
			{
                return core.Mode;           
			}
			set
			{
                core.Mode = value;
			}
		}

		#endregion

        #region AddDesignerView,RemoveDesignerView

        /// <summary>
        /// Overloaded method that accepts the assemblyName and className only and constructs an FenveRaView
        /// based upon that information.
        /// </summary>
        /// <param name="assemblyName">Designer View assembly name</param>
        /// <param name="className">Designer View class name</param>
        /// <returns>view id</returns>
        public int AddView(string assemblyName, string className)
        {
           return core.CreateDesignerView(assemblyName, className);
        }

        /// <summary>
        /// This method adds a new designer view to the existing other designer views, an ID is created 
        /// and associated with the newly inserted designer view, Adding a new designer view will render
        /// the need to resize all other designers view in order to be able to have the new designer view 
        /// displayed, This method dirties the designer upon successful run.
        /// </summary>
        /// <param name="view">the new designer view to be added.</param>
        /// <returns>Returns the ID associated with the newly inserted designerview, if the ID is -1, the 
        /// insertion was unseccessful for some reason.</returns>
        public int AddView(FenveRaView view)
        {
            return core.AddDesignerView(view);
        }

        /// <summary>
        /// This method removes a designer view object with the given id from the viewer.
        /// </summary>
        /// <param name="id">the designer view ID to be removed.</param>
        /// <returns>Returns the designer view object with the given ID, if the ID does not exist in the 
        /// designer returns null.</returns>
        public FenveRaView RemoveView(int id)
        {
            return core.CloseDesignerViewAt(id);
        }

		#endregion

		#region Activate
		/// <summary>
		/// This method programatically activates(sets focus) the designer on its current active view.
		/// </summary>
		public void Activate()
		{
			// The current active view is shown again, then the Save As menu is disabled while this
			// designer is active.
			core.SwitchToView(CurrentActiveView);
            FenveRaToolBarImp.EnableSaveAsMenu(false);
		}
		#endregion

		/// <summary>
		/// The target and previous arguments are not used; the previous designer is read from
		/// FenveRaManager instead.
		/// </summary>
		internal bool CanActivate(FenveRa target, FenveRa previous)
		{
			FenveRaActivateEventArgs info = new FenveRaActivateEventArgs(this);
			FenveRa activeDesigner = FenveRaManager.CurrentActiveDesigner;
			info.ActivatedDesignerView = this.CurrentActiveView;
			info.DeActivatedDesignerView = null;
			// Deactivation of the old designer is consulted only when it is a different designer;
			// switching views within the same designer skips that veto.
			if (activeDesigner != null && activeDesigner != this)
			{
				info.DeActivatedDesignerView = activeDesigner.CurrentActiveView;
				// The old designer's deactivate handler receives this designer as sender. A false
				// result cancels the switch before this designer's own activate handler runs.
				if (activeDesigner.OnDeActivateHandler != null && activeDesigner.OnDeActivateHandler(this, info) == false)
					return false;
			}
			if (OnActivateHandler != null)
			{
				// Either handler returning false blocks activation.
				if (OnActivateHandler(this, info) == false)
					return false;
			}
			// The listeners added with AddDesignerListeners are held by the cores: the old
			// designer's core hears the deactivation, this one's the activation.
			return core.CanSwitchDesigners(core, (activeDesigner != null && activeDesigner != this) ? activeDesigner.core : null);
		}

		#region DesignerServices Implementation

        #region RemoveDesignerView

        /// <summary>
        /// This method is the same as RemoveDesignerView(int id) except that it accepts the actual designer view
        /// object instead of its ID.
        /// </summary>
        /// <param name="view">an FenveRaView object</param>
        /// <returns>the removed view object, null if the view does not exist in the list of views.</returns>
        public FenveRaView RemoveView(FenveRaView view)
        {
            return this.core.CloseDesignerView(view);
        }

        #endregion

        #region ListOfDesignerViews Property

        /// <summary>
        /// Gets an ArrayList Object of all the existing designer views.
        /// </summary>
         public System.Collections.ArrayList ListOfDesignerViews
        {
            get
            {
                return core.designerViews;
            }
        }

        #endregion

        #region IncludeConnectionXML property
        /// <summary>
        /// Gets/Sets whether we want the connection object XML sent back to the owner of the Designer in the 
        /// VSCore.Attributes or not.
        /// </summary>
        public bool IncludeConnectionXML
        {
            get
            {
                return this.core.IncludeConnectionXML;
            }
            set
            {
                this.core.IncludeConnectionXML = value;
            }
        }
        #endregion

        #region CreateTheMasterDOM

        /// <summary>
        /// This method constructs the Master Designer Widget Manager object and appends the XML of the 
        /// connection object to it in order to have its XML sent back and forward between VSCore and the
        /// designers.
        /// </summary>
        internal virtual void CreateTheMasterDOM()
        {
            // XmlResolver is set to null so that loading the model resolves no external entities
            // or DTDs.
            this.MasterModelDOM = new XmlDocument { XmlResolver = null };
            // Worked example: with root tag name R and manager ID M, the document becomes <R
            // TYPE="M">, then the connection XML if included, then </R>. Neither value is escaped,
            // so a quote or angle bracket in either breaks LoadXml.
            string rootxml = "<" + XMLManagerRootTagName + " TYPE=\"" + this.core.ManagerID + "\">";
            if (this.IncludeConnectionXML)
            {
                // The connection XML is inserted as raw markup, so it must be a well-formed
                // fragment, or LoadXml throws.
                rootxml = rootxml + this.DataConnectionXML;
            }
            rootxml = rootxml + "</" + XMLManagerRootTagName + ">";
            MasterModelDOM.LoadXml(rootxml);
        }

        #endregion

        #region ManagerID property

        /// <summary>
        /// Gets/sets the manager ID associated with the parent widget manager, This property is being used by the 
        /// designers.
        /// </summary>
        public string ManagerID
        {
            get
            {
                return core.ManagerID;
            }
            set
            {
                core.ManagerID = value;
            }
        }

        #endregion

        #region GenerateCode

        /// <summary>
        /// This method provides the designer with the Code generation capability, it is the true hook to the 
        /// code generation engine of the VSCore.
        /// Generated SQL statements are then copied into a tab delimited format and are then inserted into the
        /// the clipboard so the user can then do the insertion into the editor he/she wants.
        /// </summary>
        /// <returns>Statement delimited by semicolon</returns>
        public virtual string GenerateCode()
        {
            // The base designer generates nothing; the null return means there is no code to
            // generate.
            return null;
        }

        #endregion

        #region ListOfToolBarItems

        /// <summary>
        /// Gets an ArrayList object of all of the permenant toolbar items associated with the Designer instance.
        /// </summary>
        public System.Collections.ArrayList ListOfToolBarItems
        { 
            get
            {
                return core.toolBarItems;
            }
        }

        #endregion

        #region GetView

        /// <summary>
        /// This method returns the designer view with the given ID.
        /// </summary>
        /// <param name="id">the ID of the designer view to look for.</param>
        /// <returns>The designer view specified by the given ID.</returns>
        public FenveRaView GetView(int id)
        {
            return core.GetDesignerViewAt(id);
        }

        #endregion

        #region IsCommandEnabled and IsCommandValid
        /// <summary>
        /// This method determines whether the given command is enabled or disabled.
        /// </summary>
        /// <param name="command">the command enum value as defined in FenveRaManager</param>
        /// <returns>True if the command is allowed, false if the command is disabled.</returns>
        public virtual bool IsCommandEnabled(FenveRaManager.FenveRaCommonEnum command)
        {
            // The base designer disables every command; derived designers override this to enable
            // their own commands.
            return false;
        }

        /// <summary>
        /// This method determines whether the given command is valid, ie. the command will not appear
        /// in the toolbar or the designer menus as a valid command.
        /// </summary>
        /// <param name="command">the command enum value as defined in FenveRaManager</param>
        /// <returns>True if the command is valid, false if the command is invalid.</returns>
        public virtual bool IsCommandValid(FenveRaManager.FenveRaCommonEnum command)
        {
            // The base designer treats every command as invalid.
            return false;
        }

        #endregion

        #region DefaultView

        /// <summary>
        /// Gets/Sets the default designer view that will appear whenever the designer is first activated, or this
        /// property might be used in the middle of a plugin that could always set the default view to a specific view,
        /// i.e. you could have a main view, swithc to another view to do some processing and that processing results
        /// in setting the default designer view back to the main.
        /// </summary>
        public FenveRaView DefaultView
        {
            get
            {
                return core.DefaultView;
            }
            set
            {
                core.DefaultView = value;
            }
        }

        #endregion

        #region SetXML

        /// <summary>
        /// This method is the hook into the transfer mechanism between VSCore and the designers,
        /// it is usually not meant to be called by designer developers, but rather is called 
        /// automatically as an automatic callback response from VSCore once VSCore responds with
        /// the arguments information from the another designer.
        /// </summary>
        /// <param name="xml">XML string</param>
        public void SetXML(string xml)
        {
            core.SetXML(xml);
        }

        #endregion

        #region DesignerTitle
        /// <summary>
        /// Gets/Sets the designer title.
        /// </summary>
        public virtual string DesignerTitle
        {
            get
            {
                return this.designerTitle;
            }
            set
            {
                // The field is stored even when no editor owns the designer yet, so the title is
                // kept until an owner exists.
                this.designerTitle = value;
                if (m_multiViewEditorOwner != null)
                {
                    m_multiViewEditorOwner.SetDesingerTitle(value);
                }
            }
        }

        /// <summary>
        ///  Sets the designer title from within the designers
        /// </summary>
        /// <param name="title">intercepted new title</param>
        public void UpdateDesignerTitle(string title)
        {
            // Unlike the DesignerTitle setter, the editor is given the current active view's
            // title, not the title passed in; CurrentActiveView must be non-null when an owner
            // exists.
            this.designerTitle = title;
            if(this.m_multiViewEditorOwner!=null)
            {
                this.m_multiViewEditorOwner.UpdateDesingerTitle(this.core.CurrentActiveView.DesignerTitle);
            }
        }
        #endregion

        #region Debugging Designer Events

        /// <summary>
        /// This method combines all three events(X_EVENT where X is the designer event) into one event.
        /// </summary>
        /// <param name="listener">an FenveRaListner object</param>
		public virtual void AddDesignerListeners(FenveRaListener listener)
		{
			// All three listener registrations go through the core, so removal must also go
			// through the core to match.
			this.AddCloseDesignerListener(listener);
			this.AddActivateDesignerListener(listener);
			this.AddDeActivateDesignerListener(listener);
		}

        /// <summary>
        /// This method removes all the events associated with the FenveRaListener object.
        /// </summary>
        /// <param name="listener">an FenveRaListner object</param>
		public virtual void RemoveDesignerListeners(FenveRaListener listener)
		{
			this.RemoveCloseDesignerListener(listener);
			this.RemoveActivateDesignerListener(listener);
			this.RemoveDeActivateDesignerListener(listener);
		}

        /// <summary>
        /// This method allows users to listen for the OnClose event of any designer extended from this class
        /// </summary>
        /// <param name="listener">an FenveRaListner object, the listener object MUST mirror the function the event handler will be calling.</param>
        public void AddCloseDesignerListener(FenveRaListener listener)
        {
            this.core.AddCloseDesignerListener(listener);
        }

        /// <summary>
        /// This method allows users to listen for the OnActivate event of any designer extended from this class
        /// </summary>
        /// <param name="listener">an FenveRaListener object, the listener object MUST miror the function the event handler will be calling.</param>
        public void AddActivateDesignerListener(FenveRaListener listener)
        {
            this.core.AddActivateDesignerListener(listener);
        }

        /// <summary>
        /// This method allows users to listen for the OnDeActivate event of any designer extended from this class
        /// </summary>
        /// <param name="listener">an FenveRaListner object, the listener object MUST mirror the function the event handler will be calling.</param>
        public void AddDeActivateDesignerListener(FenveRaListener listener)
        {
            this.core.AddDeActivateDesignerListener(listener);
        }

        /// <summary>
        /// This method is to remove the event handler for OnClose
        /// </summary>
        /// <param name="listener">the FenveRaListener object that is being removed</param>
        public void RemoveCloseDesignerListener(FenveRaListener listener)
        {
            this.core.RemoveCloseDesignerListener(listener);
        }

        /// <summary>
        /// This method is to remove the event handler for OnActivate
        /// </summary>
        /// <param name="listener">the FenveRaListener object that is being removed</param>
        public void RemoveActivateDesignerListener(FenveRaListener listener)
        {
            this.core.RemoveActivateDesignerListener(listener);
        }

        /// <summary>
        /// This method is to remove the event handler for OnDeActivate
        /// </summary>
        /// <param name="listener">the FenveRaListener object that is being removed</param>
        public void RemoveDeActivateDesignerListener(FenveRaListener listener)
        {
            core.RemoveDeActivateDesignerListener(listener);
        }

        /// <summary>
        /// This method gets called when the Designer is activated and brought into the
        /// foregound.
        /// </summary>
        protected virtual bool OnActivate(object sender, FenveRaActivateEventArgs args) { return true; }
        internal bool HandleActivate(object sender, FenveRaActivateEventArgs args) { return OnActivate(sender, args); }
        
        /// <summary>
        /// This method gets called when the Designer is deactivated and brought into the
        /// background and replaced with another designer.
        /// </summary>
        protected virtual bool OnDeActivate(object sender, FenveRaActivateEventArgs args) { return true; }
        internal bool HandleDeActivate(object sender, FenveRaActivateEventArgs args) { return OnDeActivate(sender,args); }

        /// <summary>
        /// This method gets called when the designer is closed.
        /// </summary>
        /// <param name="args"></param>
        protected virtual void OnClose(object sender, FenveRaCloseEventArgs args) { }
        internal void HandleClose(object sender, FenveRaCloseEventArgs args) { OnClose(sender, args); }
        #endregion

        #region Close

        /// <summary>
        /// This method closes the designer.
        /// </summary>
        public void Close()
		{
			// The flag is set before the core closes, so any code reached during closing already
			// sees the designer as closed.
			isClosed = true;
			core.Close();
		}

        /// <summary>
        /// This method called by the multi-view editors once they are closed, it is mainly a signal to
        /// indicate that the user is embarking in a close mode.
        /// </summary>
        internal void RaiseCloseDesigner()
        {
            // The flag is set first, then the virtual OnClose runs before the external handlers,
            // so derived designers react before subscribers do.
            isClosed = true;
            FenveRaCloseEventArgs args = new FenveRaCloseEventArgs(this);
            OnClose(this, args);
            if (OnCloseHandler != null)
            {
                // ClosingView is filled only when there are subscribers; OnClose always sees it
                // unset.
                args.ClosingView = this.CurrentActiveView;
                OnCloseHandler(this, args);
            }
            // The listeners added with AddDesignerListeners are held by the core.
            args.ClosingView = this.CurrentActiveView;
            core.RaiseCloseListeners(this, args);
        }

        /// <summary>
        /// This method is called before the designer is saved.
        /// </summary>
        internal void RaiseBeforeSaveDesigner()
        {
            if (OnBeforeSaveHandler != null)
            {
                // The before-save event reuses the close event arguments type and leaves
                // ClosingView unset.
                FenveRaCloseEventArgs args = new FenveRaCloseEventArgs(this);
                OnBeforeSaveHandler(this, args);
            }
        }

        #endregion

        #region Database Object related methods

        /// <summary>
        /// This method sets the database object created from the FenveRaSection
        /// </summary>
        /// <param name="obj">the database object created in the FenveRaSection</param>
        public void SetObject(IBM.Data.Tools.IBMObjects.Core obj)
        {
            // A null object clears only the original copy; inputObject and the views keep their
            // previous state.
            if (obj == null)
            {
                this.originalInputObject = null;
                return;
            }
            this.inputObject = obj;
            // A clone is kept as the unedited baseline, since the views write edits back into
            // inputObject itself through ReSetTheObject.
            originalInputObject = obj.Clone();
            foreach (FenveRaView view in this.ListOfDesignerViews)
            {
                view.FromObject(obj);
            }
            // The model is refreshed after all views load the object, so the XML matches the new
            // input.
            this.ToXML();

        }

        /// <summary>
        /// Gets the database object created from the FenveRaSection
        /// </summary>
        public IBM.Data.Tools.IBMObjects.Core InputObject
        {
            get
            {
                return inputObject;
            }
        }

        /// <summary>
        /// This method resets the database object this method is mainly used internally.
        /// </summary>
        public void ReSetTheObject()
        {
            // With no input object there is nothing to write the view contents into.
            if (inputObject == null)
                return;
            foreach (FenveRaView view in this.ListOfDesignerViews)
            {
                // Each view is validated before it writes into the object; whatever Validate does
                // on bad input decides whether later views still run.
                view.Validate();
                view.ToObject(inputObject);
            }
        }

        /// <summary>
        /// Gets the original database object this method is mainly used internally.
        /// </summary>
        public IBM.Data.Tools.IBMObjects.Core OriginalInputObject
        {
            get
            {
                return originalInputObject;
            }
        }
        #endregion    
    
        #region WriteOutput
		/// <summary>
		/// This method writes text into the output window
		/// </summary>
		/// <param name="text">the text to be written.</param>
		public static void WriteOutput(string text)
		{
			IBM.Data.Tools.Provider.Package.Common.VSServiceProvider.OutputManagerInst.AddMessage(text);
		}
		#endregion
		
        #region Some Variables
        internal MultiViewEditor m_multiViewEditorOwner
        {
            get
            {
                // Both accessors check for a null core so they are safe to use before the core
                // exists; the constructor always creates one.
                if (core != null)
                    return core.multiViewEditor;
                return null;
            }
            set
            {
                if (core != null)
                    core.multiViewEditor = value;
            }
        }
        #endregion Variables end

        #region SQL Analyzer + UseSections

        /// <summary>
        /// This method gets at the SQL Analyzer object owned by the debugger registry
        /// </summary>
        public IBM.Data.Tools.IBMObjects.SqlAnalysisEngine SQLAnalyzer
        {
            get
            {
                if (core != null)
                    return core.SQLAnalyzer;
                return null;
            }
            set
            {
                // Assignments made while no core exists are dropped.
                if (core == null)
                    return;
                core.SQLAnalyzer = value;
            }
        }

        /// <summary>
        /// This method retrieves the whether the designer is utilizing sections or not.
        /// </summary>
        public bool UseSections
        {
            get
            {
                return this.core.UseSections;
            }
            set
            {
                this.core.UseSections = value;
            }
        }
        #endregion
        #endregion
    }
}
