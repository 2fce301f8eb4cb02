/*
 * An empty Windows Forms user control sized 271 by 276; its class GUID equals
 * EditorGuids.DesignViewGuid.
 */
namespace IBM.Data.Tools.GUI.Designers
{
	using System.ComponentModel;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;

	[GuidAttribute("6132E17E-ACA0-4c70-B5C1-6C75DC7A27CD")]
	public class DesignView : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Set only by the second constructor; it stays null when the parameterless one is used.
		/// </summary>
		MultiViewEditor mv_MultiViewEditor = null;
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Constructor.
		/// </summary>
		public DesignView()
		{
			InitializeComponent();
		}

		public DesignView(MultiViewEditor mvEditor)
		{
			mv_MultiViewEditor = mvEditor;
			InitializeComponent();
		}

		/// <summary>
		/// Disposes the object
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		
		private void InitializeComponent()
		{
			// 
			// DesignView
			// 
			this.Name = "DesignView";
			this.Size = new System.Drawing.Size(271, 276);

		}
	}
}
