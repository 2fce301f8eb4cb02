/*
 * A modal dialog whose answers the caller reads through the properties after it closes with OK or
 * Cancel. The name, server and user are trimmed, but the password is returned as typed. The
 * constructor fills the logging list only after InitializeComponent has created it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using IBM.Data.Tools.Utilities.Common;

namespace IBM.Data.Tools.GUI.Designers
{
	/// <summary>
	/// Asks for the database to create: its name, the server, the user and password to attach with,
	/// and the logging mode. An empty server, user or password leaves the client's own setting.
	/// </summary>
	public class CreateDbDlg : System.Windows.Forms.Form
	{
		private Label lblDbName;
		private TextBox txtDbName;
		private Label lblServer;
		private TextBox txtServer;
		private Label lblUser;
		private TextBox txtUser;
		private Label lblPassword;
		private TextBox txtPassword;
		private Label lblLogging;
		private ComboBox cmbLogging;
		private Button btnOk;
		private Button btnCancel;

		public CreateDbDlg()
		{
			InitializeComponent();
			// Item order matters: LoggingMode maps index 1 to ARCHIVE and any other index to
			// CIRCULAR, so the first item stands for circular logging.
			this.cmbLogging.Items.Add(CNLS.loadString("DB_LOGGING_CIRCULAR"));
			this.cmbLogging.Items.Add(CNLS.loadString("DB_LOGGING_ARCHIVE"));
			// The list is drop-down only, so once this is set an item stays selected.
			this.cmbLogging.SelectedIndex = 0;
		}

		public string DbName
		{
			get { return txtDbName.Text.Trim(); }
		}

		public string ServerName
		{
			get { return txtServer.Text.Trim(); }
		}

		public string UserName
		{
			get { return txtUser.Text.Trim(); }
		}

		public string Password
		{
			// Leading and trailing spaces are kept here, unlike in the other fields.
			get { return txtPassword.Text; }
		}

		/// <summary>
		/// CIRCULAR or ARCHIVE.
		/// </summary>
		public string LoggingMode
		{
			get { return cmbLogging.SelectedIndex == 1 ? "ARCHIVE" : "CIRCULAR"; }
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblDbName = new Label();
			this.txtDbName = new TextBox();
			this.lblServer = new Label();
			this.txtServer = new TextBox();
			this.lblUser = new Label();
			this.txtUser = new TextBox();
			this.lblPassword = new Label();
			this.txtPassword = new TextBox();
			this.lblLogging = new Label();
			this.cmbLogging = new ComboBox();
			this.btnOk = new Button();
			this.btnCancel = new Button();
			this.SuspendLayout();
			// 
			// lblDbName
			// 
			this.lblDbName.Location = new Point(12, 15);
			this.lblDbName.Name = "lblDbName";
			this.lblDbName.Size = new Size(110, 20);
			this.lblDbName.Text = CNLS.loadString("DB_NAME");
			// 
			// txtDbName
			// 
			this.txtDbName.Location = new Point(128, 12);
			this.txtDbName.Name = "txtDbName";
			this.txtDbName.Size = new Size(200, 20);
			this.txtDbName.TabIndex = 0;
			this.txtDbName.AccessibleName = CNLS.loadString("DB_NAME");
			// 
			// lblServer
			// 
			this.lblServer.Location = new Point(12, 43);
			this.lblServer.Name = "lblServer";
			this.lblServer.Size = new Size(110, 20);
			this.lblServer.Text = CNLS.loadString("DB_SERVER");
			// 
			// txtServer
			// 
			this.txtServer.Location = new Point(128, 40);
			this.txtServer.Name = "txtServer";
			this.txtServer.Size = new Size(200, 20);
			this.txtServer.TabIndex = 1;
			this.txtServer.AccessibleName = CNLS.loadString("DB_SERVER");
			// 
			// lblUser
			// 
			this.lblUser.Location = new Point(12, 71);
			this.lblUser.Name = "lblUser";
			this.lblUser.Size = new Size(110, 20);
			this.lblUser.Text = CNLS.loadString("DB_USERID");
			// 
			// txtUser
			// 
			this.txtUser.Location = new Point(128, 68);
			this.txtUser.Name = "txtUser";
			this.txtUser.Size = new Size(200, 20);
			this.txtUser.TabIndex = 2;
			this.txtUser.AccessibleName = CNLS.loadString("DB_USERID");
			// 
			// lblPassword
			// 
			this.lblPassword.Location = new Point(12, 99);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new Size(110, 20);
			this.lblPassword.Text = CNLS.loadString("DB_PASSWORD");
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new Point(128, 96);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.Size = new Size(200, 20);
			this.txtPassword.TabIndex = 3;
			this.txtPassword.UseSystemPasswordChar = true;
			this.txtPassword.AccessibleName = CNLS.loadString("DB_PASSWORD");
			// 
			// lblLogging
			// 
			this.lblLogging.Location = new Point(12, 127);
			this.lblLogging.Name = "lblLogging";
			this.lblLogging.Size = new Size(110, 20);
			this.lblLogging.Text = CNLS.loadString("DB_LOGGING");
			// 
			// cmbLogging
			// 
			this.cmbLogging.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbLogging.Location = new Point(128, 124);
			this.cmbLogging.Name = "cmbLogging";
			this.cmbLogging.Size = new Size(200, 21);
			this.cmbLogging.TabIndex = 4;
			this.cmbLogging.AccessibleName = CNLS.loadString("DB_LOGGING");
			// 
			// btnOk
			// 
			this.btnOk.DialogResult = DialogResult.OK;
			this.btnOk.Location = new Point(172, 160);
			this.btnOk.Name = "btnOk";
			this.btnOk.Size = new Size(75, 23);
			this.btnOk.TabIndex = 5;
			this.btnOk.Text = CNLS.loadString("OK_BUTTON");
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(253, 160);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = CNLS.loadString("CANCEL_BUTTON");
			// 
			// CreateDbDlg
			// 
			this.AcceptButton = this.btnOk;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(340, 195);
			this.Controls.Add(this.lblDbName);
			this.Controls.Add(this.txtDbName);
			this.Controls.Add(this.lblServer);
			this.Controls.Add(this.txtServer);
			this.Controls.Add(this.lblUser);
			this.Controls.Add(this.txtUser);
			this.Controls.Add(this.lblPassword);
			this.Controls.Add(this.txtPassword);
			this.Controls.Add(this.lblLogging);
			this.Controls.Add(this.cmbLogging);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CreateDbDlg";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = CNLS.loadString("CREATEDB_TITLE");
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
