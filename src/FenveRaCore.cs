/*
 * Hosts a designer surface inside the Visual Studio shell, splitting its child controls into
 * collapsible sections on a collapsing UI manager and tracking each section's ID in a map keyed by
 * control. EnsureCollapsingManager must run before any section is added, because every add, hide,
 * collapse, replace and remove goes through that manager. The designer's command-bar menu and
 * toolbar are found through the DTE automation object by designer GUID, relabelled with localized
 * strings, and mirrored into WinForms toolbars whose buttons forward clicks back to the command
 * bar buttons. When sections are in use, BuildToolBars or RebuildSectionLayout then turns the
 * remaining child controls into sections in TabIndex order. Activation and close notifications run
 * the overridable hooks first and then the listener delegates, and a false from an activate or
 * deactivate step stops the switch.
 */
using Microsoft.VisualStudio.CommandBars;
using C1.Win.C1Sizer;

using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using System.Runtime.InteropServices;

using EnvDTE;

using IBM.Data.Tools;
using IBM.Data.Tools.Utilities;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.Utilities.UI;
using IBM.Data.Tools.IBMObjects;
using ActiproSoftware.SyntaxEditor;

namespace IBM.Data.Tools.GUI.Designers
{
	/// <summary>
	/// Derived designers override the virtual hooks (OnActivate, OnDeActivate, OnClose and the
	/// view/menu handlers), which do nothing here, so the base class adds no behaviour of its own
	/// to a switch or a close.
	/// </summary>
	[GuidAttribute("9C0CD380-C15D-44a2-9E0B-342A26C97937")]
	public class FenveRaCore : IBMVSWidgetManager
	{
		#region Local Definitions
		// toolbar
		internal CommandBar ToolbarMenuBar;
		/// <summary>
		/// ToolbarMenuBar is the designer's command bar toolbar from getPluginToolBar and
		/// DesignerMenuBar its menu bar from getDesignerMenus; both are set by BuildToolBars, and
		/// the menu bar may be null, so it is checked before indexing.
		/// </summary>
		internal CommandBar DesignerMenuBar;
		/// <summary>
		/// ItemButton and MenuItemButton only hold the toolbar and menu controls most recently
		/// visited in BuildToolBars; each pass overwrites them.
		/// </summary>
		internal CommandBarButton ItemButton;
		internal CommandBarButton MenuItemButton;
		/// <summary>
		/// Items passed to BuildToolBars; the nth item supplies the tooltip for the nth toolbar
		/// control (1-based), shifted by one when the first item is skipped for single-view
		/// designers.
		/// </summary>
		internal ArrayList ToolBarItems;

		// global mapping
		static internal Hashtable DesignerBarCache;
		/// <summary>
		/// Static caches shared by every designer instance, keyed by the designer GUID's string
		/// form and created lazily; DesignerBarCache holds toolbars found by getPluginToolBar,
		/// DesignerMenuCache holds menu bars found by getDesignerMenus. Nothing here removes
		/// entries.
		/// </summary>
		static internal Hashtable DesignerMenuCache;

		// delegates
		public delegate void CloseDesignerEventHandler(object sender, FenveRaCloseEventArgs args);
		public delegate void BeforeSaveDesignerEventHandler(object sender, FenveRaCloseEventArgs args);
		/// <summary>
		/// Activate and deactivate handlers return bool, and RaiseSwitchEvents treats false as a
		/// veto. With several subscribers only the last one's return value reaches the caller, as
		/// with any multicast delegate.
		/// </summary>
		public delegate bool ActivateDesignerEventHandler(object sender, FenveRaActivateEventArgs args); 

		// event handlers
		public event CloseDesignerEventHandler OnCloseHandler
		{
			// The accessors forward straight to the private delegate fields, so subscribing
			// through the event and through AddCloseDesignerListener lands in the same invocation
			// list.
			add { this.baseCloseDesingerEventHandler += value; }
			remove { this.baseCloseDesingerEventHandler -= value; }
		}
		public event ActivateDesignerEventHandler OnActivateHandler
		{
			add { this.baseActivateDesingerEventHandler += value; }
			remove { this.baseActivateDesingerEventHandler -= value; }
		}
		public event ActivateDesignerEventHandler OnDeActivateHandler
		{
			add { this.baseDeActivateDesingerEventHandler += value; }
			remove { this.baseDeActivateDesingerEventHandler -= value; }
		}
		/// <summary>
		/// Invocation lists raised by OnWindowBeingClosed, RaiseCloseListeners and
		/// RaiseSwitchEvents; RaiseSwitchEvents reads these fields on the widget being switched,
		/// which may be another instance.
		/// </summary>
		private CloseDesignerEventHandler baseCloseDesingerEventHandler;
		private ActivateDesignerEventHandler baseActivateDesingerEventHandler;
		private ActivateDesignerEventHandler baseDeActivateDesingerEventHandler;
		/// <summary>
		/// Activation toolbar item created for this designer by CreateActivateToolBarItem; the
		/// DesignerTitle setter keeps its tooltip in step with the title.
		/// </summary>
		private FenveRaToolBarItem m_ToolBarItemUsed;

		protected SqlAnalysisEngine m_sqlAnalyzer = null;
		public virtual SqlAnalysisEngine SQLAnalyzer
		{ 
			get { return this.m_sqlAnalyzer; } 
			set { this.m_sqlAnalyzer = value; }
		}
		#endregion

		#region Global static Members
		internal Guid GuiID
		{
			get { return uniqueId; }
		}
		/// <summary>
		/// A fresh GUID is made for each instance when it is constructed.
		/// </summary>
		internal Guid uniqueId = System.Guid.NewGuid();

		internal   bool IsInitialized = true;

		// designer tool bar object for this designer
		internal ToolBar SectionToolBar = null;
		/// <summary>
		/// Receives only controls that are code editors, added by AddSectionWithCustomnization;
		/// RemoveSection drops them again.
		/// </summary>
		internal ArrayList SectionWidgets = new ArrayList();
		/// <summary>
		/// Owning designer. BuildToolBars, RaiseSwitchEvents, OnWindowBeingClosed and
		/// HandleToolBarItemClick read it without a null check, so it has to be set before they
		/// run.
		/// </summary>
		public FenveRa ParentDesigner;
		internal Image ActivateIcon = null;
		/// <summary>
		/// Custom tooltip for the activation button; null or empty lets the tooltip follow
		/// DesignerTitle instead.
		/// </summary>
		public string ToolbarActivateToolTip = null;
		/// <summary>
		/// Backs UseSections; when false, BuildToolBars and RebuildSectionLayout lay out no
		/// sections.
		/// </summary>
		private bool DefaultUseSections = true;
		private string m_title = null;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Maps each section control to the section ID string returned by the collapsing manager.
		/// HideSection, Collapse, RemoveSection and ReplaceSection find the ID here, so the section
		/// toolbar and description panel, added to the manager directly, can't be addressed by
		/// them.
		/// </summary>
		private Hashtable listOfSections = new Hashtable();
		/// <summary>
		/// May be null; DesignerTitle and Close check it, HandleToolBarItemClick reads it directly.
		/// </summary>
		internal MultiViewEditor multiViewEditor;
		/// <summary>
		/// Created by EnsureCollapsingManager and null until then; the section methods use it
		/// without a null check.
		/// </summary>
		internal IBMVSCollapsingControlUIManager collapsingControlManager;
		#endregion

