// Stand-in for the IDE's Add Connection dialog (Microsoft.VisualStudio.Data): name, server, database, user and password
// of a new Server Explorer connection, prefilled from this machine's setting.
using System.Drawing;
using System.Windows.Forms;
using IBM.Data.DB2;

namespace Microsoft.VisualStudio.Data
{
	/// <summary>
	/// Only fixed DB2 fields: unlike the IDE's dialog, there is no choice of data source and no
	/// Test Connection button, and nothing is checked before OK closes it.
	/// </summary>
	internal class AddConnectionDialog : Form
	{
		private readonly TextBox name = new TextBox();
		private readonly TextBox server = new TextBox();
		private readonly TextBox database = new TextBox();
		private readonly TextBox user = new TextBox();
		private readonly TextBox password = new TextBox();

		internal AddConnectionDialog()
		{
			Text = "Add Connection";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(320, 190);
			password.UseSystemPasswordChar = true;
			server.Text = DB2Connection.DefaultServer;
			database.Text = DB2Connection.DefaultDatabase;
			user.Text = DB2Connection.DefaultUserID;
			string[] labels = { "Connection name:", "Server:", "Database:", "User ID:", "Password:" };
			TextBox[] boxes = { name, server, database, user, password };
			for (int i = 0; i < boxes.Length; i++)
			{
				Controls.Add(new Label { Text = labels[i], Location = new Point(10, 13 + i * 28), Size = new Size(110, 20) });
				boxes[i].Location = new Point(125, 10 + i * 28);
				boxes[i].Size = new Size(185, 20);
				Controls.Add(boxes[i]);
			}
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(154, 155) };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(235, 155) };
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		internal string ConnectionName
		{
			get { return name.Text.Trim(); }
		}

		internal string ConnectionString
		{
			get { return "Database=" + database.Text + ";Server=" + server.Text + ";UID=" + user.Text + ";PWD=" + password.Text; }
		}
	}
}
