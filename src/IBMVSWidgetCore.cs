namespace IBM.Data.Tools.GUI.Designers
{
	using System;
	using System.Drawing;
	using System.Drawing.Printing;
	using System.Resources;
	using System.Runtime.InteropServices;
	using System.Xml;
	using System.Windows.Forms;
	using System.Text;
	using System.IO;
	using IBM.Data.Tools.db2vutlx;
	using IBM.Data.Tools.db2vcxml;
	using IBM.Data.Tools.db2vcmui.nongui.utilities;


	/// <summary>
	/// This is the UserControl (IBMVSWidgetCore) which each widget control derives from. 
	/// Each "widget" manages one XML element and all it's children.
	/// 
	/// Several helper methods are provided for each widget.
	///   - Get the XML node in the MasterXMLModel which corresponds to this UserControl instance
	///   - Start managing an existing XML element. 
	/// </summary>
	[Guid("A79B724A-03EF-47d3-BF5D-ECE55F70ADD6")]
	public class IBMVSWidgetCore : UserControl
	{
		private string modelDOMXpath;
		private IBMVSWidgetManager refWidgetManager;

		public object[] UserData;
		public string TitleCaption;
		private	bool sectionlizeFlag = true;
		private bool boolExpandInitially;
		private Button buttonCollapseExpand;

		/// <summary>
		/// A basic constructor which calls InitializeComponent, the designer generated
		/// initialization of this UserControl.
		/// </summary> 
		public IBMVSWidgetCore ()
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(IBMVSWidgetCore));
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "IBMVSWidgetCore";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));

		}



		/// <summary>
		/// This method initialize certain pieces of the wizard design view
		/// </summary>
		public virtual void Initialize(string modelXPath, IBMVSWidgetManager manager, object[] userData)
		{
			// With a manager the widget registers itself and takes the manager's document; without
			// one it is only set up, so MasterModelDOM stays null and every XML helper below fails
			// on it.
			if (manager != null)
			{
				this.BecomeAChildOfManager(manager, userData, modelXPath);
			}
			else
			{
				this.SetUpWidget(manager, modelXPath, userData);
			}			
		}

		private void SetUpWidget(IBMVSWidgetManager manager, string modelXPath, object[] userData)
		{
			// Store user data 
			this.UserData = userData;

			ControlStyler.ApplyStyle(this);
			FontSettings.ApplyFont(this);

			this.UIManager = manager;
			this.ModelDOMXpath = modelXPath;

			this.NLSize();       // NL Language
			this.Accesselize();  // Accessibility
			// The model is initialized before the children so child widgets can find this widget's
			// section already in place.
			this.InitializeTheMasterDomModel(modelXPath);          // XML Model
			this.InitializeTheChildren(manager, modelXPath);       // Children
		}

		public bool Sectionlize
		{
			get
			{
				return this.sectionlizeFlag;
			}
			set
			{
				sectionlizeFlag = value;
			}
		}


		// Indicate if that section is expanded always
		public bool ExpandInitially 
		{
			set
			{
				boolExpandInitially = value;
			}
			get
			{
				return boolExpandInitially;
			}
		}

		public Button CollapseExpandButton
		{
			set
			{
				buttonCollapseExpand = value;
			}
			get
			{
				return buttonCollapseExpand;
			}
		}

		/// <summary>
		/// Lets a derived widget initialize its own child widgets.
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="xPath"></param>
		protected virtual void InitializeTheChildren(IBMVSWidgetManager manager, string xPath)
		{			
		}

		/// <summary>
		/// Each widget should know which XML tag in the common document model
		/// it needs to read and write.
		/// </summary>
		/// <param name="widgetsXMLTag"></param>
		protected virtual void InitializeTheMasterDomModel(string widgetsXMLTag)
		{

		}

		public virtual void NLSize()		
		{
			;
		}

		public virtual void Accesselize()
		{
			;
		}

		/// <summary>
		/// For the given "widget", persist the current state in the MasterXMLModel
		/// </summary>
		public virtual void ToXML()
		{
		}


		// this means Read from memory, not from disk
		/// <summary>
		/// For the given "widget", make the user interface reflect the current state in the MasterXMLModel
		/// </summary>
		public virtual void FromXML()
		{
		}

		/// <summary>
		/// This method will write the state of a wizard into persistency.
		/// A wizard is stored in XML format, this methods helps to create XML presentation
		/// for the wizards.
		/// The XmlTextWriter already started the XML document and its methods should be used
		/// to write and create inner and sub-elements in the XML document.
		/// 
		/// After this method is successfully finished the XmlTextWriter will be closed to
		/// flush the XML document to its final state.
		/// </summary>
		/// <param name="writer">The writer contains the origin of the XML document</param>        
		public virtual void WriteXML(XmlTextWriter writer)
		{
		}

		/// <summary>
		/// Before switching from page to page this method should be called.
		/// If for some reason, the state is not valid inside the widget, 
		/// you can prevent to leave the current page.
		/// </summary>
		/// <returns>Returns true if the state is valid</returns>
		public virtual bool Validation()
		{
			return true;
		}

		/// <summary>
		/// Called to update the summary page (last page of the wizard).
		/// By default the state of this widget is persisted with ToXML().
		/// </summary>
		/// <param name="summaryPage">The summary page widget</param>
		public virtual void UpdateSummary(IBMVSWidgetCore summaryPage)
		{
			// Save in the XML at least, then the new widget can recall it
			this.ToXML();
		}

		/// <summary>
		/// Assign or return the UIWidget Manager class "instance" that is assigned to this
		/// </summary>
		public IBMVSWidgetManager UIManager
		{
			get
			{
				return refWidgetManager;
			}
			set
			{
				refWidgetManager = value;
			}
		}

		/// <summary>
		/// Attaches this widget to the given manager, initializes it against the manager's
		/// model and registers it among the manager's child widgets.
		/// </summary>
		public virtual void BecomeAChildOfManager(IBMVSWidgetManager manager, object[] userData, string xPath)		
		{ 
			// A null path falls back to the manager's root tag name, so the widget then manages
			// the whole managed section.
			if (xPath == null)
				xPath = manager.XMLManagerRootTagName;

			this.UIManager = manager;   // child---(knows)--->master form
			// Setting this only forwards the manager's own document back to it, since the setter
			// writes through UIManager assigned on the line above; the order of these two lines
			// matters.
			this.MasterModelDOM = manager.MasterModelDOM;

			ModelDOMXpath = xPath;
			this.SetUpWidget(manager, xPath, userData);
			
			// each created child should know who is taking care of him.
			manager.childWidgets.Add(this);    // manager----(knows)--->panels			
		}

		/// <summary>
		/// Identity of the root node in the Master DOM (@MasterModelDOM) that this Widget manages
		/// </summary>
		public string ModelDOMXpath
		{
			get
			{
				return this.modelDOMXpath;
			}
			set
			{
				this.modelDOMXpath = value;
			}
		}

		/// <summary>
		/// Some widgets can return a single value upon request
		/// </summary>
		public virtual Object Value
		{
			get
			{
				return null;
			}
			set
			{
				;
			}
		}

		public string GetXML()
		{
			StringBuilder stringBuilder = new StringBuilder();
			StringWriter stringWriter = new StringWriter(stringBuilder);
			XmlTextWriter xmlTextWriter = new XmlTextWriter(stringWriter);
			xmlTextWriter.Formatting = Formatting.Indented;
			this.WriteXML(xmlTextWriter);
			// Closing the writer ends the elements WriteXML left open, so the text is read after it.
			xmlTextWriter.Close();
			string stringXML = stringBuilder.ToString();
			stringXML = stringXML.Trim();
			// An output without an XML declaration gets a leading end-of-line so fragments from
			// several widgets start on their own line when joined; output that starts with a
			// declaration is left as is, compared case-insensitively.
			if (!stringXML.ToLower().StartsWith("<?xml version"))
			{
				stringXML = ControlStyler.GetEndOfLine() + stringXML;
			}
			return stringXML;
		}

		public virtual System.Xml.XmlDocument MasterModelDOM 
		{ 
			set
			{
				if (this.UIManager != null)
					this.UIManager.MasterModelDOM = value;
			}
			get
			{
				if (this.UIManager != null)
					return this.UIManager.MasterModelDOM;
				else
					return null;
			}
		}


		/// <summary>
		/// This method create a new XML node and attach this XML node to an existing XML node
		/// </summary>
		/// <param name="nodeTagName">This represent the new node which will be created</param>
		/// <param name="nodeToAppend">This represent the node to which the new node will be attached. If null is passed the node will be appended to the root</param>
		/// <returns>Returns the new created node</returns>
		public XmlNode CreateAndAppendNode(string nodeTagName, XmlNode nodeToAppend)
		{
			XmlNode newNode = this.MasterModelDOM.CreateNode(XmlNodeType.Element, nodeTagName, "");

			// A null parent appends to the document element; the new element has an empty
			// namespace.
			if (nodeToAppend == null)
			{
				// If no parent is defined then append in the root
				this.MasterModelDOM.DocumentElement.AppendChild(newNode);
			}
			else
			{
				// Append to the specified parent
				nodeToAppend.AppendChild(newNode);
			}
			return newNode;
		}

		/// <summary>
		/// Given an XPath which is made relative to a master node
		/// indicated by ModelDOMXpath
		/// 
		/// Return the first node that is identified by its position from that node
		/// </summary>
		/// <param name="xpath"></param>
		public XmlNode GetXmlNodeRelative(string xpath)
		{
			// The widget's path is evaluated from the document, then the given path from that
			// node; if the widget's section is missing the result is null rather than an
			// exception.
			XmlNode rootDepot = this.MasterModelDOM.SelectSingleNode(this.ModelDOMXpath);

			if (rootDepot != null)
				return rootDepot.SelectSingleNode(xpath);
			else
				return null;
		}


		/// <summary>
		/// Given an XPath relative to the node of this widget instance,
		/// this method queries the master model DOM tree and returns the string
		/// for an XML node inside the model
		/// </summary>
		/// <param name="xpath"></param>
		/// <returns></returns>
		public string GetXmlNodeValueRelative(string xpath)
		{

			XmlNode rootDepot = this.MasterModelDOM.SelectSingleNode(this.ModelDOMXpath);

			if (rootDepot == null)
				return null;

			return HelpTopicLauncher.GetString(rootDepot, xpath);
		}


		/// <summary>
		/// Set the value of an existing node in the XML model.
		/// </summary>
		/// <param name="xpath">The xPath of the node relative to this widget's node</param>
		/// <param name="val">The value to set as the .Text of the node</param>
		public void SetXmlNodeValueRelative(string xpath, string val)
		{
			// Nothing is created: if either the widget's section or the target node is missing,
			// the call silently does nothing.
			XmlNode rootDepot = this.MasterModelDOM.SelectSingleNode(this.ModelDOMXpath);

			// Now we have a reference to a section that this particular widget has responsabilities for.
			if (rootDepot == null)
				return;
			else
				rootDepot = rootDepot.SelectSingleNode(xpath);

			if (rootDepot == null)
				return;

			// Setting InnerText replaces all children of the node with a single text node.
			rootDepot.InnerText = val;
		}

		public XmlNode GetXMLNodeAbsolute()
		{
			// Returns null when the widget's path matches nothing in the document.
			return this.MasterModelDOM.SelectSingleNode(this.ModelDOMXpath);
		}

		/// <summary>
		/// Given a root from the Model DOM, load the contents of that NODE into this widget
		/// </summary>
		/// <param name="root"></param>
		public virtual void ReadXML(XmlNode root)
		{
		}

		/// <summary>
		/// Utility method: takes a string and translates it into an XMLNode that will be imported into this
		/// widget.
		/// </summary>
		/// <param name="xml"></param>
		/// <param name="parentNode"></param>
		public XmlNode ImportIntoTheXMLModel(string xml, XmlNode parentNode)
		{
			XmlNode insertedNode;

			// Null, empty and whitespace-only input return null and leave the model unchanged.
			if (xml == null)
				return null;

			if (xml.Trim().Length == 0)
				return null;

			XmlDocument tempDoc = new XmlDocument();
			// Malformed text throws XmlException here before the model is touched, so a bad string
			// never leaves a partial node behind.
			tempDoc.LoadXml(xml);

			if (parentNode == null)
				parentNode = this.MasterModelDOM.DocumentElement; // After an XML declaration, if the document has one

			XmlDocument doc = parentNode.OwnerDocument;

			if (doc != null)
			{
				// The parsed document element is imported whole, deep: for "<a><b/><c/></a>" a is
				// appended with b and c.
				insertedNode = doc.ImportNode(tempDoc.DocumentElement, true);
				parentNode.AppendChild(insertedNode);

				return insertedNode;
			}

			// The parent node is the document itself; its element is returned, also after an XML
			// declaration.
			doc = parentNode as XmlDocument;
			doc.LoadXml(xml);
			return doc.DocumentElement;
		}
	}
}
