/*
 * Drives the package's create and drop database commands end to end. Each test posts a command,
 * fills in its modal dialog through RunDialog, and then polls the server with WaitFor and
 * DatabaseExists until the change shows up. Database names carry Environment.TickCount so that
 * they differ from run to run.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using IBM.Data.Tools.GUI.Designers;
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
				// IF EXISTS lets the cleanup run whether or not the dialog got as far as creating
				// the database.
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
			// The output pane's text is read inside fixture.Ui on each poll, so each check sees
			// the text written so far.
			Assert.True(WaitFor(() => fixture.Ui(() => fixture.Ide.Dte.Output.Text["Database Tools"]).Contains("Creating database " + name + " failed: 28P01: password authentication failed")));
			Assert.False(DatabaseExists(name));
		}

		// Invokes the command, types the name (and a password) into its dialog and presses OK.
		private void RunDialog<T>(int command, string name, string password) where T : Form
		{
			// Invoke posts the command without waiting, because the modal dialog it opens would
			// block a waiting call; WaitForForm then finds that dialog.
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
			// Polls up to 300 times with 100 ms sleeps, about 30 seconds, then checks once more,
			// so a condition met during the last sleep still counts.
			for (int i = 0; i < 300 && !condition(); i++)
				Thread.Sleep(100);
			return condition();
		}

		private static bool DatabaseExists(string name)
		{
			// pg_database has one row per database name, so the count is 0 or 1; the unboxing cast
			// needs ExecuteScalar to return it as a long.
			return (long)PackageFixture.OnServer("SELECT count(*) FROM pg_database WHERE datname = @p0", name) == 1;
		}
	}
}
