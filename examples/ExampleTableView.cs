/*
 * Shows an ExampleTable in the example designer's design view and writes edits back to it.
 * FromObject puts the name in a text box and copies the column list into a private list, which
 * ShowColumns writes into the columns code view. That code view may not exist yet when FromObject
 * runs, so PostInitialize writes the held list again once it does. ToObject reads the name back
 * and rebuilds the columns from the editor text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using IBM.Data.Tools.GUI.Designers;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Utilities.Common;

namespace Examples
{
	/// <summary>
	/// The example designer's one design view. Its controls become collapsible sections in tab
	/// order: the table's name, and its column definitions in a code view (one per line).
	/// </summary>
	public class ExampleTableView : ScriptCodeEditorView
	{
		/// <summary>
		/// GetCodeEditor finds the columns code view by this name, so the constructor and every
		/// lookup must use the same value.
		/// </summary>
		public const string ColumnsEditorName = "COLUMNS";
		private readonly IBMVSWidgetCore tableSection = new IBMVSWidgetCore();
		private readonly TextBox nameBox = new TextBox();
		private readonly IBMVSIDECodeEditor columnsSection = new IBMVSIDECodeEditor();
		/// <summary>
		/// Carries the columns from FromObject until the code view exists, and still holds them
		/// when ToObject finds no editor.
		/// </summary>
		private List<string> columns = new List<string>();

		public ExampleTableView()
		{
			DesignerTitle = CNLS.loadString("TABLE_COLUMNS_VIEW_TITLE");
			ToolbarActivateToolTip = DesignerTitle;

			Label nameLabel = new Label();
			nameLabel.Text = "Name:";
			nameLabel.SetBounds(8, 10, 60, 20);
			nameBox.SetBounds(72, 7, 300, 20);
			tableSection.Name = "Table";
			tableSection.TitleCaption = "Table";
			tableSection.ExpandInitially = true;
			tableSection.Height = 40;
			tableSection.TabIndex = 0;
			tableSection.Controls.Add(nameLabel);
			tableSection.Controls.Add(nameBox);

			columnsSection.Name = ColumnsEditorName;
			columnsSection.TitleCaption = "Columns";
			columnsSection.ExpandInitially = true;
			columnsSection.TabIndex = 1;

			Controls.Add(tableSection);
			Controls.Add(columnsSection);
		}

		public override void FromObject(Core obj)
		{
			nameBox.Text = obj.Name;
			// The new list keeps edits from reaching the given table's own list before ToObject
			// runs.
			columns = new List<string>(((ExampleTable)obj).Columns);
			ShowColumns();
		}

		public override void ToObject(Core obj)
		{
			obj.Name = nameBox.Text.Trim();
			CodeView editor = GetCodeEditor(ColumnsEditorName);
			// With no editor, columns still holds the list from FromObject, so the table gets back
			// the same columns.
			if (editor != null)
			{
				columns.Clear();
				// Splitting on '\n' leaves a '\r' that Trim removes, and trailing commas are cut,
				// so "ID INTEGER NOT NULL,\r" gives "ID INTEGER NOT NULL"; blank lines and lines
				// with only commas are dropped.
				foreach (string line in editor.GetText().Split('\n'))
				{
					if (line.Trim().TrimEnd(',').Length > 0)
						columns.Add(line.Trim().TrimEnd(','));
				}
			}
			((ExampleTable)obj).Columns = new List<string>(columns);
		}

		/// <summary>
		/// The code view exists once the designer's window is open.
		/// </summary>
		protected override void PostInitialize()
		{
			ShowColumns();
		}

		private void ShowColumns()
		{
			CodeView editor = GetCodeEditor(ColumnsEditorName);
			// The lines are written without commas, so ToObject gets back the same entries.
			if (editor != null)
				editor.SetText(string.Join("\r\n", columns.ToArray()));
		}
	}
}
