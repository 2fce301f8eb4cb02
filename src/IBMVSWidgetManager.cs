/*
 * Manages a tree of widget managers that share one XmlDocument model, and drives code generation
 * from it. A top-level manager builds its document from a root tag whose TYPE attribute is the
 * manager ID, with the data connection XML optionally inside. A child manager builds its own
 * document, drops the connection element, and imports its root under the parent's root. It then
 * points itself, its child managers and its widgets at the parent's document, with an XPath
 * extended by its root tag. Mode and connection XML flow down from parent to children, and
 * PostInitialize runs on children before their parent, deferred while the parent is still
 * initializing. SetXML replaces a manager's section and snapshots the whole tree into
 * OriginalMasterModelDOM, and GenerateCode refreshes the model and hands it to the code generator.
 */
using System; 
using System.Collections;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;

using EnvDTE;
using Microsoft.VisualStudio;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Shell;

using IBM.Data.Tools.db2vcxml;
using IBM.Data.Tools.db2vutlx;

using stdole;
using System.Runtime.CompilerServices;

namespace IBM.Data.Tools.GUI.Designers
{
    [Guid("517F6030-FE23-4D31-850C-9593E6A73562")]
    public class IBMVSWidgetManager : IBMVSWidgetCore
    {
        public const string UNKNOWN_ID = "UNKNOWN";

        public delegate void ModeChangeEventHandler ( object sender , IBMVSCodeGenerator.CodeGeneratorMode mode );
        /// <summary>
        /// Raised from the Mode setter only when the mode actually differs from the previous one,
        /// with the new mode.
        /// </summary>
        public event ModeChangeEventHandler OnModeChanged;

        private System.ComponentModel.IContainer components;
        private XmlDocument xmlDocumentModelForAllWidgets;
        private IBMVSCodeGenerator codeGenerator;
        private string xmlManagerRootTagName;
        private string connectionXML;
        /// <summary>
        /// Backing field for Mode; ShareModelWithChild writes it directly so an inherited mode
        /// reaches a child without raising OnModeChanged.
        /// </summary>
        internal IBMVSCodeGenerator.CodeGeneratorMode currentMode;

        public string ManagerID;

        /// <summary>
        /// Child managers registered by BecomeAChildOfManager; walked for mode, connection XML,
        /// model sharing and PostInitialize.
        /// </summary>
        private ArrayList childManagers = new ArrayList();
        /// <summary>
        /// Widgets whose ModelDOMXpath is re-pointed to this manager's path when the model is
        /// shared with a parent.
        /// </summary>
        internal ArrayList childWidgets = new ArrayList();
        /// <summary>
        /// Read by CreateTheMasterDOM; a child sets it false before joining a parent so its section
        /// carries no DATACONNECTION element of its own.
        /// </summary>
        private bool includeConnectionXML = true;
        /// <summary>
        /// True while the manager builds its model; it suppresses the connection-change veto and
        /// makes child managers defer PostInitialize until this manager finishes.
        /// </summary>
        internal bool isInitializing = true;
        /// <summary>
        /// Maps an uppercase hot-key letter to the first control that claimed it.
        /// </summary>
        private Hashtable hotKeyList = new Hashtable();