		#region Constructor/Destructor
		public FenveRaCore()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FenveRaCore));
			// 
			// FenveRaCore
			// 
			this.AccessibleDescription = ((string)(resources.GetObject("$this.AccessibleDescription")));
			this.AccessibleName = ((string)(resources.GetObject("$this.AccessibleName")));
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "FenveRaCore";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
		}
		#endregion

		/// <summary>
		/// It is used to set the title of the editor widget.
		/// </summary>
		public virtual string DesignerTitle
		{
			get { return m_title; }
			// Null is stored as a single space, so the getter never returns null after any
			// assignment. The title goes to the multi-view editor when there is one, and to the
			// activation item's tooltip only while the custom tooltip is null or empty. A
			// whitespace-only custom tooltip blocks the update here, whereas
			// CreateActivateToolBarItem trims it and falls back to the title.
			set
			{
				// this check may not be needed as this will never happen but jst to make sure..
				if (value == null)
					value = " ";

				m_title = value;
				if(multiViewEditor != null)
					multiViewEditor.SetDesingerTitle(m_title);
				if (m_ToolBarItemUsed == null)
					return;
				if (this.ToolbarActivateToolTip == null)
					m_ToolBarItemUsed.ToolBarItemToolTip = value;
				else if (this.ToolbarActivateToolTip.Length == 0)
					m_ToolBarItemUsed.ToolBarItemToolTip = value;
			}
		}

		public Image ToolbarActivateImage
		{
			get { return this.ActivateIcon; }
			// Assigning null stores the default designer view image instead; before any assignment
			// the getter still returns null.
			set
			{
				if (value == null)
					value = DesignerGraphics.GetDesignerViewImage();

				this.ActivateIcon = value;
			}
		}

		/// get the sections map
		protected Hashtable ListOfSections
		{
			get
			{
				return this.listOfSections;
			}
		}

		/// <summary>
		/// Section flags come from the widget itself through the two-argument
		/// AddSectionWithCustomnization, not from the caller.
		/// </summary>
		public void AddSection(Control sectionWidget, string name)
		{
			AddSectionWithCustomnization(sectionWidget, name);
		}
		

		/// <summary>
		/// For an IBMVSWidgetCore the flags are written onto the widget first so they stay with it;
		/// any other control only gets them passed along to the section.
		/// </summary>
		public void AddSection(Control sectionWidget, string name, bool sectionlize, bool expandInitially)
		{
			IBMVSWidgetCore widget;

			if (sectionWidget is IBMVSWidgetCore)
			{
				widget = (IBMVSWidgetCore)sectionWidget;
				widget.Sectionlize = sectionlize;
				widget.ExpandInitially = expandInitially;
			}

			AddSectionWithCustomnization(sectionWidget, name, sectionlize, expandInitially);
		}

		/// <summary>
		/// Works out flags and caption before delegating. Plain controls default to sectionlize
		/// true and expandInitially false, widgets use their own flags, and the collapsing manager
		/// itself is ignored so it is never made a section of itself. A blank name becomes the
		/// control's Name for plain controls; for widgets a blank TitleCaption is first replaced by
		/// the widget Name and then used, e.g. a widget named grid1 with caption "  " ends up
		/// captioned grid1.
		/// </summary>
		private void AddSectionWithCustomnization(Control sectionWidget, string name)
		{
			bool sectionlize = true, expandInitially = false;
			IBMVSWidgetCore widget;
			if (sectionWidget is IBMVSCollapsingControlUIManager)
				return;

			widget = sectionWidget as IBMVSWidgetCore;
			if (widget == null)
			{
				if (name == null || name.Trim().Length == 0)
					name = sectionWidget.Name;
			}
			else
			{
				sectionlize = widget.Sectionlize;
				expandInitially = widget.ExpandInitially;

				if (name == null || name.Trim().Length == 0)
				{
					if (widget.TitleCaption == null)
						widget.TitleCaption = widget.Name;
					else if (widget.TitleCaption.Trim().Length == 0)
						widget.TitleCaption = widget.Name;
				
					name = widget.TitleCaption;
				}
			}

			AddSectionWithCustomnization(sectionWidget, name, sectionlize, expandInitially);
		}

		/// <summary>
		/// Code editors are also kept in SectionWidgets. A non-sectionlized control gets a blank
		/// caption and the extra arguments; otherwise the caption is name and the last argument is
		/// the inverse of expandInitially, so expandInitially false passes true.
		/// </summary>
		private void AddSectionWithCustomnization(Control sectionWidget, string name, bool sectionlize, bool expandInitially)
		{
			string sectionId = null;
			IBMVSIDECodeEditor codeEditor;

			// try simple cast of code editors for embedded toolbars
			codeEditor = sectionWidget as IBMVSIDECodeEditor;
			if(codeEditor != null)
				SectionWidgets.Add(codeEditor);

			// add the control on our collapsing ui manager for snap management
			if (sectionlize == false)
				collapsingControlManager.AddSection(" ", sectionWidget, out sectionId, true, null);
			else
				this.collapsingControlManager.AddSection(name, sectionWidget, out sectionId, !expandInitially);
			// Hashtable.Add throws ArgumentException if the same control is added twice, and at
			// that point the manager has already taken the control a second time.
			this.listOfSections.Add(sectionWidget, sectionId);

			// For a control that is not an IBMVSWidgetCore the as-cast yields null and the
			// assignment throws NullReferenceException, which the catch absorbs.
			try
			{
				// it could have either sectionlized on its own or not
				IBMVSWidgetCore widget = sectionWidget as IBMVSWidgetCore;
				// wire the widget's button with our UI manager
				widget.CollapseExpandButton = this.collapsingControlManager.CollapseExpandButton;
			}
			catch(Exception)
			{
				// some of the controls added like tab seq widget does not have the sectionlize,
				// we dont want it to be stopped
			}
		}

		/// <summary>
		/// Does nothing for null or for a control never added as a section; otherwise the inverse
		/// of hide is passed as the visible flag.
		/// </summary>
		public void HideSection(bool hide, Control widget)
		{
			string sectionId;

			if (widget == null)
				return;
		
			if (this.listOfSections.Contains(widget) )
			{
				sectionId = this.listOfSections[widget] as string;
				this.collapsingControlManager.SetSectionVisible(!hide, sectionId);
			}
		}

		public void AddSection(Control sectionWidget)
		{
			AddSection(sectionWidget, null);
		}


		/// <summary>
		/// The section is removed from the manager, then from the map, and from SectionWidgets when
		/// it is a code editor kept there. Controls that are not sections are ignored.
		/// </summary>
		public void RemoveSection(Control sectionWidget)
		{
		    string sectionId = null;
			// remove from controls map
			if (ListOfSections.Contains(sectionWidget))
			{
				sectionId = this.listOfSections[sectionWidget] as string;
				this.collapsingControlManager.RemoveSection(sectionId);
				this.listOfSections.Remove(sectionWidget);

				if (SectionWidgets.Count > 0 && SectionWidgets.Contains(sectionWidget))
					SectionWidgets.Remove(sectionWidget);
			}
		}

		/// <summary>
		/// Swaps a section's content while keeping its section ID, so it keeps its place in the
		/// manager, and re-keys the map entry from the old control to the new one. Returns early
		/// when the old control is null or not a section. The caption comes from the new control:
		/// its TitleCaption when it is an IBMVSWidgetManager, otherwise its Text. The new control
		/// must be non-null, since its members are read unguarded.
		/// </summary>
		public void ReplaceSection(Control oldSectionWidget, Control newSectionWidget)
		{
		    string sectionId = null, caption = "";	
			IBMVSWidgetManager oldManager = null, newManager = null;

			if (oldSectionWidget == null || !listOfSections.Contains(oldSectionWidget))
				return;

			oldManager = oldSectionWidget as IBMVSWidgetManager;

			if (oldManager != null)
				caption = oldManager.TitleCaption;
			else
				caption =  oldSectionWidget.Text;

			newManager = newSectionWidget as IBMVSWidgetManager;

			if (newManager != null)
			{
				caption = newManager.TitleCaption;
			}
			else
			{
				caption = newSectionWidget.Text;
			}
			sectionId = this.listOfSections[oldSectionWidget] as string;
			this.collapsingControlManager.ReplaceSectionContent(sectionId, caption, newSectionWidget);
			listOfSections.Remove(oldSectionWidget);
			listOfSections.Add(newSectionWidget, sectionId);
		}


		protected virtual void OnDrag(object sender, IBMVSDragDropEventArgs args)
		{
			// do nothing here
		}

		protected virtual void OnDrop(object sender, IBMVSDragDropEventArgs args)
		{
			// nothing is required here
		}

		/// <summary>
		/// Subscribes one listener to close, activate and deactivate together;
		/// RemoveDesignerListeners undoes it. Each helper ignores a null listener.
		/// </summary>
		public virtual void AddDesignerListeners(FenveRaListener listener)
		{
			AddCloseDesignerListener(listener);
			AddActivateDesignerListener(listener);
			AddDeActivateDesignerListener(listener);
		}
		public virtual void RemoveDesignerListeners(FenveRaListener listener)
		{
			RemoveCloseDesignerListener(listener);
			RemoveActivateDesignerListener(listener);
			RemoveDeActivateDesignerListener(listener);
		}

		public void AddCloseDesignerListener(FenveRaListener listener)
		{
			if (listener != null)
			{
				this.baseCloseDesingerEventHandler +=new CloseDesignerEventHandler(listener.CloseDesigner);
			}
		}

		public void AddActivateDesignerListener(FenveRaListener listener)
		{
			if (listener != null)
			{
				this.baseActivateDesingerEventHandler += new ActivateDesignerEventHandler(listener.ActivateDesigner);
			}
		}

		public void AddDeActivateDesignerListener(FenveRaListener listener)
		{
			if (listener != null)
			{
				this.baseDeActivateDesingerEventHandler += new ActivateDesignerEventHandler(listener.DeActivateDesigner);
			}
		}


		/// <summary>
		/// Delegate removal matches on target and method, so a newly created delegate for the same
		/// listener method removes the one added earlier; removing a listener that was never added
		/// changes nothing.
		/// </summary>
		public void RemoveCloseDesignerListener(FenveRaListener listener)
		{
			
			if (listener != null)
			{
				this.baseCloseDesingerEventHandler -= new CloseDesignerEventHandler(listener.CloseDesigner);
			}
		}

		public void RemoveActivateDesignerListener(FenveRaListener listener)
		{
	
			if (listener != null)
			{
				this.baseActivateDesingerEventHandler -= new ActivateDesignerEventHandler(listener.ActivateDesigner);
			}
		}


		public void RemoveDeActivateDesignerListener(FenveRaListener listener)
		{
			if (listener != null)
			{
				this.baseDeActivateDesingerEventHandler -= new ActivateDesignerEventHandler(listener.DeActivateDesigner);
			}
		}

		/// <summary>
		/// Default hooks return true, so the base class never blocks activation or deactivation
		/// itself.
		/// </summary>
		protected virtual bool OnActivate(object sender, FenveRaActivateEventArgs args)
		{
			// do nothing here
			return true;

		}

		protected virtual bool OnDeActivate(object sender, FenveRaActivateEventArgs args)
		{
			// do nothing here
			return true;

		}


		protected virtual void OnClose(object sender, FenveRaCloseEventArgs args)
		{
			// do nothing here
		}

		public virtual void Activate()
		{
		}

		/// <summary>
		/// Passes the parent's dirty state, cast to an unsigned number, to the editor frame's
		/// CloseFrame; with no parent 0 is passed. Without a multi-view editor nothing is closed.
		/// </summary>
		public virtual void Close()
		{
			uint saveOption;
			if (ParentDesigner != null)
				saveOption = (uint)ParentDesigner.IsDesignerDirty();
			else
				saveOption = 0;

			if (multiViewEditor == null)
				return;
			
			multiViewEditor.m_editorFrame.CloseFrame(saveOption);
		}

		internal virtual void HandleActiveDesignerViewAndMenue()
		{
			// nothing to be done here for now
		}
		internal virtual void HandleDeActivateDesignerViewAndMenue(FenveRaCore gotFocusWidget)
		{
		}

		/// <summary>
		/// The closing view is this object when it is a FenveRaView, otherwise the parent's current
		/// active view. OnClose runs before the listeners, so a derived designer handles the close
		/// before any subscriber does.
		/// </summary>
		internal virtual void OnWindowBeingClosed()
		{
			FenveRaCloseEventArgs args = new FenveRaCloseEventArgs(ParentDesigner);
			args.ClosingView = this as FenveRaView;

			if (args.ClosingView == null)
				args.ClosingView = ParentDesigner.CurrentActiveView;

			// first inform base class
			OnClose(this, args);

			if (baseCloseDesingerEventHandler != null) 
				baseCloseDesingerEventHandler(this, args);
		}

		/// <summary>
		/// Raises the listeners added with AddCloseDesignerListener.
		/// </summary>
		internal void RaiseCloseListeners(object sender, FenveRaCloseEventArgs args)
		{
			// Unlike OnWindowBeingClosed this skips OnClose and passes the caller's sender and
			// args through unchanged.
			if (baseCloseDesingerEventHandler != null)
				baseCloseDesingerEventHandler(sender, args);
		}

		/// <summary>
		/// The second argument is the widget losing focus and is treated as the deactivated one.
		/// This variant leaves views and menus alone; CanSwitchDesignersStrict also runs the view
		/// and menu handlers.
		/// </summary>
		internal bool CanSwitchDesigners(FenveRaCore designerWidgetBeingActivated, FenveRaCore gotFocusWidget)
		{
			return this.RaiseSwitchEvents(designerWidgetBeingActivated, gotFocusWidget, false);
		}

		internal bool CanSwitchDesignersStrict(FenveRaCore designerWidgetBeingActivated, FenveRaCore gotFocusWidget)
		{
			return this.RaiseSwitchEvents(designerWidgetBeingActivated, gotFocusWidget, true);
		}

		/// <summary>
		/// Order: the deactivated widget's OnDeActivate, its deactivate listeners and, when
		/// handleViewAndMenus is set, its view/menu teardown; then the activated widget's
		/// OnActivate, view/menu setup and activate listeners. Any false stops the chain and is
		/// returned, and steps already run are not undone. Deactivation is skipped when there is no
		/// deactivated widget or it is the activated one, so switching A to A only runs A's
		/// activation steps. A null activated widget returns true after deactivation.
		/// </summary>
		private bool RaiseSwitchEvents(FenveRaCore activatedWidget, FenveRaCore deactivatedWidget, bool handleViewAndMenus)
		{
			FenveRaActivateEventArgs args = new FenveRaActivateEventArgs(ParentDesigner);
			args.ActivatedDesignerView = activatedWidget as FenveRaView;
			args.DeActivatedDesignerView = deactivatedWidget as FenveRaView;

			if (deactivatedWidget != null && deactivatedWidget != activatedWidget)
			{
				if (!deactivatedWidget.OnDeActivate(this, args))
					return false;

				// Listeners receive the deactivated widget as sender, while OnDeActivate above
				// receives this object.
				if (deactivatedWidget.baseDeActivateDesingerEventHandler != null)
					if(!deactivatedWidget.baseDeActivateDesingerEventHandler(deactivatedWidget, args))     
						return false;

				if (handleViewAndMenus)
					deactivatedWidget.HandleDeActivateDesignerViewAndMenue(activatedWidget);
			}

			if (activatedWidget == null)
				return true;

			if (activatedWidget.OnActivate(this, args) == false)
				return false;

			if (handleViewAndMenus)
				activatedWidget.HandleActiveDesignerViewAndMenue();

			if (activatedWidget.baseActivateDesingerEventHandler != null)
				return activatedWidget.baseActivateDesingerEventHandler(activatedWidget, args);

			return true;
		}

		public virtual bool UseSections
		{
			get { return DefaultUseSections; }
			set { DefaultUseSections = value; }
		}
		
		// called when the item is selected on the tool bar - used to save the designer content
		public void toolbar_ButtonClick(object sender,System.Windows.Forms.ToolBarButtonClickEventArgs e) 
		{
			// A button tagged with the string Save calls the parent's save callback, which needs
			// the parent to be an IBMVSScriptDesigner. Other buttons carry the two-element array
			// built in BuildToolBars, and the main toolbar button at index 0 is passed to
			// MireRio.toolBarItem_Click. Any exception, including one from a null Tag, ends the
			// handler without a message.
			try
			{
				if(e.Button.Tag.ToString().Equals("Save"))
				{
					IBMVSScriptDesigner scriptDesigner = (IBMVSScriptDesigner)ParentDesigner;
					scriptDesigner.FileSaveMenuActionCallBack();
				}
				else
				{
					object[] refButtons = (e.Button.Tag as object[]);
					if(refButtons != null)
					{
						CommandBarButton newRefButton = refButtons[0] as CommandBarButton;
						bool handled = false;
						MireRio.toolBarItem_Click(newRefButton, ref handled);
					}
				}
			}
			catch{return;}		
		}
		
		/// <summary>
		/// The DTE comes from DesignerWindowController.dte, falling back to MireRio.Instance.Dte;
		/// with neither, null is returned. A top-level entry of the main menu bar is matched by
		/// caption with access-key ampersands removed, so &amp;Tools matches Tools. Its submenu
		/// CommandBar is read through a late-bound property call, one of its controls is enabled,
		/// and the bar is returned; no match or any exception gives null.
		/// </summary>
		public static CommandBar getDesignerArbitaryMenus(string toolbarName)
		{
			_DTE DTE = null;
			DTE = DesignerWindowController.dte;
			if(DTE == null)
				DTE = MireRio.Instance.Dte;
			if(DTE == null)
				return null;

			try{
				CommandBars _commandBars = DTE.CommandBars as CommandBars;

				IEnumerator commBarEnum = _commandBars.GetEnumerator();

				CommandBar mainMenuBar = _commandBars["Menubar"];
				IEnumerator commM = mainMenuBar.Controls.GetEnumerator();


				CommandBar bar = null;
				CommandBarControl mainCommandBarControl;

				try 
				{
					while (commM.MoveNext()) 
					{
						mainCommandBarControl = (CommandBarControl) commM.Current;
						if (mainCommandBarControl.Caption.Replace("&","").Equals(toolbarName)) 
						{
							Microsoft.VisualStudio.CommandBars.CommandBar tempBar = (Microsoft.VisualStudio.CommandBars.CommandBar) mainCommandBarControl.GetType().InvokeMember("CommandBar", System.Reflection.BindingFlags.GetProperty|System.Reflection.BindingFlags.Instance|System.Reflection.BindingFlags.Public, null, mainCommandBarControl, null);
							// Command bar controls are indexed from 1, so this is the tenth
							// control; a shorter bar throws and the catch returns null.
							Microsoft.VisualStudio.CommandBars.CommandBarButton refButton = (Microsoft.VisualStudio.CommandBars.CommandBarButton)(tempBar.Controls[10]);
							refButton.Enabled = true;
							return tempBar;
						}
					}
				} 
				catch
				{
					return null;
				}
				return bar;
			}
			catch(Exception)
			{
				return null;
			}
		}
		/// <summary>
		/// Maps the designer GUID to an English menu name and a localized caption. A cached bar for
		/// that GUID is returned before the DTE is consulted; a null cache entry falls through to a
		/// fresh search. The GUID string must parse, since the Guid constructor throws
		/// FormatException before any try block.
		/// </summary>
		public static CommandBar getDesignerMenus(string guid)
		{
			_DTE DTE = null;
			string fullCaption ="";
			string viewName = "";
			Guid designerGuid = new Guid(guid);
			CommandBar barClone = null;
			if(designerGuid == EditorGuids.TableDesignerGuid)
			{
				viewName = "IBM Table Designer";
				fullCaption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidTableDesigner");
			}
			else if(designerGuid == EditorGuids.ViewDesignerGuid)
			{
				viewName = "IBM View Designer";
				fullCaption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidViewDesigner");
			}
			else if(designerGuid == EditorGuids.ProcedureDesignerGuid)
			{
				viewName = "IBM Procedure Designer";
				fullCaption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidProcedureDesigner");
			}
			else if(designerGuid == EditorGuids.DataDesignerGuid)
			{
				viewName = "IBM Data Designer";
				fullCaption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidDataViewDesigner");
			}
			else if(designerGuid == EditorGuids.ScriptDesignerGuid)
			{
				viewName = "IBM Script Designer";
				fullCaption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidScriptDesigner");
			}
			else if(designerGuid == EditorGuids.OleDbTableFunctionDesignerGuid)
			{
				viewName = "IBM OLE DB Table Function Designer";
				fullCaption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidOLEDBTableFnDesigner");
			}
			else if(designerGuid == EditorGuids.WebServiceFunctionDesignerGuid)
			{
				viewName = "IBM Web Service Function Designer";
				fullCaption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("WSFunctionMenuBar");
			}
			else if(designerGuid == EditorGuids.FunctionDesignerGuid)
			{
				viewName = "IBM Function Designer";
				fullCaption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidFnDesigner");
			}
			else if(designerGuid == EditorGuids.DataWebServiceDesignerGuid)
			{
				viewName = "IBM Data Web Service Designer";
				fullCaption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidDWSDesigner");
			}
			else if(designerGuid == EditorGuids.CmdConsoleDesignerGuid)
			{
				viewName = "IBM CmdConsole Designer";
				fullCaption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidCmdConsoleDesigner");
			}

			// The cache is created on first use here, so that first call always goes on to search
			// the menu bar.
			if (DesignerMenuCache == null)
				DesignerMenuCache = new Hashtable();
			else if (DesignerMenuCache.Contains(designerGuid.ToString()))
			{
				try
				{
					barClone = DesignerMenuCache[designerGuid.ToString()] as CommandBar;
					if(barClone != null)
						return barClone;
				}
				catch {}
			}

			DTE = DesignerWindowController.dte;
			if(DTE == null)
				DTE = MireRio.Instance.Dte;
			if(DTE == null)
				return null;

			try{
				CommandBars _commandBars = DTE.CommandBars as CommandBars;
		
				IEnumerator commBarEnum = _commandBars.GetEnumerator();
		
				CommandBar mainMenuBar = _commandBars["Menubar"];
				IEnumerator commM = mainMenuBar.Controls.GetEnumerator();
		
		
				CommandBarControl mainCommandBarControl;
		
				try {
					while (commM.MoveNext()) {
						mainCommandBarControl = (CommandBarControl) commM.Current;
						// Matches the English view name, the exact localized caption, or a caption
						// that contains it. The caption is then set to the localized text, so
						// later lookups match on that. A GUID with no case leaves both names
						// empty and matches no menu.
						if (fullCaption.Length > 0
							&& (mainCommandBarControl.Caption.Replace("&","").Equals(viewName)
							|| mainCommandBarControl.Caption.Equals(fullCaption)
							|| mainCommandBarControl.Caption.IndexOf(fullCaption) > -1)) {
							Microsoft.VisualStudio.CommandBars.CommandBar tempBar = (Microsoft.VisualStudio.CommandBars.CommandBar) mainCommandBarControl.GetType().InvokeMember("CommandBar", System.Reflection.BindingFlags.GetProperty|System.Reflection.BindingFlags.Instance|System.Reflection.BindingFlags.Public, null, mainCommandBarControl, null);
							mainCommandBarControl.Caption = fullCaption;
							// Hashtable.Add throws on a duplicate key, for example when the same
							// GUID was cached first by another call; the catch lets the bar be
							// returned either way.
							try {DesignerMenuCache.Add(designerGuid.ToString(),tempBar);}
							catch {}
							return tempBar;
						}												
					}
				} 
				catch
				{
					return null;
				}
			}
			catch(Exception)
			{
				return null;
			}
			return null;
		}
		/// <summary>
		/// Finds the designer's toolbar among all command bars by its fixed Name, not by a caption.
		/// The names mostly match the menu names in getDesignerMenus, but the script designer's
		/// toolbar has a different name and the XML schema repository has a toolbar but no menu. An
		/// unknown GUID leaves the name empty and the search compares it with each bar's Name.
		/// Cache use follows getDesignerMenus; a failure outside the inner search shows a message
		/// box and returns null.
		/// </summary>
		private CommandBar getPluginToolBar(string guid)
		{
			_DTE DTE = null;
			Microsoft.VisualStudio.CommandBars.CommandBar bar = null;
			Guid designerGuid = new Guid(guid);
			string fullCaption="";
			// compare GUID's here, not strings
			if(designerGuid == EditorGuids.TableDesignerGuid)
			{
				fullCaption = "IBM Table Designer";
			}
			else if(designerGuid == EditorGuids.ViewDesignerGuid)
			{
				fullCaption = "IBM View Designer";
			}
			else if(designerGuid == EditorGuids.ProcedureDesignerGuid)
			{
				fullCaption = "IBM Procedure Designer";
			}
			else if(designerGuid == EditorGuids.DataDesignerGuid)
			{
				fullCaption = "IBM Data Designer";
			}
			else if(designerGuid == EditorGuids.ScriptDesignerGuid)
			{
				fullCaption = "IBM Script View Designer";
			}
			else if(designerGuid == EditorGuids.XmlSchemaRepositoryGuid)
			{
				fullCaption = "IBM XML Schema Repository";
			}	
			else if(designerGuid == EditorGuids.OleDbTableFunctionDesignerGuid)
			{
				fullCaption = "IBM OLE DB Table Function Designer";
			}
			else if(designerGuid == EditorGuids.WebServiceFunctionDesignerGuid)
			{
				fullCaption = "IBM Web Service Function Designer";
			}			
			else if(designerGuid == EditorGuids.FunctionDesignerGuid)
			{
				fullCaption = "IBM Function Designer";
			}
			else if(designerGuid == EditorGuids.DataWebServiceDesignerGuid)
			{
				fullCaption = "IBM Data Web Service Designer";
			}
			else if(designerGuid == EditorGuids.CmdConsoleDesignerGuid)
			{
				fullCaption = "IBM CmdConsole Designer";
			}

			if (DesignerBarCache == null)
				DesignerBarCache = new Hashtable();
			else if (DesignerBarCache.Contains(designerGuid.ToString()))
			{
				try
				{
					CommandBar cachedBar = DesignerBarCache[designerGuid.ToString()] as CommandBar;
					if (cachedBar != null)
						return cachedBar;
				}
				catch {}
			}

			DTE = DesignerWindowController.dte;
			if(DTE == null)
				DTE = MireRio.Instance.Dte;
			if(DTE == null)
				return null;

			try{
				CommandBars _commandBars = DTE.CommandBars as CommandBars;

				try {
					IEnumerator commBarEnum = _commandBars.GetEnumerator();

					while (commBarEnum.MoveNext()) {
						Microsoft.VisualStudio.CommandBars.CommandBar tempBar = (Microsoft.VisualStudio.CommandBars.CommandBar) commBarEnum.Current;
						if (tempBar != null && tempBar.Name == fullCaption) {
							bar = tempBar;
							try {DesignerBarCache.Add(designerGuid.ToString(),tempBar);}
							catch {}
							return bar;
						}												
					}
				} 
				catch
				{
					return null;
				}
			}catch(Exception e)
			{MessageBox.Show("Error creating IBM Designer Tool Bar:" + e.Message);}
			return bar;
		}

		/// <summary>
		/// Relabels the designer's menu entries by 1-based position with localized strings, the set
		/// chosen by ParentDesigner.FactoryID; for the table designer entries 1 to 8 run from
		/// column view to show script and toolbar button 8 gets the show-script tooltip. The whole
		/// body sits in one try, so a missing position, a null menu bar or an unparsable factory ID
		/// stops relabelling there, keeping earlier captions. Toolbar tooltips have their own try
		/// so they can't abort the rest. Designers without a branch keep their captions.
		/// </summary>
		private void buildDesignerLookAndFeel(CommandBar menuBar, CommandBar toolBar)
		{
			try
			{
				Guid toCompareWith = new Guid(this.ParentDesigner.FactoryID);
				if(toCompareWith == EditorGuids.TableDesignerGuid)
				{
					menuBar.Controls[1].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidTableColumnView");
					menuBar.Controls[2].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidTableKeys");
					menuBar.Controls[3].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidTableIndexes");
					menuBar.Controls[4].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidTableXmlIndexes");
					menuBar.Controls[5].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidTableCheckConstraints");
					menuBar.Controls[6].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidTableTriggers");
					menuBar.Controls[7].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidTablePrivileges");
					menuBar.Controls[8].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidTableShowScript");
					try
					{
						toolBar.Controls[8].TooltipText = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidTableShowScript");
					}
					catch{}
				}
				else if(toCompareWith == EditorGuids.WebServiceFunctionDesignerGuid)
				{
					try
					{
						menuBar.Controls[1].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("WSFunctionIdentificationView");
						menuBar.Controls[2].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("AUTHORIZATIONVIEW_TITLE");
						menuBar.Controls[3].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("DES_GENERATED_SCRIPT");
					}
					catch{}
				}
				else if(toCompareWith == EditorGuids.ViewDesignerGuid)
				{
					menuBar.Controls[1].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidView");
					menuBar.Controls[2].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidViewTrigger");
					menuBar.Controls[3].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidViewPrivileges");
					menuBar.Controls[4].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidViewExecuteSQL");
					menuBar.Controls[5].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidViewCheckSyntax");
					menuBar.Controls[6].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidViewShowScript");
					try
					{
						toolBar.Controls[6].TooltipText = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidViewShowScript");
					}
					catch{}
				}
				else if(toCompareWith == EditorGuids.ProcedureDesignerGuid)
				{
					menuBar.Controls[1].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidProcedure");
					menuBar.Controls[2].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidProcedurePrivileges");
					menuBar.Controls[3].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidProcedurExecute");
					menuBar.Controls[4].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidProcedurreStepInto");
					menuBar.Controls[5].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidViewCheckSyntax");
					menuBar.Controls[6].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidProcedureShowScript");
					try
					{
						toolBar.Controls[6].TooltipText = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidProcedureShowScript");
					}
					catch{}
				}
				else if (toCompareWith == EditorGuids.DataDesignerGuid)
				{
					menuBar.Controls[1].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidDataViewImport");
					menuBar.Controls[2].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidDataViewExport");
					menuBar.Controls[3].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidDataViweRefresh");
				}
				else if (toCompareWith == EditorGuids.OleDbTableFunctionDesignerGuid)
				{
					menuBar.Controls[1].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("OLEDB_FN_VIEW");
					menuBar.Controls[2].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("OLEDB_FN_DATA_VIEW");
					menuBar.Controls[3].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidOLEDBTableFnPrivileges");
					menuBar.Controls[4].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidOLEDBTableFnShowScript");
				}
				else if(toCompareWith == EditorGuids.FunctionDesignerGuid)
				{
					menuBar.Controls[1].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidFnView");
					menuBar.Controls[2].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidFnPrivileges");
					menuBar.Controls[3].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidFunctionRun");
					menuBar.Controls[4].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidViewCheckSyntax");
					menuBar.Controls[5].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidFnShowScript");
					try
					{
						toolBar.Controls[3].TooltipText = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidFunctionRun");
					}
					catch{}
					try
					{
						toolBar.Controls[4].TooltipText = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidViewCheckSyntax");
					}
					catch{}
					try
					{
						toolBar.Controls[5].TooltipText = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidFnShowScript");
					}
					catch{}
				}
				else if(toCompareWith == EditorGuids.DataWebServiceDesignerGuid)
				{
					menuBar.Controls[1].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidDataWebSvceInfoView");
					menuBar.Controls[2].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidWebServiceRun");
					menuBar.Controls[3].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidWebSvceShowScript");
				}
				else if (toCompareWith == EditorGuids.ScriptDesignerGuid)
				{
					menuBar.Controls[1].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidScriptViewExecute");
					menuBar.Controls[2].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidViewCheckSyntax");
				}
				else if (toCompareWith == EditorGuids.CmdConsoleDesignerGuid)
				{
					menuBar.Controls[1].Caption = IBM.Data.Tools.Utilities.Common.CNLS.loadString("cmdidCmdConsoleExecute");
				}
			}catch{}	
		}
		/// <summary>
		/// Skipped entirely in test mode. If the plugin toolbar is not found, every temporary
		/// WinForms toolbar of the parent is hidden and nothing else happens. Otherwise the menu is
		/// found and relabelled, the toolbar is docked at the top in row 1 and the items are
		/// stored; with UseSections false the method stops there, before tooltips, mirrored
		/// toolbars or sections. Any exception after that ends the build silently, keeping whatever
		/// was already done.
		/// </summary>
		internal void BuildToolBars(ArrayList listOfToolBarItems)
		{
			if (FenveRaManager.TestMode)
				return;

			int index = 1;
			bool hasShowScript;
			SortedList sortedSections;
			int viewIndex;
			int imageIndex;
			bool found;
			FenveRaDescriptionPanel descriptionPanel;
			string sectionId;

			if (DesignerBarCache == null)
				DesignerBarCache = new Hashtable();
			if (DesignerMenuCache == null)
				DesignerMenuCache = new Hashtable();

			hasShowScript = true;
			ToolbarMenuBar = this.getPluginToolBar(ParentDesigner.FactoryID);

			if (ToolbarMenuBar == null)
			{
				foreach (ToolBar temporaryToolBar in ParentDesigner.ListOfTemporaryToolBars)
					temporaryToolBar.Visible = false;
				return;
			}

			DesignerMenuBar = getDesignerMenus(ParentDesigner.FactoryID);
			this.buildDesignerLookAndFeel(DesignerMenuBar, ToolbarMenuBar);

			// finally place them in a particular row and position accordingly
			ToolbarMenuBar.Position = MsoBarPosition.msoBarTop;
			ToolbarMenuBar.RowIndex = 1;

			ToolBarItems = listOfToolBarItems;

			if (!UseSections)
				return;

			sortedSections = new SortedList();

			if (ToolBarItems == null)
				return;

			viewIndex = 1;
			try
			{
				foreach (FenveRaToolBarItem toolBarItem in ToolBarItems)
				{
					// With a single designer view, except for the data web service designer
					// recognized by its type name, the first item is skipped without advancing
					// index, so the second item's tooltip goes to control 1, the third to control
					// 2, and so on. viewIndex only grows here, so at most one item is skipped.
					if (ParentDesigner.ListOfDesignerViews.Count == 1
						&& !ParentDesigner.ToString().Equals("IBM.Data.Tools.GUI.Designers.DWS.DataWebSvceDesigner")
						&& viewIndex == 1)
					{
						viewIndex++;
						continue;
					}

					this.ItemButton = ToolbarMenuBar.Controls[index] as CommandBarButton;
					try
					{
						if (this.DesignerMenuBar != null)
							this.MenuItemButton = DesignerMenuBar.Controls[index] as CommandBarButton;
					}
					catch (Exception) {}

					// callback for the designer to set tool tips accordingly
					this.ItemButton.TooltipText = toolBarItem.ToolBarItemToolTip;
					index++;
				}

				// With several views the control right after the items is the show-script button,
				// and its Tag marks it. If that position doesn't exist the indexing or the Tag
				// assignment throws and hasShowScript becomes false, which also leaves its image
				// out of the lists below.
				if (ParentDesigner.ListOfDesignerViews.Count > 1)
				{
					this.ItemButton = null;
					try
					{
						this.ItemButton = ToolbarMenuBar.Controls[index] as CommandBarButton;
						if (this.DesignerMenuBar != null)
							this.MenuItemButton = DesignerMenuBar.Controls[index] as CommandBarButton;
						// show script pattern is always hard coded and cannot be customized
						this.ItemButton.Tag = "showscript";
					}
					catch (Exception)
					{
						hasShowScript = false;
					}
				}

				if (ToolbarMenuBar != null)
					ToolbarMenuBar.Protection = MsoBarProtection.msoBarNoCustomize;

				imageIndex = 0;
				found = false;
				// Each temporary toolbar gets its own ImageList: the images of items whose tooltip
				// equals some main toolbar button's tooltip, in item order, then the show-script
				// image. A matched item without an image adds nothing, which shifts the images
				// after it.
				foreach (ToolBar temporaryToolBar in ParentDesigner.ListOfTemporaryToolBars)
				{
					ImageList il = new ImageList();
					foreach (FenveRaToolBarItem toolBarItem in ToolBarItems)
					{
						for (int buttonIndex = 1; buttonIndex <= ToolbarMenuBar.Controls.Count; buttonIndex++)
						{
							CommandBarButton refButton = ToolbarMenuBar.Controls[buttonIndex] as CommandBarButton;
							if (refButton.TooltipText.Equals(toolBarItem.ToolBarItemToolTip))
							{
								found = true;
								break;
							}
						}

						// found is reset after each matched item, so an item only gets its image
						// when its own tooltip matched.
						if (!found)
							continue;

						il.ColorDepth = ColorDepth.Depth32Bit;
						il.TransparentColor = Color.Gray;
						if (toolBarItem.ToolBarItemImage != null)
							il.Images.Add(toolBarItem.ToolBarItemImage);
						found = false;
					}

					if (hasShowScript)
						il.Images.Add(FenveRaToolBarImp.m_showScript.ToolBarItemImage);

					imageIndex = 0;
					temporaryToolBar.ImageList = il;
					// The click handler is attached to each temporary toolbar here.
					temporaryToolBar.ButtonClick +=new ToolBarButtonClickEventHandler(this.toolbar_ButtonClick);

					// One WinForms button is made per main toolbar control, with image indices
					// counting up in control order: three controls give 0, 1 and 2 however many
					// images were added. The Tag array pairs the main button with the menu button
					// at the same position for toolbar_ButtonClick.
					for (int buttonIndex = 1; buttonIndex <= ToolbarMenuBar.Controls.Count; buttonIndex++)
					{
						CommandBarButton refMainButton = ToolbarMenuBar.Controls[buttonIndex] as CommandBarButton;
						// Both bars are indexed in step. A menu bar with fewer controls throws
						// here, and the outer catch stops the build; without a designer menu the
						// second button is null.
						CommandBarButton refSecondButton = DesignerMenuBar == null ? null : DesignerMenuBar.Controls[buttonIndex] as CommandBarButton;

						ToolBarButton toolButton = new ToolBarButton();
						toolButton.ToolTipText = refMainButton.TooltipText;
						toolButton.ImageIndex = imageIndex;
						object[] refButtons = new object[2];
						refButtons[0] = refMainButton;
						refButtons[1] = refSecondButton;
						toolButton.Visible = true;
						toolButton.Tag = refButtons;
						temporaryToolBar.Buttons.Add(toolButton);
						imageIndex++;
					}
				}

				// Child controls other than the collapsing manager, toolbars and description
				// panels are collected by TabIndex; SectionToolBar and descriptionPanel end up as
				// the last such control found. Sections are added only once the enumeration of
				// Controls has finished.
				descriptionPanel = null;
				foreach (Control control in this.Controls)
				{
					if (control is IBMVSCollapsingControlUIManager || control is ToolBar || control is FenveRaDescriptionPanel)
					{
						if (control is ToolBar)
							SectionToolBar = (ToolBar)control;
						else if (control is FenveRaDescriptionPanel)
							descriptionPanel = (FenveRaDescriptionPanel)control;
						continue;
					}

					// SortedList rejects duplicate keys, so a clashing TabIndex is bumped until
					// free: two controls at 3 become 3 and 4, and a third at 3 becomes 5. The
					// control's own TabIndex is changed.
					while (sortedSections.Contains(control.TabIndex))
						control.TabIndex += 1;
					sortedSections.Add(control.TabIndex, control);
				}

				// The visible toolbar and then the description panel go first as caption-less
				// sections that are not recorded in listOfSections; the other controls follow in
				// ascending TabIndex through the two-argument AddSectionWithCustomnization.
				if (SectionToolBar != null && SectionToolBar.Visible)
					collapsingControlManager.AddSection(" ", SectionToolBar, out sectionId, true, null);

				if (descriptionPanel != null)
					collapsingControlManager.AddSection(" ", descriptionPanel, out sectionId, true, null);

				foreach (object key in sortedSections.Keys)
					AddSectionWithCustomnization(sortedSections[key] as Control, null);
			}
			catch (Exception)
			{
				return;
			}
		}

		/// <summary>
		/// Repeats the section layout of BuildToolBars without touching command bar captions or
		/// tooltips, and only when UseSections is true. When the plugin toolbar exists, a new
		/// visible ToolBar becomes SectionToolBar and joins the parent's temporary toolbars; it is
		/// not added to Controls here, and a ToolBar already in Controls replaces it in the loop
		/// below.
		/// </summary>
		internal void RebuildSectionLayout()
		{
			SortedList sortedSections;
			FenveRaDescriptionPanel descriptionPanel;
			string sectionId;

			if (!UseSections)
				return;

			sortedSections = new SortedList();
			ToolbarMenuBar = this.getPluginToolBar(ParentDesigner.FactoryID);
			if (ToolbarMenuBar != null)
			{
				SectionToolBar = new ToolBar();
				SectionToolBar.Visible = true;
				ParentDesigner.ListOfTemporaryToolBars.Add(SectionToolBar);
			}

			descriptionPanel = null;
			foreach (Control control in this.Controls)
			{
				if (control is IBMVSCollapsingControlUIManager || control is ToolBar || control is FenveRaDescriptionPanel)
				{
					if (control is ToolBar)
						SectionToolBar = (ToolBar)control;
					else if (control is FenveRaDescriptionPanel)
						descriptionPanel = (FenveRaDescriptionPanel)control;
					continue;
				}

				while (sortedSections.Contains(control.TabIndex))
					control.TabIndex += 1;
				sortedSections.Add(control.TabIndex, control);
			}

			if (SectionToolBar != null && SectionToolBar.Visible)
				collapsingControlManager.AddSection(" ", SectionToolBar, out sectionId, true, null);

			if (descriptionPanel != null)
				collapsingControlManager.AddSection(" ", descriptionPanel, out sectionId, true, null);

			foreach (object key in sortedSections.Keys)
				AddSectionWithCustomnization(sortedSections[key] as Control, null);
		}

		/// <summary>
		/// Null or unregistered controls are ignored; the flag goes unchanged to AdjustControl for
		/// that control's section.
		/// </summary>
		public void Collapse(Control sectionWidget, bool collapse)
		{
			string sectionId;

			if (sectionWidget == null)
				return;

			if (this.listOfSections.Contains(sectionWidget))
			{
				sectionId = this.listOfSections[sectionWidget] as string;
				this.collapsingControlManager.AdjustControl(sectionId, collapse);
			}
		}

		/// <summary>
		/// Must run before any section is added. A blank title falls back to TitleCaption, then to
		/// the control's Name, which is also written back as TitleCaption. Each call creates a new
		/// manager and adds it to Controls; its fixed size only holds until Dock Fill sizes it to
		/// this control.
		/// </summary>
		internal void EnsureCollapsingManager()
		{
			// sets the default title of the widget to its name
			if (DesignerTitle == null || DesignerTitle.Trim().Length == 0)
			{
				DesignerTitle = TitleCaption;
				if (DesignerTitle == null || DesignerTitle.Trim().Length == 0)
				{
					DesignerTitle = this.Name;
					TitleCaption = this.Name;
				}
			}

			this.collapsingControlManager = new IBMVSCollapsingControlUIManager();
			this.collapsingControlManager.CodeGenerator = null;
			this.collapsingControlManager.DataConnectionXML = null;
			this.collapsingControlManager.Dock = DockStyle.Fill;
			this.collapsingControlManager.Location = new System.Drawing.Point(0, 0);
			this.collapsingControlManager.MasterModelDOM = null;
			this.collapsingControlManager.ModelDOMXpath = null;
			this.collapsingControlManager.Name = "ibmvsCollapsingControlUIManager1";
			this.collapsingControlManager.Size = new System.Drawing.Size(672, 352);
			this.collapsingControlManager.TabIndex = 0;
			this.collapsingControlManager.UIManager = null;
			this.collapsingControlManager.Value = null;
			this.collapsingControlManager.XMLManagerRootTagName = null;
			this.collapsingControlManager.AutoScroll = true;
			this.collapsingControlManager.AutoScrollMinSize = new System.Drawing.Size(0, 0);
			this.Controls.Add(this.collapsingControlManager);
		}

		/// <summary>
		/// Builds the activation item for currentDesigner, which need not be this object. The
		/// tooltip is its custom tooltip, or its title when that is null or blank after trimming;
		/// the image is its activate image or the default view image. Clicks go to
		/// currentDesigner.HandleToolBarItemClick, and the item is stored on currentDesigner so
		/// later title changes reach the tooltip.
		/// </summary>
		internal FenveRaToolBarItem CreateActivateToolBarItem(FenveRaCore currentDesigner)
		{
			FenveRaToolBarItem toolBar = new FenveRaToolBarItem();
			toolBar.ParentDesigner = currentDesigner.ParentDesigner;
			toolBar.Enabled = true;
			toolBar.ToolBarItemImage = currentDesigner.ToolbarActivateImage;
			toolBar.ToolBarItemToolTip = currentDesigner.ToolbarActivateToolTip;
			if (currentDesigner.ToolbarActivateToolTip == null)
				toolBar.ToolBarItemToolTip = currentDesigner.DesignerTitle;
			else if (currentDesigner.ToolbarActivateToolTip.Trim().Length == 0)
				toolBar.ToolBarItemToolTip = currentDesigner.DesignerTitle;

			if (toolBar.ToolBarItemImage == null)
				toolBar.ToolBarItemImage = DesignerGraphics.GetDesignerViewImage();
				
			// set the tool bar click event
			toolBar.OnToolBarItemClick += new FenveRaToolBarItem.ToolBarClickEventHandler(currentDesigner.HandleToolBarItemClick);
			currentDesigner.m_ToolBarItemUsed = toolBar;

			return toolBar;
		}
		/// <summary>
		/// Before Activate runs, the current view writes its state into the parent designer's
		/// InputObject through ToObject. multiViewEditor must already be set, since it is read
		/// without a null check.
		/// </summary>
		internal void HandleToolBarItemClick(object sender, System.EventArgs e)
		{
			if (multiViewEditor.CurrentView != null)
				multiViewEditor.CurrentView.ToObject(ParentDesigner.InputObject);

			Activate();
		}
	}
}
