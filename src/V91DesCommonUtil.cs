using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell.Interop;

namespace  IBM.Data.Tools.GUI.Designers
{
	/// <summary>
	/// Class defining some of the more common graphics that are 
	/// associated with our Designer Frameworks. Changes to any other
	/// framework should include changes to this class.
	/// </summary>
	[Guid("66A2DD17-C262-479a-B232-896E24D5E5A4")]
	internal class DesignerGraphics : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Shared across the process; null until CreateInstance runs, and every image getter
		/// dereferences it without a check.
		/// </summary>
		internal static DesignerGraphics Instance = null;
		internal System.Windows.Forms.ImageList Icons;
		private System.ComponentModel.IContainer components;
		internal DesignerGraphics()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not from the finalizer
			// path.
			if( disposing )
			{
				if (components != null) 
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DesignerGraphics));
			this.Icons = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// Icons
			// 
			this.Icons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_builtInToolBarItemsImages.ImageStream")));
			this.Icons.Images.SetKeyName(0, "");
			this.Icons.Images.SetKeyName(1, "");
			this.Icons.Images.SetKeyName(2, "");
			this.Icons.Images.SetKeyName(3, "Script_Show.bmp");
			this.Icons.Images.SetKeyName(4, "");
			this.Icons.Images.SetKeyName(5, "");
			this.Icons.Images.SetKeyName(6, "Designer_View.BMP");
			this.Icons.Images.SetKeyName(7, "");
			this.Icons.Images.SetKeyName(8, "");
			this.Icons.Images.SetKeyName(9, "");
			this.Icons.Images.SetKeyName(10, "Loadfmfile.gif");
			this.Icons.Images.SetKeyName(11, "Savetofile.gif");
			this.Icons.Images.SetKeyName(12, "DesToolBarSQLCode_Editor.gif");
			this.Icons.Images.SetKeyName(13, "");

			// 
			// DesignerGraphics
			// 
			this.Name = "FenveRaGraphics";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Must be called before any image getter. Not thread safe, so two first calls at once
		/// could each build an instance.
		/// </summary>
		internal static void CreateInstance()
		{
			// Reuses the existing instance, so repeated calls load the image list only once.
			if (Instance == null)
			{
				Instance = new DesignerGraphics();
			}
		}//end CreateInstance
		/// <summary>
		/// Getters index the list by position, so reordering the image stream changes which icon
		/// each returns; positions 0 to 13 exist.
		/// </summary>
		internal static System.Drawing.Image GetImage0()
		{
			return Instance.Icons.Images[0];
		}//end GetImage0
		internal static System.Drawing.Image GetImage1()
		{
			return Instance.Icons.Images[1];
		}//end GetImage1
		internal static System.Drawing.Image GetImage2()
		{
			return Instance.Icons.Images[2];
		}//end GetImage2
		internal static System.Drawing.Image GetScriptShowImage()
		{
			return Instance.Icons.Images[3];
		}//end GetScriptShowImage
		/// <summary>
		/// Index 11 matches the key "Savetofile.gif" set during initialization.
		/// </summary>
		internal static System.Drawing.Image GetSaveToFileImage()
		{
			return Instance.Icons.Images[11];
		}//end GetSaveToFileImage
		internal static System.Drawing.Image GetImage4()
		{
			return Instance.Icons.Images[4];
		}//end GetImage4
		internal static System.Drawing.Image GetImage5()
		{
			return Instance.Icons.Images[5];
		}//end GetImage5
		static public System.Drawing.Image GetDesignerViewImage()
		{
			return Instance.Icons.Images[6];
		}//end GetDesignerViewImage
		internal static System.Drawing.Image GetImage7()
		{
			return Instance.Icons.Images[7];
		}//end GetImage7
		internal static System.Drawing.Image GetImage8()
		{
			return Instance.Icons.Images[8];
		}//end GetImage8
		internal static System.Drawing.Image GetImage9()
		{
			return Instance.Icons.Images[9];
		}//end GetImage9
		/// <summary>
		/// Index 10 matches the key "Loadfmfile.gif" set during initialization.
		/// </summary>
		internal static System.Drawing.Image GetLoadFileImage()
		{
			return Instance.Icons.Images[10];
		}//end GetLoadFileImage
	}//end DesignerGraphics


	/// <summary>
	/// Opens, retitles and closes the designer window that belongs
	/// to a multi view designer.
	/// </summary>
	[Guid("69B25E12-B884-4e6f-B79E-EA5BD9291FBC")]
	internal class DesignerWindowController
	{
		internal MultiViewDesigner host;

		/// <summary>
		/// Static, so every controller shares the one IDE automation object set through SetDte.
		/// </summary>
		internal static EnvDTE._DTE dte;
		internal static EnvDTE._DTE Dte { get { return dte; } }

		/// <summary>
		/// Stores the automation object of the IDE
		/// </summary>
		internal static void SetDte(EnvDTE._DTE value)
		{
			dte = value;
		}//end SetDte

		/// <summary>
		/// Documented Constructor
		/// </summary>
		internal DesignerWindowController(MultiViewDesigner host)
		{
			this.host = host;
		}//end DesignerWindowController

		/// <summary>
		/// Opens the parent designer of the hosting view
		/// </summary>
		internal void OpenDesigner()
		{
			// Without a loaded package there is no editor factory to open with, so the call does
			// nothing.
			if (MireRio.Instance == null)
				return;

			MireRio.Instance.EditorFactoryInstance.OpenTheDesigner(host.ParentDesigner);
		}//end OpenDesigner

		/// <summary>
		/// Sets the title of the designer window
		/// </summary>
		internal void SetTitle(string titleString)
		{
			// Each link in the chain is checked in order, so a missing host, editor or package
			// leaves the title unchanged instead of throwing.
			if (host == null)
				return;

			if (host.multiViewEditor == null)
				return;

			if (MireRio.Instance == null)
				return;

			host.multiViewEditor.SetDesingerTitle(titleString);
		}//end SetTitle

		/// <summary>
		/// Opens the parent designer when the host has an active view
		/// </summary>
		internal void EnsureDesignerOpen()
		{
			// Unlike OpenDesigner, this checks for an active view first and dereferences host
			// without a null check.
			if (host.CurrentActiveView == null)
				return;

			if (MireRio.Instance == null)
				return;

			MireRio.Instance.EditorFactoryInstance.OpenTheDesigner(host.ParentDesigner);
		}//end EnsureDesignerOpen

		/// <summary>
		/// Closes the editor frame of the parent designer without saving
		/// </summary>
		internal void CloseEditorFrame()
		{
			if (host == null)
				return;

			if (host.ParentDesigner == null)
				return;

			// The editor frame itself is not checked, so only the owner may be null here.
			if (host.ParentDesigner.m_multiViewEditorOwner == null)
				return;

			if (MireRio.Instance == null)
				return;

			// FRAMECLOSE_NoSave closes the frame and discards pending changes without prompting
			// the user.
			host.ParentDesigner.m_multiViewEditorOwner.m_editorFrame.CloseFrame((uint)__FRAMECLOSE.FRAMECLOSE_NoSave);
		}//end CloseEditorFrame
	}//end DesignerWindowController
}
