using System;
using System.Windows.Forms;

namespace RenbeVio.XML
{
	/// <summary>
	/// Lets the user choose the root element of a schema that declares several global elements.
	/// selectedIndex is the index of the chosen name in the order they were added, or -1 when the
	/// dialog was cancelled.
	/// </summary>
	public class RootElementPicker : System.Windows.Forms.Form
	{
		public int selectedIndex = -1;
		public ListBox elementList;
		public Button btnOK;
		public Button btnCancel;

		public RootElementPicker()
		{
			elementList = new ListBox();
			btnOK = new Button();
			btnCancel = new Button();
			elementList.Location = new System.Drawing.Point(8, 8);
			elementList.Size = new System.Drawing.Size(264, 160);
			elementList.DoubleClick += new EventHandler(btnOK_Click);
			btnOK.Location = new System.Drawing.Point(116, 176);
			btnOK.Size = new System.Drawing.Size(75, 24);
			btnOK.Text = IBM.Data.Tools.Utilities.Common.CNLS.loadString("OK_BUTTON");
			btnOK.Click += new EventHandler(btnOK_Click);
			btnCancel.Location = new System.Drawing.Point(197, 176);
			btnCancel.Size = new System.Drawing.Size(75, 24);
			btnCancel.Text = IBM.Data.Tools.Utilities.Common.CNLS.loadString("CANCEL_BUTTON");
			btnCancel.DialogResult = DialogResult.Cancel;
			Controls.Add(elementList);
			Controls.Add(btnOK);
			Controls.Add(btnCancel);
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			ClientSize = new System.Drawing.Size(280, 208);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			Text = "Root element";
		}

		public void AddRootElement(string name)
		{
			elementList.Items.Add(name);
			if (elementList.SelectedIndex == -1)
				elementList.SelectedIndex = 0;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			selectedIndex = elementList.SelectedIndex;
			DialogResult = DialogResult.OK;
		}
	}
}
