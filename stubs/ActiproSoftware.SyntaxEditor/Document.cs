// Stand-in for the syntax editor library (ActiproSoftware.SyntaxEditor): the editor's document (text, tokens,
// characters, text streams, undo/redo) and its view (selection, selected text, clipboard commands).
using System;
using System.Collections;
using System.Windows.Forms;

namespace ActiproSoftware.SyntaxEditor
{
	public class Document
	{
		private SyntaxEditor editor;
		private EditorView view;
		private UndoRedoManager undoRedo;
		private CharacterCollection characters;
		private ArrayList tokens;

		internal Document(SyntaxEditor editor)
		{
			this.editor = editor;
			view = new EditorView(editor);
			undoRedo = new UndoRedoManager(editor);
			characters = new CharacterCollection(this);
		}

		internal string Text { get { return editor.Box.Text; } }

		public EditorView CurrentView { get { return view; } }
		public Selection Selection { get { return view.Selection; } }
		public CharacterCollection Characters { get { return characters; } }
		public UndoRedoManager UndoRedo { get { return undoRedo; } }

		public string GetSubString(int offset, int length)
		{
			return Text.Substring(offset, length);
		}

		public TextStream GetTextStream(int offset)
		{
			return new TextStream(this, offset);
		}

		// The tokens of the current text, each { start, length, token index }, lexed again after a change.
		internal ArrayList Tokens
		{
			get
			{
				if (tokens == null)
					tokens = editor.LanguageDomain[0].Tokenize(Text);
				return tokens;
			}
		}

		// The text or the language changed: the tokens are lexed again when next asked for.
		internal void InvalidateTokens()
		{
			tokens = null;
		}

		// Index of the token holding the character at offset; Count when offset is at or past the end.
		internal int TokenAt(int offset)
		{
			ArrayList list = Tokens;
			int lo = 0, hi = list.Count - 1;
			while (lo <= hi)
			{
				int mid = (lo + hi) / 2;
				int[] t = (int[])list[mid];
				if (offset < t[0])
					hi = mid - 1;
				else if (offset >= t[0] + t[1])
					lo = mid + 1;
				else
					return mid;
			}
			return list.Count;
		}
	}

	public class EditorView
	{
		private SyntaxEditor editor;
		private Selection selection;

		internal EditorView(SyntaxEditor editor)
		{
			this.editor = editor;
			selection = new Selection(editor, this);
		}

		public Selection Selection { get { return selection; } }

		public string SelectedText
		{
			get { return editor.Box.SelectedText; }
			set { editor.Replace(editor.Box.SelectionStart, editor.Box.SelectionLength, value); }
		}

		public void CopyToClipboard()
		{
			if (editor.Box.SelectionLength > 0)
				Clipboard.SetText(editor.Box.SelectedText);
		}

		public void CutToClipboard()
		{
			if (editor.ReadOnly || editor.Box.SelectionLength == 0)
				return;
			CopyToClipboard();
			editor.Replace(editor.Box.SelectionStart, editor.Box.SelectionLength, "");
		}

		public void PasteFromClipboard()
		{
			if (!editor.ReadOnly && Clipboard.ContainsText())
				editor.Replace(editor.Box.SelectionStart, editor.Box.SelectionLength, Clipboard.GetText());
		}

		// Deletes the selection, or the character after the caret when nothing is selected.
		public void Delete()
		{
			if (editor.ReadOnly)
				return;
			int start = editor.Box.SelectionStart, length = editor.Box.SelectionLength;
			if (length == 0 && start < editor.Box.TextLength)
				length = 1;
			if (length > 0)
				editor.Replace(start, length, "");
		}
	}

	public class Selection
	{
		private SyntaxEditor editor;
		private EditorView view;

		internal Selection(SyntaxEditor editor, EditorView view)
		{
			this.editor = editor;
			this.view = view;
		}

		public EditorView View { get { return view; } }
		public int EndOffset { get { return editor.Box.SelectionStart + editor.Box.SelectionLength; } }

