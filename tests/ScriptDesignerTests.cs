using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using ActiproSoftware.SyntaxEditor;
using Examples;
using IBM.Data.DB2;
using IBM.Data.Tools.GUI.Designers;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.db2vtask;
using Microsoft.VisualStudio.Shell.Interop;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The script designer (J6), its SQL editors (J7) and project selection (J9), through the example
	/// table designer opened on the Server Explorer's connection, as the start's menu item opens it.
	/// </summary>
	[Collection("Package")]
	public class ScriptDesignerTests : IDisposable
	{
		private const string Schema = "SDT";
		private readonly PackageFixture fixture;
		private readonly List<FenveRa> opened = new List<FenveRa>();

		public ScriptDesignerTests(PackageFixture fixture)
		{
			this.fixture = fixture;
			PackageFixture.OnServer("CREATE SCHEMA IF NOT EXISTS sdt");
		}

		[Fact]
		public void ScriptFollowsTheModeAndTheHeaderAndTrailerEdits()
		{
			IBMVSScriptDesigner designer = Open("T_GEN");
			string script = fixture.Ui(() =>
			{
				designer.ShowScript();
				Control view = designer.CurrentActiveView;
				Find<IBMIntellisenseEditor>(view, "ScriptHeaderEditor").Text = "SET SCHEMA SDT";
				Find<IBMIntellisenseEditor>(view, "ScriptTrailerEditor").Text = "COMMENT ON TABLE SDT.T_GEN IS 'generated'";
				SQLDisplayerWidget widget = Find<SQLDisplayerWidget>(view, "sqlDisplayerWidget1");
				// The script's section keeps the widget's height, between the header and trailer sections.
				Assert.True(widget.Parent.Height > 300, "script section " + widget.Parent.Height);
				return widget.SQLDisplayText;
			});
			int header = script.IndexOf("SET SCHEMA SDT"), create = script.IndexOf("CREATE TABLE SDT.T_GEN"), trailer = script.IndexOf("COMMENT ON TABLE");
			Assert.True(header > 0 && create > header && trailer > create, script);

			SetColumns(designer, "ID INTEGER NOT NULL\r\nNAME VARCHAR(20)");
			script = GenerateIn(designer, IBMVSCodeGenerator.CodeGeneratorMode.ALTER);
			Assert.Contains("ALTER TABLE SDT.T_GEN ADD COLUMN NAME VARCHAR(20)", script);
			Assert.DoesNotContain("CREATE TABLE", script);
			script = GenerateIn(designer, IBMVSCodeGenerator.CodeGeneratorMode.DROP);
			Assert.Contains("DROP TABLE SDT.T_GEN", script);
			Assert.DoesNotContain("ALTER TABLE", script);
			Assert.Contains("COMMENT ON TABLE", script);
		}

		[Fact]
		public void SaveRunsTheScriptOnTheConnection()
		{
			PackageFixture.OnServer("DROP TABLE IF EXISTS sdt.t_run");
			IBMVSScriptDesigner designer = Open("T_RUN");
			// As the user adds a column: a click behind the first line of the Columns code window, Enter and the second line typed.
			fixture.Ui(() =>
			{
				TextBox box = PackageFixture.All(((ScriptCodeEditorView)designer.ListOfDesignerViews[0]).GetCodeEditor(ExampleTableView.ColumnsEditorName)).OfType<TextBox>().Single();
				System.Drawing.Point end = box.GetPositionFromCharIndex(box.TextLength - 1);
				IntPtr at = (IntPtr)((end.Y + 3) << 16 | (end.X + 40));
				PackageFixture.Send(box, 0x201, (IntPtr)1, at);
				PackageFixture.Send(box, 0x202, IntPtr.Zero, at);
				PackageFixture.Type(box, "\rNAME VARCHAR(20)");
				PackageFixture.Send(box, 0x101, (IntPtr)Keys.R, IntPtr.Zero);
				designer.ShowScript();
				Assert.Contains("NAME VARCHAR(20)", Find<SQLDisplayerWidget>(designer.CurrentActiveView, "sqlDisplayerWidget1").SQLDisplayText);
			});
			Save(designer);
			Assert.Equal(2L, PackageFixture.OnServer("SELECT count(*) FROM syscat.columns WHERE tabschema = 'SDT' AND tabname = 'T_RUN'"));
			Assert.Equal(IBMVSCodeGenerator.CodeGeneratorMode.ALTER, fixture.Ui(() => designer.Mode));
		}

		[Fact]
		public void AnInvalidStatementIsReportedAndNothingChanges()
		{
			PackageFixture.OnServer("DROP TABLE IF EXISTS sdt.t_bad, sdt.t_bad_log");
			IBMVSScriptDesigner designer = Open("T_BAD");
			fixture.Ui(() =>
			{
				designer.ShowScript();
				Find<IBMIntellisenseEditor>(designer.CurrentActiveView, "ScriptHeaderEditor").Text = "CREATE TABLE SDT.T_BAD_LOG (X INTEGER)";
			});
			SetColumns(designer, "ID NO_SUCH_TYPE");
			string message = Save(designer);
			Assert.Contains(CNLSString("DesignerExecError"), message);
			// The statement that failed and the server's message are in the Output window.
			Assert.Contains(fixture.Ide.Dte.Output.Text.Values, t => t.Contains("CREATE TABLE SDT.T_BAD (") && t.Contains("\"no_such_type\" does not exist"));
			Assert.Equal(0L, PackageFixture.OnServer("SELECT count(*) FROM syscat.tables WHERE tabschema = 'SDT' AND tabname IN ('T_BAD', 'T_BAD_LOG')"));
			Assert.Equal(IBMVSCodeGenerator.CodeGeneratorMode.CREATE, fixture.Ui(() => designer.Mode));
		}

		[Fact]
		public void TheScriptRunsInOneTransactionAndMayFailOnlyWhereErrorsAreOff()
		{
			PackageFixture.OnServer("DROP TABLE IF EXISTS sdt.t_exec1, sdt.t_exec2");
			string script = "-- <ScriptOptions statementSeparator=\"@\"/>\r\n@\r\n-- <ScriptOptions errors=\"off\"/>\r\n@\r\nDROP TABLE SDT.NO_SUCH\r\n"
				+ "-- <ScriptOptions errors=\"on\"/>\r\n@\r\nCREATE TABLE SDT.T_EXEC1 (TEXT VARCHAR(9) DEFAULT 'a@b')\r\n@\r\n";
			string error;
			using (DbConnection conn = new DB2Connection("Database=" + DB2Connection.DefaultDatabase))
			{
				ScriptExecutor.a(conn).a(script, null, null, out error);
				Assert.Null(error);
				ScriptExecutor.a(conn).a(script.Replace("T_EXEC1", "T_EXEC2") + "INSERT INTO SDT.NO_SUCH VALUES (1)\r\n@\r\n", null, null, out error);
			}
			Assert.Contains("no_such", error);
			Assert.Equal(1L, PackageFixture.OnServer("SELECT count(*) FROM syscat.tables WHERE tabschema = 'SDT' AND tabname IN ('T_EXEC1', 'T_EXEC2')"));
		}

		[Fact]
		public void AddToProjectWritesTheScriptIntoTheChosenProject()
		{
			string projectFile = Path.Combine(fixture.SolutionFolder, "Db2Project", "Db2Project.ibmdbp");
			Directory.CreateDirectory(Path.GetDirectoryName(projectFile));
			File.WriteAllText(projectFile, "<DB2Project Name=\"Db2Project\" />\r\n");
			fixture.Ui(() => ((EnvDTE._DTE)fixture.Ide.Dte.Com).Solution.AddFromFile(projectFile, false));
			IBMVSScriptDesigner designer = Open("T_PRJ");

			fixture.Post(() => designer.AddToProjectScript());
			IBMVSAddToProjectForm form = fixture.WaitForForm<IBMVSAddToProjectForm>();
			fixture.Ui(() =>
			{
				IBMVSSelectProjWidget widget = form.Controls.OfType<IBMVSSelectProjWidget>().Single();
				// Settings without project options select the solution's project, and no file dialog opens.
				widget.ReadXML(new XmlDocument().CreateElement("SETTINGS"));
				Assert.Equal(projectFile, widget.existingProjSelection.Text);
				widget.existingProjRadioBtn.Checked = true;
				widget.existingProjSelection.SelectedItem = projectFile;
				((Button)form.AcceptButton).PerformClick();
			});
			string script = Path.Combine(Path.GetDirectoryName(projectFile), "Script1.sql");
			fixture.WaitUntil(() => fixture.Ide.Frames.Any(f => f.Moniker == script), what: "The script's editor");
			Assert.Contains("CREATE TABLE SDT.T_PRJ", File.ReadAllText(script));
			Assert.Contains("Script1.sql", File.ReadAllText(projectFile));
		}

		[Fact]
		public void TheHeaderEditorListsMembersAndShowsParameterTips()
		{
			PackageFixture.OnServer("CREATE TABLE IF NOT EXISTS sdt.t_members (member_id INTEGER, member_name VARCHAR(10))");
			PackageFixture.OnServer("CREATE OR REPLACE FUNCTION sdt.f_tip(a INTEGER) RETURNS INTEGER AS 'SELECT a' LANGUAGE sql");
			IBMVSScriptDesigner designer = Open("T_LIST");
			SyntaxEditor editor = fixture.Ui(() =>
			{
				designer.ShowScript();
				return (SyntaxEditor)Find<IBMIntellisenseEditor>(designer.CurrentActiveView, "ScriptHeaderEditor").db2IntellisenseEditorWidget;
			});
			Assert.Contains("T_MEMBERS", Type(editor, "SELECT * FROM SDT."));
			string[] columns = Type(editor, "T_MEMBERS WHERE T_MEMBERS.");
			Assert.Contains("MEMBER_ID", columns);
			Assert.Contains("MEMBER_NAME", columns);

			// '(' after a routine name shows its parameters below the name.
			TextBoxBase box = fixture.Ui(() => editor.Controls.OfType<TextBoxBase>().Single());
			fixture.Ui(() =>
			{
				editor.IntelliPrompt.MemberList.Clear();
				editor.Text = "VALUES 1 + ";
				box.Select(box.TextLength, 0);
				PackageFixture.Type(box, "SDT.F_TIP(");
			});
			Label tip = null;
			fixture.WaitUntil(() => (tip = editor.FindForm().Controls.OfType<Label>().FirstOrDefault(l => l.Visible && l.Text == "F_TIP(A INTEGER)")) != null,
				what: "The parameter tip");
			Assert.Equal(fixture.Ui(() => editor.FindForm().PointToClient(box.PointToScreen(box.GetPositionFromCharIndex(11))).X), fixture.Ui(() => tip.Left));
		}

		[Fact]
		public void TheHeaderEditorLoadsAndSavesSqlFiles()
		{
			string input = Path.Combine(fixture.SolutionFolder, "in.sql"), output = Path.Combine(fixture.SolutionFolder, "out.sql");
			File.WriteAllText(input, "SET SCHEMA SDT");
			IBMVSScriptDesigner designer = Open("T_FILE");
			IBMIntellisenseEditor header = fixture.Ui(() =>
			{
				designer.ShowScript();
				return Find<IBMIntellisenseEditor>(designer.CurrentActiveView, "ScriptHeaderEditor");
			});
			ChooseFile(header, "LOAD_FROM_FILE", input, "Open");
			fixture.WaitUntil(() => header.Text == "SET SCHEMA SDT", what: "The loaded text");
			Assert.Contains("SET SCHEMA SDT", fixture.Ui(() => Find<SQLDisplayerWidget>(designer.CurrentActiveView, "sqlDisplayerWidget1").SQLDisplayText));
			ChooseFile(header, "MENU_SAVE_TO_FILE_CMD", output, "Save");
			fixture.WaitUntil(() => File.Exists(output), what: "The saved file");
			Assert.Equal("SET SCHEMA SDT", File.ReadAllText(output));
		}

		// Clicks the editor's context menu item and answers its file dialog with the path.
		private void ChooseFile(IBMIntellisenseEditor editor, string itemKey, string path, string button)
		{
			fixture.Post(() => editor.ContextMenu.MenuItems.Cast<MenuItem>().First(m => m.Visible && m.Text == CNLSString(itemKey)).PerformClick());
			Form dialog = fixture.WaitForForm<Form>(match: f => f.GetType().Name == "DialogForm");
			fixture.Ui(() =>
			{
				dialog.Controls.OfType<ComboBox>().First(c => c.Text.Length == 0).Text = path;
				dialog.Controls.OfType<Button>().First(b => b.Text == button).PerformClick();
			});
		}

		// Types the text at the end of the editor's text and returns the member list that shows.
		private string[] Type(SyntaxEditor editor, string text)
		{
			fixture.Ui(() =>
			{
				editor.IntelliPrompt.MemberList.Clear();
				TextBoxBase box = editor.Controls.OfType<TextBoxBase>().Single();
				box.Select(box.TextLength, 0);
				PackageFixture.Type(box, text);
			});
			ListBox list = null;
			fixture.WaitUntil(() => (list = editor.FindForm().Controls.OfType<ListBox>().FirstOrDefault(l => l.Visible && l.Items.Count > 0 && l.Items[0] is IntelliPromptMemberListItem)) != null,
				what: "The member list");
			return fixture.Ui(() => list.Items.Cast<object>().Select(i => i.ToString()).ToArray());
		}

		private IBMVSScriptDesigner Open(string table)
		{
			FenveRa designer = fixture.Ui(() => ExampleRunner.Run(fixture.Ide.Connections.Connections.Keys.First(), Schema, table));
			opened.Add(designer);
			return (IBMVSScriptDesigner)designer;
		}

		// The designers a test opened are closed unsaved, so that nothing asks about them later, and the server is left as the
		// test found it.
		public void Dispose()
		{
			fixture.Ui(() => opened.ForEach(d => d.WindowFrame.CloseFrame((uint)__FRAMECLOSE.FRAMECLOSE_NoSave)));
			PackageFixture.OnServer("DROP SCHEMA sdt CASCADE");
		}

		// Edits the column definitions in the design view's code editor.
		private void SetColumns(IBMVSScriptDesigner designer, string columns)
		{
			fixture.Ui(() => ((ScriptCodeEditorView)designer.ListOfDesignerViews[0]).GetCodeEditor(ExampleTableView.ColumnsEditorName).SetText(columns));
		}

		private static string GenerateIn(IBMVSScriptDesigner designer, IBMVSCodeGenerator.CodeGeneratorMode mode)
		{
			designer.Mode = mode;
			return designer.GenerateCode();
		}

		// Saves the designer's document as the IDE's Save button does, answering the question to run the
		// script with Yes; returns the text of the message box that came after it, if any.
		private string Save(IBMVSScriptDesigner designer)
		{
			fixture.Ui(() => designer.Activate());
			bool saved = false;
			fixture.Post(() => { fixture.Ide.CommandBars.Standard.Items.First(i => i.Caption == "Save").Execute(); saved = true; });
			string message = null;
			bool boxShown = false;
			while (true)
			{
				fixture.WaitUntil(() => (boxShown = Application.OpenForms.OfType<Form>().Any(f => f.Visible && f.GetType().Name == "MessageBoxForm")) || saved, what: "The save");
				if (!boxShown)
					return message;
				message = fixture.CloseMessageBox(DialogResult.Yes);
			}
		}

		private static T Find<T>(Control parent, string name) where T : Control
		{
			return (T)parent.Controls.Find(name, true)[0];
		}

		private static string CNLSString(string key)
		{
			return IBM.Data.Tools.Utilities.Common.CNLS.loadString(key);
		}
	}
}