        public IBMVSWidgetManager()
        {
            InitializeComponent();
            TitleCaption = this.Name;
            XMLManagerRootTagName = "IBM_VS_WIDGET_MANAGER";
            // New managers start in CREATE mode until a parent or caller sets another.
            currentMode = IBMVSCodeGenerator.CodeGeneratorMode.CREATE;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IBMVSWidgetManager));
            this.Name = "IBMVSWidgetManager";
            resources.ApplyResources(this, "$this");
            this.VisibleChanged += new System.EventHandler(this.HandleVisibleChanged);
        }

        internal Hashtable HotKeyList
        {
            get
            {
                return hotKeyList;
            }
        }

        /// <summary>
        /// Takes the character right after the first '&amp;' in the label, uppercased, so "Save
        /// &amp;as" claims "A". A label without '&amp;', or a letter already taken, leaves the
        /// table unchanged. The '&amp;' must not be the last character, or Substring throws.
        /// </summary>
        public void AssignTheHotKey(string NLSMessageID, Control ctl)
        {
            int index = NLSMessageID.IndexOf("&");
            if (index == -1)
            {
                return;
            }
            string wasHotKey = NLSMessageID.Substring(index + 1, 1);
            string hotKey = wasHotKey.ToUpper().Trim();
            if (HotKeyList.Contains(hotKey))
            {
                return;
            }
            HotKeyList.Add(hotKey, ctl);
        }

        /// <summary>
        /// Same hot-key rule, but the tooltip is set whether or not a hot key was found, with every
        /// '&amp;' removed from its text; each call creates a new ToolTip component.
        /// </summary>
        public void AssignTheHotKey(string NLSMessageID, Control ctl, string NLSToolTip)
        {
            int index = NLSMessageID.IndexOf("&");
            if (index != -1)
            {
                string wasHotKey = NLSMessageID.Substring(index + 1, 1);
                string hotKey = wasHotKey.ToUpper().Trim();
                if (!HotKeyList.Contains(hotKey))
                {
                    HotKeyList.Add(hotKey, ctl);
                }
            }
            ToolTip toolTip = new ToolTip();
            toolTip.SetToolTip(ctl, NLSToolTip.Replace("&", ""));
        }

        /// <summary>
        /// This method is an alternative to the initialize
        /// method which accepts managree of the data connection widget manager 
        /// directly.
        /// </summary>
        public virtual void Initialize(string topLevelRootXmlTagName, string dataConnectionXML, string managerID)
        {
            // PostInitialize runs only after the model, children, localisation and styling are
            // fully set up: first for the child managers, which deferred theirs while this one
            // was initializing, then for this one.
            intializeTheManagerUsingConnectionString(topLevelRootXmlTagName, dataConnectionXML, managerID);
            PostInitializeWithChildren(this);
        }

        /// <summary>
        /// A null or blank root tag falls back to the default tag, which also becomes the XPath of
        /// this manager's section. The DOM is created before the model and children are
        /// initialized, and isInitializing stays true throughout so connection changes are not
        /// vetoed and child managers defer PostInitialize.
        /// </summary>
        private void intializeTheManagerUsingConnectionString(string topLevelRootXmlTagName, string dataConnectionXML, string managerID)
        {
            this.isInitializing = true;
            this.ManagerID = managerID;
            // Set while isInitializing is true, so no veto is asked; any XML declaration is
            // stripped before CreateTheMasterDOM embeds the value.
            this.DataConnectionXML = dataConnectionXML;
            if (topLevelRootXmlTagName == null)
            {
                topLevelRootXmlTagName = "IBM_VS_WIDGET_MANAGER";
            }
            else
            {
                if (topLevelRootXmlTagName.Trim().Length == 0)
                {
                    topLevelRootXmlTagName = "IBM_VS_WIDGET_MANAGER";
                }
            }
            XMLManagerRootTagName = topLevelRootXmlTagName;
            ModelDOMXpath = topLevelRootXmlTagName;
            this.CreateTheMasterDOM();
            this.InitializeTheMasterDomModel(topLevelRootXmlTagName);
            this.InitializeTheChildren(this, topLevelRootXmlTagName);
            NLSize();
            Accesselize();
            ControlStyler.Apply(this);
            FontSettings.Apply(this);
            this.isInitializing = false;
        }

        /// <summary>
        /// Joins this manager to a parent: a null userData falls back to the parent's, and the
        /// parent's mode and connection XML are adopted before this manager builds its own model
        /// under its own root tag and ManagerID, then merges it into the parent's document.
        /// </summary>
        public virtual void Initialize(IBMVSWidgetManager manager, object[] userData)
        {
            UserData = userData;
            UIManager = manager;
            if (userData == null)
            {
                UserData = manager.UserData;
            }
            Mode = manager.Mode;
            this.intializeTheManagerUsingConnectionString(XMLManagerRootTagName, manager.DataConnectionXML, ManagerID);
            BecomeAChildOfManager(manager, userData, null);
            this.ConnectToUIManager();
        }

        /// <summary>
        /// With no parent, post-initializes this subtree at once. With a parent still initializing,
        /// nothing happens, because the parent's Initialize later walks its whole tree. Otherwise
        /// it post-initializes from the parent down, so the parent and its other children run
        /// PostInitialize again too.
        /// </summary>
        internal void ConnectToUIManager()
        {
            if (UIManager == null)
            {
                this.PostInitializeWithChildren(this);
                return;
            }
            if (UIManager.isInitializing)
            {
                return;
            }
            this.PostInitializeWithChildren(UIManager);
        }

        /// <summary>
        /// Depth-first: every child manager's subtree finishes PostInitialize before its parent's.
        /// A null manager is ignored.
        /// </summary>
        private void PostInitializeWithChildren(IBMVSWidgetManager uiManager)
        {
            if (uiManager == null)
            {
                return;
            }
            foreach (IBMVSWidgetManager child in uiManager.childManagers)
            {
                this.PostInitializeWithChildren(child);
            }
            uiManager.PostInitialize();
        }

        /// <summary>
        /// Sets the root tag before delegating, so this manager's section is built under that tag.
        /// </summary>
        public override void Initialize(string topRootXMLNodeName, IBMVSWidgetManager manager, object[] userData)
        {
            XMLManagerRootTagName = topRootXMLNodeName;
            Initialize(manager, userData);
        }

        /// <summary>
        /// Needs this manager's own DOM from Initialize and a parent; otherwise it shows an error
        /// and does nothing. The DATACONNECTION element is removed first, then this manager's root
        /// element is deep-copied into the parent's document and appended under its root. xPath and
        /// userData are not used here.
        /// </summary>
        public override void BecomeAChildOfManager(IBMVSWidgetManager manager, object[] userData, string xPath)
        {
            if (this.MasterModelDOM == null || manager == null)
            {
                MessageBox.Show("Widget " + this.Name + "'s Initialize method has not been called! :)", "Internal Error");
                return;
            }
            this.IncludeConnectionXML = false;
            UIManager = manager;
            // FirstChild is the root element, because CreateTheMasterDOM loads a string with no
            // declaration.
            XmlNode myChildNode = this.MasterModelDOM.FirstChild;
            XmlNode importedChildNode = manager.MasterModelDOM.ImportNode(myChildNode, true);
            manager.MasterModelDOM.DocumentElement.AppendChild(importedChildNode);
            // From here this manager and its subtree work on the parent's document instead of
            // their own.
            this.ShareModelWithChild(this, manager);
            // Registration makes later Mode, DataConnectionXML, SetXML and PostInitialize calls on
            // the parent reach this manager.
            manager.childManagers.Add(this);
        }

        /// <summary>
        /// Before the DOM exists, only the flag is stored for CreateTheMasterDOM to read.
        /// Afterwards, true adds a DATACONNECTION element from DataConnectionXML when none exists
        /// and the string is not blank, and false removes an existing one; a repeated call changes
        /// nothing.
        /// </summary>
        public bool IncludeConnectionXML
        {
            get
            {
                return includeConnectionXML;
            }
            set
            {
                includeConnectionXML = value;
                if (this.MasterModelDOM == null)
                {
                    return;
                }
                XmlNode dataConnectionNode = this.GetXmlNodeRelative("DATACONNECTION");

                //And if its true, put back the data connection string as its child
                if (value)
                {
                    if (dataConnectionNode != null)
                    {
                        return;
                    }
                    if (DataConnectionXML == null)
                    {
                        return;
                    }
                    if (DataConnectionXML.Trim().Length == 0)
                    {
                        return;
                    }
                    this.ImportIntoTheXMLModel(DataConnectionXML, null);
                    return;
                }
                if (dataConnectionNode == null)
                {
                    return;
                }
                dataConnectionNode.ParentNode.RemoveChild(dataConnectionNode);
            }
        }

        /// <summary>
        /// Recursively points manager and its descendants at parentManager's documents. Each XPath
        /// is the parent's plus the child's root tag, so IBM_VS_WIDGET_MANAGER with a child tag
        /// TABLE gives IBM_VS_WIDGET_MANAGER/TABLE, and the child's widgets get the same path.
        /// </summary>
        private void ShareModelWithChild(IBMVSWidgetManager manager, IBMVSWidgetManager parentManager)
        {
            manager.MasterModelDOM = parentManager.MasterModelDOM;
            manager.OriginalMasterModelDOM = parentManager.OriginalMasterModelDOM;
            manager.ModelDOMXpath = parentManager.ModelDOMXpath + "/" + manager.XMLManagerRootTagName;
            // A differing connection is adopted only if the child's OnDataConnectionXMLChanged
            // accepts it; the field is written directly, so the child's own children are handled
            // by the recursion below rather than by the property setter.
            if (FenveRaUtilities.Are2StringsTheSame(manager.connectionXML, parentManager.DataConnectionXML) == false)
            {
                if (manager.OnDataConnectionXMLChanged(manager.connectionXML, parentManager.DataConnectionXML))
                {
                    manager.connectionXML = parentManager.DataConnectionXML;
                }
            }
            // Written to the field, so no OnModeChanged event and no CodeGenerator update happen
            // here.
            manager.currentMode = parentManager.Mode;
            foreach (IBMVSWidgetManager child in manager.childManagers)
            {
                this.ShareModelWithChild(child, manager);
            }
            foreach (IBMVSWidgetCore core in manager.childWidgets)
            {
                core.ModelDOMXpath = manager.ModelDOMXpath;
            }
        }

        /// <summary>
        /// Each child's Mode setter calls this again, so a change cascades through the whole
        /// subtree.
        /// </summary>
        private void ModeChangeAndNotify()
        {
            foreach (IBMVSWidgetManager child in childManagers)
            {
                child.Mode = this.Mode;
            }
        }

        /// <summary>
        /// Hook for subclasses, called after the tree has been initialized, children before
        /// parents.
        /// </summary>
        protected virtual void PostInitialize()
        {
        }

        public override System.Xml.XmlDocument MasterModelDOM
        {
            get
            {
                return xmlDocumentModelForAllWidgets;
            }
            set
            {
                xmlDocumentModelForAllWidgets = value;
            }
        }

        /// <summary>
        /// ToXML runs first so the document reflects current values; for a child this writes the
        /// entire shared document, not only its own section.
        /// </summary>
        public override void WriteXML(XmlTextWriter writer)
        {
            ToXML();
            MasterModelDOM.WriteTo(writer);
        }

        /// <summary>
        /// Root tag IBM_VS_WIDGET_MANAGER and ManagerID X give &lt;IBM_VS_WIDGET_MANAGER
        /// TYPE="X"&gt; with the connection XML, if included, as its content. LoadXml throws if the
        /// tag is not a valid name or the connection XML is not well-formed.
        /// </summary>
        protected virtual void CreateTheMasterDOM()
        {
            this.MasterModelDOM = new XmlDocument();
            string xmlNow = "<" + XMLManagerRootTagName + " TYPE=\"" + ManagerID + "\">";
            if (IncludeConnectionXML)
            {
                xmlNow += DataConnectionXML;
            }
            xmlNow = xmlNow + "</" + XMLManagerRootTagName + ">";
            MasterModelDOM.LoadXml(xmlNow);
        }

        /// <summary>
        /// Applies the xmlState to be the primary source of input to this UIManagr.
        /// It understands valid XML; as a null xml would imply that it must take all of its values from the
        /// </summary>
        /// <param name="xmlState">The stateA valid XML string defining the state of the UI </param>
        /// <remarks>
        /// This method will be extremely useful when serializing and deserializing the XML state of the UI Manager. The xmlState when NULL will be interpreted to be the current MasterModelDOM
        /// </remarks>
        public virtual void SetXML(string xmlState)
        {
            setObjectsXml(xmlState);
            // Every descendant is given this manager's documents, including the fresh snapshot
            // taken by setObjectsXml.
            setObjectAndChildrenXml(this , MasterModelDOM, OriginalMasterModelDOM);
        }

        /// <summary>
        /// A blank state leaves the model as it is. Either way the top-level manager's full XML is
        /// reparsed into a new OriginalMasterModelDOM, so the snapshot covers the whole tree as it
        /// stands after the change.
        /// </summary>
        private void setObjectsXml(string xmlState)
        {
            if (xmlState != null && xmlState.Trim().Length != 0)
            {
                FromXMLDefaults(xmlState);
            }
            IBMVSWidgetManager father = this;
            while (father.UIManager != null)
            {
                father = father.UIManager;
            }
            OriginalMasterModelDOM = new XmlDocument();
            OriginalMasterModelDOM.LoadXml(father.GetXML());
        }

        /// <summary>
        /// Sets both documents on manager and, depth-first, on all of its descendants.
        /// </summary>
        private void setObjectAndChildrenXml(IBMVSWidgetManager manager, XmlDocument modelDOM, XmlDocument originalModelDOM)
        {
            foreach (IBMVSWidgetManager child in manager.childManagers)
            {
                setObjectAndChildrenXml(child, modelDOM, originalModelDOM);
            }
            manager.MasterModelDOM = modelDOM;
            manager.OriginalMasterModelDOM = originalModelDOM;
        }

        /// <summary>
        /// Replaces the element at ModelDOMXpath with the parsed defaultXMLString under the same
        /// parent, then calls FromXML. Nothing happens if the path is empty or matches no node.
        /// </summary>
        private void FromXMLDefaults(string defaultXMLString)
        {
            if (defaultXMLString == null)
            {
                return;
            }
            if (ModelDOMXpath == null)
            {
                return;
            }
            if (ModelDOMXpath.Trim().Length == 0)
            {
                return;
            }
            XmlNode defaultingNode = MasterModelDOM.SelectSingleNode(ModelDOMXpath);
            if (defaultingNode == null)
            {
                return;
            }
            XmlNode parentNode = defaultingNode.ParentNode;
            if (parentNode != null)
            {
                defaultingNode.ParentNode.RemoveChild(defaultingNode);
            }
            defaultingNode = this.ImportIntoTheXMLModel(defaultXMLString, parentNode);
            // A child keeps its parent's connection, since its section carries no DATACONNECTION
            // element; a top-level manager reads it from the new XML and keeps its previous value
            // when none is present.
            if (UIManager != null)
            {
                DataConnectionXML = UIManager.DataConnectionXML;
            }
            else
            {
                XmlNode dataConnectionNode = defaultingNode.SelectSingleNode("DATACONNECTION");
                if (dataConnectionNode != null)
                {
                    DataConnectionXML = dataConnectionNode.OuterXml;
                }
            }
            FromXML();
        }

        /// <summary>
        /// Defines common management functionality among various IBMVSWidgets for code-generation.
        /// </summary>
        public virtual IBMVSCodeGenerator CodeGenerator
        {
            get
            {
                return codeGenerator;
            }
            set
            {
                codeGenerator = value;
            }
        }

        /// <summary>
        /// Invokes the CodeGenerator property's generateCode method to carry out code generation.
        /// Note that prior to calling this method, the ManagerID and the 
        /// CodeGenerator need to be initialized.
        /// </summary>        
        public virtual string GenerateCode()
        {
            // Without a generator there is nothing to generate and null is returned.
            if (CodeGenerator == null)
            {
                return null;
            }

            // Ensure that the model XML is upto date
            ToXML();
            // Set through the property so the generator and child managers receive the chosen mode
            // before generating.
            Mode = DecideTheCodeGeneratorMode();
            CodeGenerator.Initialize(this);
            return CodeGenerator.GenerateCode();
        }

        /// <summary>
        /// Override to pick a mode from the model; the default keeps the current one.
        /// </summary>
        protected virtual IBMVSCodeGenerator.CodeGeneratorMode DecideTheCodeGeneratorMode()
        {
            return this.Mode;
        }

        /// <summary>
        /// The name of the top-level XML tag within which this manager defines all of its child nodes.
        /// </summary>
        public virtual string XMLManagerRootTagName
        {
            get
            {
                return xmlManagerRootTagName;
            }
            set
            {
                xmlManagerRootTagName = value;
            }
        }

        /// <summary>
        /// Veto hook: returning false keeps the current connection XML. The default accepts every
        /// change.
        /// </summary>
        public virtual bool OnDataConnectionXMLChanged(string currentValue, string newProposedValue)
        {
            return true;
        }

        public string DataConnectionXML
        {
            get
            {
                return connectionXML;
            }
            // The declaration is stripped first. Outside initialization, a changed value may be
            // refused by OnDataConnectionXMLChanged, and then children are not updated either;
            // otherwise the value is stored and pushed to each child through its own setter, where
            // each child may veto for itself.
            set
            {
                value = StripXmlDeclaration(value);
                if (!isInitializing)
                {
                    if (!FenveRaUtilities.Are2StringsTheSame(connectionXML, value))
                    {
                        if (OnDataConnectionXMLChanged(connectionXML, value) == false)
                        {
                            return;
                        }
                    }
                }
                connectionXML = value;
                foreach (IBMVSWidgetManager child in childManagers)
                {
                    child.DataConnectionXML = value;
                }
            }
        }

        /// <summary>
        /// Removes a leading &lt;?xml version ...?&gt; declaration, matched case-insensitively, and
        /// returns the rest; a null, blank or declaration-free string, or one starting with
        /// whitespace, comes back unchanged.
        /// </summary>
        private string StripXmlDeclaration(string xml)
        {
            if (xml == null)
            {
                return xml;
            }
            if (xml.Trim().Length == 0)
            {
                return xml;
            }
            if (!xml.ToLower().StartsWith("<?xml version"))
            {
                return xml;
            }
            int indx = xml.ToLower().IndexOf("?>");
            if (indx == -1)
            {
                return xml;
            }
            // Skips the two characters of "?>" so the result begins right after the declaration.
            indx++;
            indx++;
            return xml.Substring(indx);
        }

        public virtual IBMVSCodeGenerator.CodeGeneratorMode Mode
        {
            get
            {
                return currentMode;
            }
            // Ignored at design time. The generator and child managers always receive the value,
            // but OnModeChanged fires only when the mode differs from the previous one.
            set
            {
                if (this.DesignMode)
                {
                    return;
                }
                bool changed = !currentMode.Equals(value);
                currentMode = value;
                if (CodeGenerator != null)
                {
                    CodeGenerator.Mode = value;
                }
                this.ModeChangeAndNotify();
                if (!changed)
                {
                    return;
                }
                if (OnModeChanged != null)
                {
                    OnModeChanged(this, value);
                }
            }
        }

        /// <summary>
        /// Snapshot of the top-level manager's XML, taken by SetXML and passed down to child
        /// managers.
        /// </summary>
        private XmlDocument original_MasterModelDOM;

        public XmlDocument OriginalMasterModelDOM
        {
            get
            {
                return original_MasterModelDOM;
            }
            set
            {
                original_MasterModelDOM = value;
            }
        }

        /// <summary>
        /// Only a parent that is a FenveRaCore is told; it receives true, to hide this manager's
        /// section, when this manager becomes invisible.
        /// </summary>
        private void HandleVisibleChanged(object sender, EventArgs e)
        {
            FenveRaCore designerCore = UIManager as FenveRaCore;
            if (designerCore == null)
            {
                return;
            }
            designerCore.HideSection(!this.Visible, this);
        }

    }
}
