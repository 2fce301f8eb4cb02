using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio;
using IBM.Data.Tools.LanguageService.Interop;

using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using IBM.Data.Tools.LanguageService;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.GUI.VSDesignersControls;


namespace IBM.Data.Tools.GUI.Designers
{
	/// <summary>
	/// Summary description for FenveRaView.
	/// </summary>
	[GuidAttribute("5B6EA8D8-0F8B-4550-827B-80CDBF422990")]
	public class FenveRaView : FenveRaCore
	{		
		public const int UNKNOWN_DESIGNER_VIEW_ID = -1;

		private const int WM_KEYDOWN = 0x0100;
		private const int WM_SYSKEYDOWN = 0x0104;

		/// <summary>
		/// This variable unqiuly identifies this particular occurance.
		/// this variable can be used when more than one instance of the same designerview.
		/// </summary>
		internal int ViewIndex = UNKNOWN_DESIGNER_VIEW_ID;

		/// <summary>
		/// Hashtable with hotkeys and the widget to get focus.
		/// </summary>
		private Hashtable hotkeyList = new Hashtable();

		internal bool IsFlagged;
		private bool hidden = false;
		private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// This property uniquley identifies the designer view instance.
		/// </summary>
		public int DesignerViewID
		{
			get{return this.ViewIndex;}
		}

		/// <summary>
		/// This property indicates whether the designer view is hidden or visible.
		/// If set to true the designer view is not displayed as a tab or in the 
		/// view menu at runtime.
		/// If hidden is set to false the designer view is displayed on a tab or in the
		/// view menu at runtime.
		/// This property must be set in the InitializeDesignerView() method, it should not
		/// be set by 3rd PArty customers at run-time from other methods and will have no effect.
		/// </summary>
		public bool Hidden
		{
			get {return this.hidden;}
			set {this.hidden = value;}
		}

