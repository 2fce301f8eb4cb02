/*
 * Lists the names of the IDE's data connections whose provider is IBM.Data.DB2, fetched through
 * the services from MireRio, in a drop-down-only list. After the dialog closes, the caller reads
 * the chosen name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.db2vcnui;
using Microsoft.VisualStudio.Data;

namespace IBM.Data.Tools.GUI.Designers
{
	/// <summary>
	/// Asks which of the IDE's Server Explorer DB2 connections to use.
	/// </summary>
	public class DB2ConnSelectionForm : System.Windows.Forms.Form
	{
		private Label lblConn;
		private ComboBox cmbConn;
		private Button btnOk;
		private Button btnCancel;

		public DB2ConnSelectionForm()
		{
			InitializeComponent();
			List<string> names;
			DataExplorerConnectionManager cm = MireRio.Instance.GetService<DataExplorerConnectionManager>();
			DataProviderManager dm = MireRio.Instance.GetService<DataProviderManager>();
			// When the lookup fails or finds nothing, the list stays empty.
			if (MVSDataHelpers.GetAllConnectionNames(cm, dm, "IBM.Data.DB2", out names))
			{
				foreach (string name in names)
					this.cmbConn.Items.Add(name);
			}
			// Setting index 0 on an empty list would throw, so with no connections nothing is
			// selected and ConnectionName gives null, even after OK.
			if (this.cmbConn.Items.Count > 0)
				this.cmbConn.SelectedIndex = 0;
		}

		/// <summary>
		/// The selected connection's name, null when none is selected.
		/// </summary>
		public string ConnectionName
		{
			get { return cmbConn.SelectedItem as string; }
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblConn = new Label();
			this.cmbConn = new ComboBox();
			this.btnOk = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			// 
			// lblConn
			// 
			this.lblConn.Location = new Point(12, 15);
			this.lblConn.Name = "lblConn";
			this.lblConn.Size = new Size(80, 20);
			this.lblConn.Text = CNLS.loadString("PROFILER3");
			// 
			// cmbConn
			// 
			this.cmbConn.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbConn.Location = new Point(98, 12);
			this.cmbConn.Name = "cmbConn";
			this.cmbConn.Size = new Size(230, 21);
			this.cmbConn.TabIndex = 0;
			this.cmbConn.AccessibleName = CNLS.loadString("PROFILER3");
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = DialogResult.OK;
			this.btnOk.Location = new Point(172, 48);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new Size(75, 23);
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = CNLS.loadString("OK_BUTTON");
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(253, 48);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = CNLS.loadString("CANCEL_BUTTON");
			// 
			// DB2ConnSelectionForm
			// 
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(340, 83);
			this.Controls.Add(this.lblConn);
			this.Controls.Add(this.cmbConn);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DB2ConnSelectionForm";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = CNLS.loadString("CONN_SELECT_TITLE");
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
