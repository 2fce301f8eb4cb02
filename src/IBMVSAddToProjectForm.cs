using System;
using System.Drawing;
using System.Windows.Forms;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.GUI.Designers
{
	/// <summary>
	/// Asks which project the designer's script goes to, with the project selection widget bound to
	/// the designer's model: OK writes the choice into its PROJECT_SELECTION_OPTIONS.
	/// </summary>
	public class IBMVSAddToProjectForm : Form
	{
		private IBMVSSelectProjWidget selectProjWidget;
		private Button okButton;
		private Button cancelButton;
		private IBMVSWidgetManager manager;

		/// <param name="core">the widget manager of the designer (its core)</param>
		public IBMVSAddToProjectForm(object core)
		{
			InitializeComponent();
			manager = (IBMVSWidgetManager)core;
			selectProjWidget.Initialize(manager.ModelDOMXpath, manager, null);
			selectProjWidget.FromXML();
		}

		private void InitializeComponent()
		{
			selectProjWidget = new IBMVSSelectProjWidget();
			okButton = new Button();
			cancelButton = new Button();
			SuspendLayout();
			selectProjWidget.Location = new Point(8, 8);
			selectProjWidget.Name = "selectProjWidget";
			selectProjWidget.TabIndex = 0;
			okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			okButton.Location = new Point(368, 224);
			okButton.Name = "okButton";
			okButton.Size = new Size(72, 24);
			okButton.TabIndex = 1;
			okButton.Text = "OK";
			okButton.Click += new EventHandler(okButton_Click);
			cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.Location = new Point(448, 224);
			cancelButton.Name = "cancelButton";
			cancelButton.Size = new Size(72, 24);
			cancelButton.TabIndex = 2;
			cancelButton.Text = "Cancel";
			AcceptButton = okButton;
			CancelButton = cancelButton;
			ClientSize = new Size(528, 256);
			Controls.Add(selectProjWidget);
			Controls.Add(okButton);
			Controls.Add(cancelButton);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "IBMVSAddToProjectForm";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = CNLS.loadString("TOOLBAR_ADD_TO_PROJECT_SCRIPT_CMD").Replace("&", "");
			ResumeLayout(false);
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			if (!selectProjWidget.Validation())
				return;
			selectProjWidget.ToXML();
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// The widget served this dialog only, so it leaves the designer's widgets again.
		/// </summary>
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			manager.childWidgets.Remove(selectProjWidget);
			base.OnFormClosed(e);
		}
	}
}