		public FenveRaView()
		{
			//
			// Required for Windows Form Designer support
			//
			this.InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#endregion

		public override void Close()
		{
			// The notification runs first so derived views can react even when the parent designer
			// is already closed.
			this.OnWindowBeingClosed();

			// Once the parent designer is closed there is no sibling left to activate, so nothing
			// more is done.
			if (this.ParentDesigner.isClosed)
				return;

			this.Visible = false;

			// Only the view that currently holds activation needs to pass it on; closing a
			// background view changes nothing else.
			if (this.ParentDesigner.CurrentActiveView != this)
				return;

			// Hand the activation over to another view of the same designer.
			foreach (FenveRaView view in this.ParentDesigner.ListOfDesignerViews)
			{
				// The first other view in the list gets activation; if this is the only view, none
				// is activated.
				if (view == this)
					continue;

				view.Activate();
				return;
			}
		}

		/// <summary>
		/// Gives a derived designer view the chance to react after it has been initialized.
		/// </summary>
		protected virtual void ParentDesignerNotify()
		{
		}

		/// <summary>
		/// This method is call by the parent designer before intializing 
		/// and activating a designerview.
		/// </summary>
		internal void AttachToDesigner(FenveRa parentDesigner, int designerViewId)
		{			
			// The view stays hidden until the designer activates it, so it is never shown half
			// initialized.
			this.Visible = false;
			this.ViewIndex = designerViewId;
			this.ParentDesigner = parentDesigner;
			// The editor and collapsing manager must be set before the initializers below, since
			// those may build widgets that use them.
			this.multiViewEditor = parentDesigner.core.multiViewEditor;
			this.EnsureCollapsingManager();
			this.UserData = parentDesigner.UserData;

			if (this.ActivateIcon == null)
			{
				this.ActivateIcon = DesignerGraphics.GetImage8();
			}

			// The legacy initializer runs before Initialize so that derived views can prepare data
			// that Initialize then uses.
			this.DesignerViewInitializer(this.UserData);

			this.Initialize(this.ParentDesigner.core, this.UserData);

			// Finally let the 3rd party Designer(if any) consume the Message.
			this.ParentDesignerNotify();

			// The layout is rebuilt last so that it includes sections added by Initialize and by
			// the notify hook.
			this.RebuildSectionLayout();
		}

		public void AssignTheSectionHotKey(string NLSMessageID,System.Windows.Forms.Control ctl)
		{
			// Only the single character right after the first '&' counts, so "&Columns" registers
			// "C"; a '&' at the very end of the string makes Substring throw.
			int positionOfHotKey = NLSMessageID.IndexOf("&");

			if (positionOfHotKey == -1) 
			{
				return;
			}
			string hotKey = NLSMessageID.Substring(positionOfHotKey + 1,1);
			string upper = hotKey.ToUpper().Trim();

			// The first control registered for a letter keeps it; later sections using the same
			// letter are ignored.
			if (this.HotKeyList.Contains(upper)) return;

			this.HotKeyList.Add(upper , ctl);
		}

		/// <summary>
		/// Walk through the list of hotkeys to see if we got a matching hotkey.
		/// example: the keyData will be Alt+D
		/// </summary>
		/// <param name="keyData"></param>
		/// <returns></returns>
		private Control GetControlToFocus_ALTKeyonly(Keys keyData)
		{
			// Keys.ToString() on a combined value gives text such as "D, Alt", so the key name is
			// the part before the first comma.
			string upperCaseKeyData = keyData.ToString().Trim().ToUpper();
			int positionOfComma = upperCaseKeyData.IndexOf(",");

			string extractedKey;
			string upper;

			// A plain key with no modifier has no comma in its text and never matches a hotkey
			// here.
			if(positionOfComma != -1)
			{
				extractedKey = upperCaseKeyData.Substring(0,positionOfComma );
				upper = extractedKey.Trim().ToUpper();

				foreach (string itsHotKey in this.HotKeyList.Keys) 
				{
					if (upper.Equals(itsHotKey))
					{
						Control ctl= this.HotKeyList[itsHotKey] as Control;
						return ctl;
					}
				}
			}
			return null;
		}

		private Control GetControlToFocus(Keys keyData)
		{
			// Same "D, Alt" parsing as the Alt-only lookup, but this one searches the hotkeys
			// registered by each subsection.
			string upperCaseKeyData = keyData.ToString().Trim().ToUpper();
			int positionOfComma = upperCaseKeyData.IndexOf(",");

			string extractedSectionName;

			if(positionOfComma == -1)
				return null;

			extractedSectionName = upperCaseKeyData.Substring(0,positionOfComma);
			extractedSectionName = extractedSectionName.Trim().ToUpper();			

			// Keys of ListOfSections that are not widget managers are skipped, so only subsections
			// with their own hotkey lists take part.
			foreach (object sectionKey in this.ListOfSections.Keys)
			{
				IBMVSWidgetManager aSubSection = sectionKey as IBMVSWidgetManager;
				if (aSubSection == null)
					continue;

				foreach (string itsHotKey in aSubSection.HotKeyList.Keys) 
				{
					if (extractedSectionName.Equals(itsHotKey) == false) 
						continue;

					Control ctl= aSubSection.HotKeyList[itsHotKey] as Control;
					return ctl;
				}
			}
			return null;
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			Control ctlToGetFocus = null;

			// IndexOf must be greater than zero because "ALT" never starts the text; the key name
			// always comes first, as in "D, ALT".
			if ((msg.Msg == WM_KEYDOWN || msg.Msg == WM_SYSKEYDOWN)
				&& keyData.ToString().ToUpper().IndexOf("ALT") > 0)
			{
				// Subsection hotkeys are tried before this view's own list, so a subsection wins
				// when both use the same letter.
				ctlToGetFocus = this.GetControlToFocus(keyData);
				if (ctlToGetFocus == null) 
					ctlToGetFocus = this.GetControlToFocus_ALTKeyonly(keyData);

				// Focus only moves when the override agrees; the message is still passed to the
				// base class either way.
				if (ctlToGetFocus != null && this.GoAheadAndProcessTheHotKey(ctlToGetFocus))
					ctlToGetFocus.Focus();
			}

			// let the base class handle it as well. 
			return base.ProcessCmdKey (ref msg, keyData);			
		}
        
		/// <summary>
		/// Rarely should v3rd Party developers override this method.
		/// This method gets called just before the hotkey is processed.
		/// you should return false if you are already there.
		/// default is true;
		/// </summary>
		/// <param name="proposedCtlToGetTheFocus"></param>
		/// <returns></returns>
		protected virtual bool GoAheadAndProcessTheHotKey(Control proposedCtlToGetTheFocus)
		{
			return true;
		}

		/// <summary>
		/// Mirror method for DesignerViewInitializer(object[] args) of the 
		/// designer. 
		/// </summary>
		/// <param name="args"></param>
		protected virtual void DesignerViewInitializer(object[] args)
		{
			// Here for backward compatibility
		}

		internal override void HandleActiveDesignerViewAndMenue()
		{
			FenveRa activatedDesigner = this.ParentDesigner;
			
			FenveRaManager.CurrentActiveDesigner = activatedDesigner;
		
			// The designer's toolbar items come back with it (the show script item among them).
			activatedDesigner.core.HandleActiveDesignerViewAndMenue();
			
			// .NET, Widget Refresh
			activatedDesigner.core.ReFreshView();

		}
		
		internal override void HandleDeActivateDesignerViewAndMenue(FenveRaCore gotFocusWidget)
		{
			if (gotFocusWidget == null)
				return;

			FenveRaView dv = gotFocusWidget as FenveRaView;
			if (dv == null)
				return;

			// A switch between views of the same designer keeps the designer's menus, so
			// deactivation is only passed on when focus goes to another designer.
			if (dv.ParentDesigner.Equals(this.ParentDesigner))
				return;

			ParentDesigner.core.HandleDeActivateDesignerViewAndMenue(gotFocusWidget);
		}
		
		public override void Activate()
		{			
			// The designer records this view as active before focus moves, so focus handlers see
			// the new active view.
			ParentDesigner.core.SwitchToView(this);
			this.Focus();
		}

		/// <summary>
		/// Keeps the given view shown in this view's editor, hosting it there first if needed, so it
		/// is in place when the editor's frame shows again. False when there is no editor.
		/// </summary>
		internal bool ShowMyView(object sender, FenveRaView view)
		{
			if (view == null || this.multiViewEditor == null || this.multiViewEditor.designView == null)
				return false;
			if (!this.multiViewEditor.designView.Contains(view))
				this.multiViewEditor.AddView(view);
			view.Visible = true;
			return true;
		}

		/// <summary>
		/// Refreshes the data shown by the view.
		/// </summary>
		public virtual void RefreshViewData() 
		{
			// This method should be OverRided by the user;								
		}

		private string f1HelpKeyword= "";
		
		public virtual String F1HelpKeyword
		{
			get
			{
				return this.f1HelpKeyword;
			}
			set
			{
				this.f1HelpKeyword = value;
			}
		}

		/// <summary>
		/// This method gets called only if IsPersistent is set to true
		/// this method sets up the data for the widget.
		/// </summary>
		/// <param name="obj"></param>
		public virtual void FromObject(IBMObjects.Core obj)
		{
			// This method should be OverRided by the user;
		}

		/// <summary>
		/// This method gets called only if IsPersistent is set to true
		/// this method convert the data into being serialized.
		/// </summary>
		/// <param name="obj"></param>
		public virtual void ToObject(IBMObjects.Core obj)
		{
			// This method should be OverRided by the user;			
		}
		
		/// <summary>
		/// Added for new SQL Editor, which also requires showing and closing...
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>		
		public virtual void AfterExecuteScriptMethod(object sender, IBMVSScriptEventArgs args)
		{
			// This method should be OverRided by the user;			
		}

		public virtual void OnShowScriptMethod(object sender, IBMVSScriptEventArgs args)
		{
			// This method should be OverRided by the user;						
		}

		public virtual void OnExecuteBeforeScript(object sender, IBMVSScriptEventArgs args)
		{
			// This method should be OverRided by the user;									
		}
	}
}
