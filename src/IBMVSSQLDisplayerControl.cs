using System;
using System.IO;
using System.Windows.Forms;
using ActiproSoftware.SyntaxEditor;

namespace IBM.Data.Tools.GUI.Designers
{
	/// <summary>
	/// The SQL text control of the SQL displayer, and the load and save of SQL files that every SQL
	/// editor of the designers offers in its context menu.
	/// </summary>
	public class IBMVSSQLDisplayerControl : SyntaxEditor
	{
		private const string SqlFileFilter = "SQL (*.sql)|*.sql|All (*.*)|*.*";

		public static SaveFileDialog m_SaveFileDialog;
		public static OpenFileDialog m_OpenFileDialog;

		public IBMVSSQLDisplayerControl()
		{
			ContextMenu = IBMCreateMenu(new EventHandler(OnLoadFromFile), new EventHandler(OnSaveToFile));
		}

		/// <summary>
		/// A read-only control shows its text without letting it be edited or replaced from a file.
		/// </summary>
		public bool ReadOnlyMode
		{
			get { return ReadOnly; }
			set { ReadOnly = value; }
		}

		/// <summary>
		/// A context menu holding the keyboard entries for loading (Ctrl+E) and saving (Ctrl+I) a SQL
		/// file, load first; they are not shown, since the owner adds the visible items it wants.
		/// </summary>
		public static ContextMenu IBMCreateMenu(EventHandler onLoad, EventHandler onSave)
		{
			MenuItem load = new MenuItem("Load", onLoad, Shortcut.CtrlE);
			MenuItem save = new MenuItem("Save", onSave, Shortcut.CtrlI);
			load.Visible = false;
			save.Visible = false;
			return new ContextMenu(new MenuItem[] { load, save });
		}

		/// <summary>
		/// Asks for a SQL file and puts its text into the editor; false when the editor is read-only,
		/// the user cancels or the file cannot be read (the user is told why).
		/// </summary>
		public static bool IBMLoadQueryIntoFileFromMenu(object sender, EventArgs e, SyntaxEditor editor)
		{
			if (editor.ReadOnly)
				return false;
			if (m_OpenFileDialog == null)
				m_OpenFileDialog = new OpenFileDialog();
			m_OpenFileDialog.Filter = SqlFileFilter;
			if (m_OpenFileDialog.ShowDialog(editor.FindForm()) != DialogResult.OK)
				return false;
			try
			{
				editor.Text = File.ReadAllText(m_OpenFileDialog.FileName);
				return true;
			}
			catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
			{
				MessageBox.Show(editor, ex.Message, m_OpenFileDialog.FileName);
				return false;
			}
		}

		/// <summary>
		/// Asks for a file name and writes the editor's text into it.
		/// </summary>
		public static void SaveQueryIntoFileFromMenu(object sender, EventArgs e, SyntaxEditor editor)
		{
			if (m_SaveFileDialog == null)
				m_SaveFileDialog = new SaveFileDialog();
			m_SaveFileDialog.Filter = SqlFileFilter;
			if (m_SaveFileDialog.ShowDialog(editor.FindForm()) != DialogResult.OK)
				return;
			try
			{
				File.WriteAllText(m_SaveFileDialog.FileName, editor.Text);
			}
			catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
			{
				MessageBox.Show(editor, ex.Message, m_SaveFileDialog.FileName);
			}
		}

		private void OnLoadFromFile(object sender, EventArgs e)
		{
			IBMLoadQueryIntoFileFromMenu(sender, e, this);
		}

		private void OnSaveToFile(object sender, EventArgs e)
		{
			SaveQueryIntoFileFromMenu(sender, e, this);
		}
	}
}
