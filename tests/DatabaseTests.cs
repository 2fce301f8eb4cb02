using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using IBM.Data.DB2;
using IBM.Data.Tools.GUI.Designers;
using IBM.Data.Tools.Utilities.Common;
using Microsoft.VisualStudio.Data;
using Xunit;

namespace Tests
{
	[Collection("Package")]
	public class DatabaseTests
	{
		private static readonly Guid databaseCommands = new Guid("{5da716bb-3626-4c3c-a7ad-d53005fdc6a7}");
		private readonly PackageFixture fixture;

		public DatabaseTests(PackageFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void CreateDatabaseCommandCreatesTheDatabase()
		{
			string name = "dt_create_" + Environment.TickCount;
			try
			{
				RunDialog<CreateDbDlg>(4137, name, "");
				Assert.True(WaitFor(() => DatabaseExists(name)), name + " was not created");
			}
			finally
			{
				PackageFixture.OnServer("DROP DATABASE IF EXISTS \"" + name + "\"");
			}
		}

		[Fact]
		public void DropDatabaseCommandDropsTheDatabase()
		{
			string name = "dt_drop_" + Environment.TickCount;
			PackageFixture.OnServer("CREATE DATABASE \"" + name + "\"");
			RunDialog<DropDbDlg>(4144, name, "");
			Assert.True(WaitFor(() => !DatabaseExists(name)), name + " was not dropped");
		}

		[Fact]
		public void ConnectionFailureOfTheTaskReachesTheOutputPane()
		{
			string name = "dt_denied_" + Environment.TickCount;
			RunDialog<CreateDbDlg>(4137, name, "wrong password");
			Assert.True(WaitFor(() => fixture.Ui(() => fixture.Ide.Dte.Output.Text["Database Tools"]).Contains("Creating database " + name + " failed: 28P01: password authentication failed")));
			Assert.False(DatabaseExists(name));
		}

		[Fact]
		public void SqlValidationClosesItsConnection()
		{
			// A connection of its own (without pooling) to a database of its own, so that the server's sessions on it are this check's.
			string name = "dt_validate_" + Environment.TickCount;
			PackageFixture.OnServer("CREATE DATABASE \"" + name + "\"");
			try
			{
				fixture.Ui(() => fixture.Ide.Connections.AddConnection(name, new DataProviderManager().GetProviderGuid(DB2Factory.InvariantName), "Database=" + name + ";Pooling=false", false));
				// Nothing in the program calls the check yet (it served a command bar button).
				fixture.Post(() => typeof(MireRio).GetMethod("ValidateSqlCommand", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(fixture.Package, new object[] { "SELECT 1" }));
				DB2ConnSelectionForm form = fixture.WaitForForm<DB2ConnSelectionForm>();
				fixture.Ui(() =>
				{
					((ComboBox)form.Controls.Find("cmbConn", true)[0]).SelectedItem = name;
					((Button)form.AcceptButton).PerformClick();
				});
				Assert.Equal(CNLS.loadString("SQL_VALIDATION_SUCCESS"), fixture.CloseMessageBox());
				Assert.True(WaitFor(() => (long)PackageFixture.OnServer("SELECT count(*) FROM pg_stat_activity WHERE datname = @p0", name) == 0), "the connection stayed open");
			}
			finally
			{
				fixture.Ui(() => fixture.Ide.Connections.Connections.Remove(name));
				PackageFixture.OnServer("DROP DATABASE IF EXISTS \"" + name + "\" WITH (FORCE)");
			}
		}

		// Invokes the command, types the name (and a password) into its dialog and presses OK.
		private void RunDialog<T>(int command, string name, string password) where T : Form
		{
			fixture.Invoke(databaseCommands, command);
			T dialog = fixture.WaitForForm<T>(TimeSpan.FromSeconds(10));
			fixture.Ui(() =>
			{
				dialog.Controls.Find("txtDbName", true)[0].Text = name;
				dialog.Controls.Find("txtPassword", true)[0].Text = password;
				((Button)dialog.AcceptButton).PerformClick();
			});
		}

		private static bool WaitFor(Func<bool> condition)
		{
			for (int i = 0; i < 300 && !condition(); i++)
				Thread.Sleep(100);
			return condition();
		}

		private static bool DatabaseExists(string name)
		{
			return (long)PackageFixture.OnServer("SELECT count(*) FROM pg_database WHERE datname = @p0", name) == 1;
		}
	}
}
