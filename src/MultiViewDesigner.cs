/*
 * Hosts a set of views in one editor window, creates them from type names the parent designer
 * supplies, and forwards most commands, activation and close events to that parent.
 * InitializeDesigner is the startup path. It stores the factory and IDs, builds the master DOM,
 * sets the moniker, and loads the views in assembly and class pairs. It then picks the default
 * view, builds the toolbars and context menu, and opens the window through a
 * DesignerWindowController. All views share the designerViews list, whose index is handed to each
 * view when it attaches. ToXML and FromXML fan out to the unflagged views, and OnWindowBeingClosed
 * tears everything down once, guarded by isClosing.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.db2vcmui.nongui.utilities;

namespace IBM.Data.Tools.GUI.Designers
{
	internal class MultiViewDesigner : FenveRaCore
	{
		#region "Public"

        /// <summary>
        /// Constructor.
        /// </summary>
        internal MultiViewDesigner(FenveRa fenveRa)
		{
			// The parent must be set before anything else, because nearly every member below
			// forwards to it, and the Moniker setter reads its FactoryID and DesignerID.
			this.ParentDesigner = fenveRa;

			this.InitializeComponent();

			this.ActivateIcon = DesignerGraphics.GetImage7();

		} // End of Constructor

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="dispose">dispose</param>
        protected override void Dispose( bool dispose )
        {
            // Only an explicit Dispose(true) frees the component container; the finalizer path
            // (false) skips managed objects and goes straight to the base class.
            if( dispose )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }

            // call the super guy again
            base.Dispose( dispose );
        }

		#endregion

		#region Component Designer generated code

		/// <summary>Required method for Designer support - do not modify the contents of this method with the code editor.</summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
		}

		#endregion

		/// <summary>
		/// The view last made current; HandleActiveViewUpdate may assign it directly, without
		/// showing it, while another designer is active.
		/// </summary>
		private FenveRaView currentActiveView;

		/// <summary>
		/// Only written through DefaultView, which falls back to the first designer view when given
		/// null.
		/// </summary>
		private FenveRaView defaultView;

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Exposed read-only through ListOfTemporaryToolBarItems.
		/// </summary>
		internal System.Collections.ArrayList temporaryToolBars;

		internal string factoryId;

		internal FenveRaFactory designerFactory;

		internal string designerName;

		/// <summary>
		/// Created lazily, either by CollectToolBarItems or by InitializeDesigner when parent items
		/// exist; it stays null when neither applies.
		/// </summary>
		internal System.Collections.ArrayList toolBarItems;

		internal object userDataHolder;

		/// <summary>
		/// Null until late in InitializeDesigner; the Moniker setter and HandleActiveViewUpdate do
		/// nothing while it is null.
		/// </summary>
		internal DesignerWindowController viewController;

		/// <summary>
		/// Set once at the start of OnWindowBeingClosed and never reset, so teardown runs only once
		/// per designer.
		/// </summary>
		internal bool isClosing;

		private string moniker;

		/// <summary>
		/// Extra views that receive the SQL analyzer alongside the designer views.
		/// </summary>
		internal ArrayList analyzerTargets = new ArrayList();

		/// <summary>
		/// Position in this list is the view ID: AddDesignerView passes the Add index to the view,
		/// and GetDesignerViewAt reads by that index.
		/// </summary>
		internal ArrayList designerViews = new ArrayList();

		/// <summary>
		/// Views the designer keeps besides its designer views (the script designer's SQL
		/// displayer); the editor hosts them before the designer views.
		/// </summary>
		internal ArrayList AdditionalViews = new ArrayList();

		public string Moniker
		{
			get { return this.moniker; }
			set
			{
				this.moniker = value;

				// A null value falls back to the parent's factory and designer IDs joined by a
				// hyphen, e.g. factory "F" and designer "D" give "F-D".
				if (this.moniker == null)
					this.moniker = this.ParentDesigner.FactoryID + "-" + this.ParentDesigner.DesignerID;

				// Until the window controller, host, editor and frame all exist, only the field is
				// stored; InitializeDesigner sets the moniker before the controller is created, so that
				// first assignment never renames anything.
				if (this.viewController == null)
					return;

				if (this.viewController.host == null)
					return;

				if (this.viewController.host.multiViewEditor == null)
					return;

				if (this.viewController.host.multiViewEditor.windowFrame == null)
					return;

				// The old name must be read from the frame before SetProperty overwrites it,
				// because the running document table and the rename notification both need it.
				object oldMoniker = null;
				int hr;

				// Rename the document held by the editor window
				this.viewController.host.multiViewEditor.windowFrame.GetProperty((int)__VSFPROPID.VSFPROPID_pszMkDocument, out oldMoniker);
				this.viewController.host.multiViewEditor.windowFrame.SetProperty((int)__VSFPROPID.VSFPROPID_pszMkDocument, this.moniker);

				if (this.viewController.host.multiViewEditor.m_codeView != null)
					this.viewController.host.multiViewEditor.m_codeView.SetUserDataValue(this.moniker);

				// Without the hierarchy service the frame and code view already carry the new
				// name, but the document table and project tracking are not told.
				VirtualProjectHierarchy hierarchy = MireRio.Instance.GetService<VirtualProjectHierarchy>();
				if (hierarchy == null)
					return;

				uint itemId;
				hr = hierarchy.ParseCanonicalName(this.moniker, out itemId);
				// The parsed item ID is passed to RenameDocument below; a failing HRESULT becomes
				// an exception here and stops the rest of the rename.
				ErrorHandler.ThrowOnFailure(hr);

				IVsRunningDocumentTable documentTable = Package.GetGlobalService(typeof(SVsRunningDocumentTable)) as IVsRunningDocumentTable;
				if (documentTable != null)
				{
					hr = documentTable.RenameDocument(oldMoniker.ToString(), this.moniker, new IntPtr(-1), itemId);
					ErrorHandler.ThrowOnFailure(hr);
				}

				IVsTrackProjectDocuments2 trackDocuments = Package.GetGlobalService(typeof(SVsTrackProjectDocuments)) as IVsTrackProjectDocuments2;
				if (trackDocuments == null)
					return;

				hr = trackDocuments.OnAfterRenameFile((IVsProject)hierarchy, oldMoniker.ToString(), this.moniker, VSRENAMEFILEFLAGS.VSRENAMEFILEFLAGS_NoFlags);
				ErrorHandler.ThrowOnFailure(hr);
			}
		} // End of Moniker

		internal System.Collections.ArrayList ListOfTemporaryToolBarItems
		{
			get { return temporaryToolBars; }
		}

		public string FactoryID
		{
			get { return factoryId; }
		}

		public FenveRaFactory Factory
		{
			get { return designerFactory; }
		}

		public string DesignerID
		{
			get { return designerName; }
		}

		protected void ForwardUserData( Object[] param)
		{
			this.ParentDesigner.InvokeDesignerInitializer( param );
		}

		protected ArrayList GetParentDesignerViews()
		{
			return this.ParentDesigner.CollectDesignerViews();
		} // End of GetParentDesignerViews

		protected ArrayList GetParentToolBarItems()
		{
			return this.ParentDesigner.CollectToolBarItems();
		} // End of GetParentToolBarItems

		public FenveRaView CurrentActiveView
		{
			get { return this.currentActiveView; }
			set
			{
				// Stays true when no switch is attempted, so the value is stored even when this
				// designer is not the active one.
				bool isViewSwitching    = true; // Is the view shown

				FenveRaView tempCurrentActiveView = this.currentActiveView;

				// A null assignment means the default view; if that is also null, nothing changes.
				if(value == null)
				{
					value = DefaultView;

					if(value == null)
						return;
				}

				if (FenveRaManager.CurrentActiveDesigner == value.ParentDesigner)
				{
					// ShowView is only called for a real change on the active designer, and its
					// result decides whether the field is updated.
					if (tempCurrentActiveView != value)
					{
						isViewSwitching = this.multiViewEditor.ShowView(value);
					}
				}

				if (isViewSwitching)
				{
					this.currentActiveView = value;
				}

				// Focus goes to whichever view is current afterwards, which is the previous one if
				// ShowView refused the switch.
				this.currentActiveView.Focus();
			} // End of set
		} // End of CurrentActiveView

		internal void InitializeDesigner(string factoryID, 
								string designerID, 
								FenveRaFactory factory, 
								IBM.Data.Tools.IBMObjects.Core targetObject, 
								string connectionXML, 
								object[] userData, 
								string designerTitle,
                                IBMVSCodeGenerator.CodeGeneratorMode mode,
                                string propertyMoniker)
		{
			// The caller's cursor is saved so it can be restored both at the end and before the
			// error box in the view-loading catch.
			Cursor cursor = Cursor.Current;
            
            Cursor.Current = Cursors.WaitCursor;

			this.ParentDesigner.inputObject = targetObject;
			// Cleared again only after the window is opened and the title set.
			this.isInitializing = true;

			this.EnsureCollapsingManager();

			// Keep the factory in the designer
			this.designerFactory = factory;

			// Keeps the designer ID in the designer
			this.designerName = designerID;

			// Store the designer's factory ID
			this.factoryId = factoryID;

			UserData = userData;
			this.DataConnectionXML = connectionXML;

			string localDesignerXMLRootTagName = this.XMLManagerRootTagName;

			// A null or whitespace root tag is replaced by the fixed default, and the result is
			// used for both the XML manager root and the model XPath.
			if (localDesignerXMLRootTagName == null || localDesignerXMLRootTagName.Trim().Length == 0)
			{
				localDesignerXMLRootTagName = "IBM_VS_DESIGNER_ROOT";
			}

			this.XMLManagerRootTagName = localDesignerXMLRootTagName;
			this.ModelDOMXpath = this.XMLManagerRootTagName;
			//Build the Master DOM.
			this.ParentDesigner.CreateTheMasterDOM();

			this.Mode = mode;
			// User data is stored on the designer and then passed to the parent's initializer
			// before the master DOM model is initialized.
			this.ForwardUserData(userData);
			this.ParentDesigner.InitializeMasterDomModelInternal(localDesignerXMLRootTagName);
			this.Moniker = propertyMoniker;
			this.ParentDesigner.InitializeChildrenInternal(this, localDesignerXMLRootTagName);

			// Load the designer views, given as pairs of assemblyName and className
			ArrayList viewTypeNames = this.GetParentDesignerViews();
			// Items are consumed two at a time, so [asm1, cls1, asm2, cls2] yields two views; an
			// odd count throws on the last read, the catch shows the message, and views created
			// before that are kept.
			if (viewTypeNames != null && viewTypeNames.Count > 0)
			{
				int i = 0;
				try
				{
					string assemName;
					string className;
					while (i < viewTypeNames.Count)
					{
						assemName = viewTypeNames[i++] as string;
						className = viewTypeNames[i++] as string;

						CreateDesignerView(assemName, className);
					}
				}
				catch (Exception e)
				{
					Cursor.Current = cursor;
					MessageBox.Show(this, "Either an exception happened in your own internal code during initialization of " +
												"the designer/designer views, or your implementation of GetDesignerViews " +
												"is not returning pairs of assemblyName and className in an ArrayList: " + e.Message,
												CNLS.loadString("NMP_NOT_ENOUGH_PARAM_TITLE"),
												MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}

			// Assigning null makes the first loaded view the default, or leaves the default unset
			// if none loaded.
			this.DefaultView = null;
			this.CurrentActiveView = DefaultView;
			this.ParentDesigner.HandleTheSpecialInternalDesignerViews();

			// The menu bar is hidden while the toolbars are rebuilt and shown again after the
			// context menu is connected.
			if (FenveRaToolBarImp.MenuBar != null && FenveRaToolBarImp.MenuBar.Visible)
			{
				FenveRaToolBarImp.MenuBar.Visible = false;
			}

			// The designer's own activate items come first, then the parent's items are appended
			// after them.
			this.CollectToolBarItems();

			ArrayList parentToolBarItems = this.GetParentToolBarItems();
			if (parentToolBarItems != null)
			{
				// With no view loaded, CollectToolBarItems has not created the list.
				if (this.toolBarItems == null)
					this.toolBarItems = new ArrayList();
				foreach (FenveRaToolBarItem item in parentToolBarItems)
				{
					this.toolBarItems.Add(item);
				}
			}

			base.BuildToolBars(this.toolBarItems);

			this.ParentDesigner.ApplyNLSize();
			this.ParentDesigner.ApplyAccesselize();

			// The controller is created only after the toolbars exist; creating it earlier would
			// let the Moniker setter proceed further.
			this.viewController = new DesignerWindowController(this);

			this.ParentDesigner.SetObject(targetObject);
			SetXML(GetXML());

			this.viewController.OpenDesigner();
			// Pending window messages are processed so the window finishes opening before the
			// title is set and the menus are built.
			Application.DoEvents();

			//Set the titlebar of the designer.
			this.ParentDesigner.DesignerTitle = designerTitle;

			this.isInitializing = false;

			this.BuildContextMenu();
			this.ConnectToUIManager();

			if (FenveRaToolBarImp.MenuBar != null)
			{
				FenveRaToolBarImp.MenuBar.Visible = true;
			}

			try
			{
				// Selects the first temporary toolbar; an empty list or a non-ToolBar entry
				// throws, and the empty catch ignores it.
				ToolBar toolBar = this.ParentDesigner.ListOfTemporaryToolBars[0] as ToolBar;
				toolBar.Select();
			}
			catch {}

			Cursor.Current = cursor;

		} // End of InitializeDesigner

		/// <summary>
		/// Builds one context menu from the toolbar buttons and hands it to every view.
		/// </summary>
		private void BuildContextMenu()
		{
			try
			{
				// One menu is shared by every view; Popup re-syncs the enabled states each time it
				// opens.
				ContextMenu contextMenu = new ContextMenu();
				contextMenu.Popup += new System.EventHandler(OnContextMenu);

				ToolBar toolBar = this.ParentDesigner.ListOfTemporaryToolBars[0] as ToolBar;

				for (int i = 0; i < toolBar.Buttons.Count; i++)
				{
					MenuItem mi = new MenuItem();
					// The menu text is the button tooltip without ampersands, e.g. "&Run" becomes
					// "Run".
					mi.Text = toolBar.Buttons[i].ToolTipText.Replace("&", "");

					// Only this exact English tooltip is swapped for the localized string, on both
					// the menu item and the button.
					if (mi.Text == "Show Script")
					{
						try
						{
							mi.Text = CNLS.loadString("TOOLBAR_SHOW_TOOL_TIP");
							toolBar.Buttons[i].ToolTipText = CNLS.loadString("TOOLBAR_SHOW_TOOL_TIP");
						}
						catch {}
					}

					mi.Enabled = toolBar.Buttons[i].Enabled;
					mi.Click += new System.EventHandler(mi_Click);
					mi.Popup += new System.EventHandler(OnMenuItemPopup);
					// The Tag links the item to its button, and both the click and popup handlers
					// rely on it.
					mi.Tag = toolBar.Buttons[i];
					contextMenu.MenuItems.Add(mi);
				}

				for (int viewIndex = 0; viewIndex < ListOfDesignerViews.Count; viewIndex++)
				{
					FenveRaView view = ListOfDesignerViews[viewIndex] as FenveRaView;

					// The menu goes onto the controls three levels into each view (first child's
					// first child's children); a failure on one control skips only that control.
					for (int controlIndex = 0; controlIndex < view.Controls[0].Controls[0].Controls.Count; controlIndex++)
					{
						try
						{
							view.Controls[0].Controls[0].Controls[controlIndex].ContextMenu = contextMenu;
						}
						catch {}
					}
				}

				IBMVSScriptDesigner scriptDesigner = this.ParentDesigner as IBMVSScriptDesigner;
				scriptDesigner.Viewer.ContextMenu = contextMenu;
			}
			catch {}
		} // End of BuildContextMenu

        private void OnContextMenu(object sender, System.EventArgs e)
        {
            ContextMenu cm = sender as ContextMenu;

            // Enabled states were copied once at build time, so they are refreshed here from each
            // item's button whenever the menu opens.
            for (int i = 0; i < cm.MenuItems.Count; i++)
            {
                MenuItem mi = cm.MenuItems[i];

                ToolBarButton tlbtn = mi.Tag as ToolBarButton;
                mi.Enabled = tlbtn.Enabled;
            }
        }

        private void OnMenuItemPopup(object sender, System.EventArgs e)
        {
        }

        private void mi_Click(object sender, System.EventArgs e)
        {
            MenuItem mi = sender as MenuItem;
            ToolBarButton tb = mi.Tag as ToolBarButton;
            // Routes the menu click through the toolbar click handler, so a menu item and its
            // button run the same code.
            ToolBarButtonClickEventArgs tbce = new ToolBarButtonClickEventArgs(tb);
            toolbar_ButtonClick(this, tbce);
        }

		public override SqlAnalysisEngine SQLAnalyzer
		{
			get { return m_sqlAnalyzer; }
			set
			{
				m_sqlAnalyzer = value;

				// With no designer views the analyzer is only stored; analyzerTargets are not
				// updated in that case either.
				if (this.ListOfDesignerViews == null)
					return;

				if (this.ListOfDesignerViews.Count == 0)
					return;

				foreach (FenveRaView designerView in this.ListOfDesignerViews)
					designerView.SQLAnalyzer = value;

				foreach (FenveRaView designerView in this.analyzerTargets)
					designerView.SQLAnalyzer = value;
			}
		} // End of SqlAnalyzer

		protected override void PostInitialize()
		{
			this.ParentDesigner.ApplyPostInitialize();
		} // End of PostInitialize

		internal void CollectToolBarItems()
		{
			// Each call appends one activate item per non-hidden view and never clears the list,
			// so repeated calls add repeated items.
			if (this.designerViews.Count == 0)
				return;

			if (this.toolBarItems == null)
				this.toolBarItems = new ArrayList();

			FenveRaToolBarItem baseTBI = null;
			foreach (FenveRaView designerView in this.designerViews)
			{
				if (!designerView.Hidden)
				{
					baseTBI = base.CreateActivateToolBarItem(designerView);
					this.toolBarItems.Add(baseTBI);
				}
			}
		} // End of CollectToolBarItems

		public override void ToXML()
		{
			// Nothing is written without a master DOM, and flagged views are skipped.
			if( MasterModelDOM != null )
			{
				foreach(FenveRaView designerView in this.ListOfDesignerViews)
				{
					if(!designerView.IsFlagged)
                        designerView.ToXML();
				} // End of foreach
			}
		} // End of ToXML
		
		public override void FromXML()
		{
			// The master XML should always come back to us, so we can keep updating the rest of the views...
			foreach(FenveRaView designerView in this.ListOfDesignerViews)
			{
				// Unlike ToXML, there is no master DOM check here; flagged views are again
				// skipped.
				if(!designerView.IsFlagged)
					designerView.FromXML();
			} // End of foreach
		} // End of FromXML

		internal void InitializeToolBarItems()
		{
			if (this.toolBarItems != null)
			{
				foreach (FenveRaToolBarItem tbibase in this.toolBarItems)
				{
					// Binds every toolbar item, including those appended from the parent, to the
					// parent designer.
					tbibase.AttachToDesigner(this.ParentDesigner);
				}	
			}
		} // End of InitializeToolBarItems

		internal int CreateDesignerView(string assemblyName, string className)
		{
			FenveRaView newView = null;

			// A blank assembly name falls back to the factory's designer assembly; the class name
			// the factory returns is discarded.
			if (assemblyName == null || assemblyName.Trim().Length == 0)
			{
				string designerClassName;
				Factory.GetDesignerInfo(out assemblyName, out designerClassName);
			}

			try
			{
				newView = HelpTopicLauncher.CreateInstance(className, assemblyName) as FenveRaView;
			}
			catch (Exception e)
			{
				MessageBox.Show(this, e.Message, CNLS.loadString("NMP_NOT_ENOUGH_PARAM_TITLE"), MessageBoxButtons.OK, MessageBoxIcon.Error);
				// On a creation failure, null goes on to AddDesignerView, which turns it into -1.
				newView = null;
			}

			return this.AddDesignerView( newView );
		} //End Function

		/// <summary>
		/// Returns -1 if the view could not be created, the view's id otherwise.
		/// </summary>
		internal int AddDesignerView(FenveRaView dv)
		{
			// If we cannot create a new view, we return -1 to inform that something is wrong            
			if (dv == null)                        
				return -1;

			// The setting is only pushed down when it is off, so a designer without sections turns
			// sections off in its views, while a designer with sections leaves each view's own
			// setting as it is.
			if (!this.UseSections)
			{
				dv.UseSections = this.UseSections;
			}
			
			// The Add index becomes the view's position, which GetDesignerViewAt later uses to
			// find it.
			int index = this.designerViews.Add(dv);
			dv.AttachToDesigner(this.ParentDesigner, index);

			return dv.DesignerViewID; 
		} // End of AddDesignerView

		public override void Activate()
		{
			// A null default makes HandleActiveViewUpdate fall back to the first view.
			SwitchToView(this.DefaultView);
		} // End of Activate

		internal void SwitchToView(FenveRaView viewToActivate)
		{
			HandleActiveViewUpdate(viewToActivate);
		} // End of SwitchToView

		internal FenveRaView CloseDesignerViewAt(int viewID)
		{
			FenveRaView toBeClosedView = this.GetDesignerViewAt(viewID);
			CloseDesignerView(toBeClosedView);

			return toBeClosedView;
		} // End of CloseDesignerViewAt

		internal FenveRaView CloseDesignerView(FenveRaView closingView)
		{
			// Only views in this designer's list are closed; the view is not removed from the
			// list, and the argument is returned either way.
			if (closingView != null && this.designerViews.Contains(closingView))
			{
				closingView.Close();
			}

			return closingView;
		} // End of CloseDesignerView

        internal ArrayList ListOfDesignerViews
        {
            get { return this.designerViews; }
        } // End of ListOfDesignerViews

		internal ArrayList ListOfToolBarItems
		{
			get { return this.toolBarItems; }
		} // End of ListOfToolBarItems

		/// <summary>
		/// Lets every view of the activated designer refresh its data, then repaints them.
		/// </summary>
		internal void ReFreshView()
		{
			foreach (FenveRaView designerView in this.designerViews)
			{
				designerView.RefreshViewData();
				designerView.Refresh();
			}
		} // End of ReFreshView

		internal FenveRaView GetDesignerViewAt(int viewID)
		{
			FenveRaView returnView = null;       

			// IDs at or beyond Count return null, e.g. with two views viewID 2 gives null, and
			// CloseDesignerViewAt then closes nothing.
			if (designerViews.Count > 0 && designerViews.Count > viewID)
			{
                returnView = this.designerViews[viewID] as FenveRaView;
			}

			return returnView;
		} // End of GetDesignerViewAt

		public virtual bool IsCommonCommandValid(FenveRaManager.FenveRaCommonEnum command)
		{
			return this.ParentDesigner.IsCommandValid(command);
		} // End of IsCommonCommandValid

        /// <summary>
        /// Answers the same parent check as IsCommonCommandValid.
        /// </summary>
        public virtual bool IsCommandAvailable(FenveRaManager.FenveRaCommonEnum command)
		{
			return this.ParentDesigner.IsCommandValid(command);

		} // End of IsCommandAvailable

		internal override void OnWindowBeingClosed()
		{
            if (isClosing == true)
                return;

            try
            {
                // Set before any teardown, so a close re-entered while views are closing returns
                // at once.
                isClosing = true;

                // Each stage has its own catch so that a failure in one stage does not skip the
                // stages after it.
                try
                {
                    this.ParentDesigner.RaiseCloseDesigner();
                }
                catch (Exception)
                {
                }

                try
                {
                    foreach (FenveRaView dv in ListOfDesignerViews)
                        dv.Close();
                }
                catch (Exception)
                {
                }

                try
                {
                    foreach (FenveRaToolBarItem tbi in this.ListOfToolBarItems)
                        tbi.Delete();
                }
                catch (Exception)
                {
                }

                // Clean up...
                try
                {
                    ListOfToolBarItems.Clear();
                    ListOfDesignerViews.Clear();
                    FenveRaToolBarImp.DisableAllBuiltInToolBarItems();
                }
                catch (Exception)
                {
                }

                // The designer leaves the manager's cache, and the manager's active-designer slot
                // is cleared only if it points at this designer.
                FenveRaManager.RemoveCachedDesigner(this.ParentDesigner);

                if (FenveRaManager.CurrentActiveDesigner == this.ParentDesigner)
                {
                    FenveRaManager.CurrentActiveDesigner = null;
                }
            }
            catch (Exception)
            {
                return;
            } // End of try - catch
		} // End of OnWindowBeingClosed

		internal override void HandleActiveDesignerViewAndMenue()
		{
			// The Show Script item is updated for this designer before the toolbar items are
			// attached to it.
			FenveRaToolBarImp.UpdateShowScriptItem(this.ParentDesigner);

			InitializeToolBarItems();
		} // End of HandleActiveDesignerViewAndMenue

		/// <summary>
		/// Handle hide..
		/// </summary>
		internal override void HandleDeActivateDesignerViewAndMenue(FenveRaCore parentDesignerBeingActivated)
		{
			// Deactivation only hides this designer's items; it neither deletes nor detaches them.
			if (this.toolBarItems != null && this.toolBarItems.Count != 0)
			{
				foreach (FenveRaToolBarItem tbi in this.toolBarItems)
					tbi.Visible = false;
			}
		} // End of HandleDeActivateDesignerViewAndMenue

		private void HandleActiveViewUpdate(FenveRaView viewToActivate)
		{
			// Both the editor and the controller must exist, so calls made before
			// InitializeDesigner creates the controller do nothing.
			if (this.multiViewEditor == null)
				return;

			if (this.viewController == null)
				return;

			// A null target means the first designer view; with no views, nothing happens.
			if (viewToActivate == null)
			{
				if (this.ListOfDesignerViews.Count == 0)
					return;

				viewToActivate = this.ListOfDesignerViews[0] as FenveRaView;
			}

			// For the active designer the view is shown at once through the CurrentActiveView
			// setter and the title is updated.
			if (viewToActivate.ParentDesigner == FenveRaManager.CurrentActiveDesigner)
			{
				this.CurrentActiveView = viewToActivate;

				this.multiViewEditor.SetDesingerTitle(viewToActivate.DesignerTitle);
			}
			else
			{
				// Otherwise only the field is set, skipping ShowView, and the controller makes
				// sure the window is open.
				this.currentActiveView = viewToActivate;
				this.viewController.EnsureDesignerOpen();
			}
		} // End of HandleActiveViewUpdate

        public FenveRaView DefaultView 
		{ 
			get { return this.defaultView; }
			set
			{
				// Can never set to null...
				if (value == null)
				{
					// When there are no views, a null assignment leaves the previous default in
					// place.
					if (this.ListOfDesignerViews.Count == 0)
						return;

					value = this.ListOfDesignerViews[0] as FenveRaView;
				}

				this.defaultView = value;
			}			
		} // End of DefaultView

		protected override bool OnActivate(object sender, FenveRaActivateEventArgs e)
		{
			// Activation, deactivation and close events are all answered by the parent designer.
			return this.ParentDesigner.HandleActivate(sender, e);
		} // End of OnActivate

		protected override bool OnDeActivate(object sender, FenveRaActivateEventArgs e)
		{
			return this.ParentDesigner.HandleDeActivate(sender, e);
		} // End of OnDeActivate

		protected override void OnClose(object sender, FenveRaCloseEventArgs e)
		{
			this.ParentDesigner.HandleClose(sender, e);
		} // End of OnClose
	}
} // End of namespace IBM.Data.Tools.GUI.Designers