		public Position EndPosition
		{
			get
			{
				int offset = EndOffset;
				return new Position(offset - (editor.Box.Text.LastIndexOf('\n', Math.Max(0, offset - 1), offset) + 1));
			}
		}
	}

	public struct Position
	{
		private int character;

		internal Position(int character)
		{
			this.character = character;
		}

		// The column: characters from the start of the line.
		public int Character { get { return character; } }
	}

	public class UndoRedoManager
	{
		private SyntaxEditor editor;
		private ArrayList undo = new ArrayList();
		private ArrayList redo = new ArrayList();

		internal UndoRedoManager(SyntaxEditor editor)
		{
			this.editor = editor;
		}

		// An edit is { offset, removed text, inserted text }. Typing runs on one line join into one step.
		internal void Record(int offset, string removed, string inserted, bool typed)
		{
			redo.Clear();
			if (typed && removed.Length == 0 && inserted != "\n" && undo.Count > 0)
			{
				object[] last = (object[])undo[undo.Count - 1];
				if ((bool)last[3] && ((string)last[1]).Length == 0 && (int)last[0] + ((string)last[2]).Length == offset && !((string)last[2]).EndsWith("\n"))
				{
					last[2] = (string)last[2] + inserted;
					return;
				}
			}
			undo.Add(new object[] { offset, removed, inserted, typed });
		}

		internal void Clear()
		{
			undo.Clear();
			redo.Clear();
		}

		public void Undo()
		{
			if (editor.ReadOnly || undo.Count == 0)
				return;
			object[] e = (object[])undo[undo.Count - 1];
			undo.RemoveAt(undo.Count - 1);
			editor.Apply((int)e[0], ((string)e[2]).Length, (string)e[1]);
			redo.Add(e);
		}

		public void Redo()
		{
			if (editor.ReadOnly || redo.Count == 0)
				return;
			object[] e = (object[])redo[redo.Count - 1];
			redo.RemoveAt(redo.Count - 1);
			editor.Apply((int)e[0], ((string)e[1]).Length, (string)e[2]);
			undo.Add(e);
		}
	}

	public class Character
	{
		internal Character(char text, int languageIndex, int tokenIndex)
		{
			Text = text;
			LanguageIndex = languageIndex;
			TokenIndex = tokenIndex;
		}

		public char Text { get; private set; }
		public int LanguageIndex { get; private set; }
		// Index in the language's LexicalTokens of the token the character belongs to.
		public int TokenIndex { get; private set; }
	}

	public class CharacterCollection
	{
		private Document document;

		internal CharacterCollection(Document document)
		{
			this.document = document;
		}

		public Character this[int offset]
		{
			get
			{
				string text = document.Text;
				int token = document.TokenAt(offset);
				if (offset < 0 || offset >= text.Length)
					throw new ArgumentOutOfRangeException("offset");
				return new Character(text[offset], 0, ((int[])document.Tokens[token])[2]);
			}
		}
	}

	// Walks the document's tokens from an offset.
	public class TextStream
	{
		private Document document;
		private int position;

		internal TextStream(Document document, int offset)
		{
			this.document = document;
			position = offset;
		}

		public int Position { get { return position; } }

		// Moves to the start of the token holding the position or, when already there, to the start of the token before it.
		public bool GoToPreviousToken()
		{
			ArrayList tokens = document.Tokens;
			int index = document.TokenAt(position);
			if (index < tokens.Count && ((int[])tokens[index])[0] < position)
			{
				position = ((int[])tokens[index])[0];
				return true;
			}
			if (index == 0 || tokens.Count == 0 || position <= 0)
				return false;
			if (index == tokens.Count)
				index = document.TokenAt(Math.Min(position, document.Text.Length) - 1) + 1;
			position = ((int[])tokens[index - 1])[0];
			return true;
		}

		public Character Peek()
		{
			return position >= 0 && position < document.Text.Length ? document.Characters[position] : null;
		}

		public Character PeekReverse()
		{
			return position > 0 && position <= document.Text.Length ? document.Characters[position - 1] : null;
		}
	}
}
