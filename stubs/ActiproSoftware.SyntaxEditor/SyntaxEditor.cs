// Stand-in for the syntax editor library (ActiproSoftware.SyntaxEditor): a code editor control on a RichTextBox,
// with token colouring from a loaded language, its own undo/redo, margins, triggers and IntelliPrompt popups.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ActiproSoftware.SyntaxEditor
{
	public class SyntaxEditor : ScrollableControl
	{
		internal EditorBox Box;
		private Document document;
		private SyntaxLanguageCollection languageDomain;
		private IntelliPrompt intelliPrompt;
		private VisualStyle textAreaVisualStyle;
		private string lastText = "";
		private int quiet;
		private char typedChar;
		private bool unicodeEnabled = true;
		private WordWrapType wordWrap = WordWrapType.None;
		private bool indicatorMarginVisible = true;
		private int indicatorMarginWidth = 16;
		private int lineNumberMarginWidth = 0;
		private int selectionMarginWidth = 8;

		public event TriggerEventHandler Trigger;
		public new event DocumentModificationEventHandler TextChanged;
		public event EventHandler IntelliPromptMemberListSelectedItemChanged;

		public SyntaxEditor()
		{
			Box = new EditorBox(this);
			Box.BorderStyle = BorderStyle.None;
			Box.DetectUrls = false;
			Box.HideSelection = false;
			Box.WordWrap = false;
			Box.AcceptsTab = true;
			Box.TextChanged += new EventHandler(Box_TextChanged);
			Box.VScroll += delegate { Invalidate(); };
			Box.KeyDown += delegate(object s, KeyEventArgs e) { OnKeyDown(e); };
			Box.KeyUp += delegate(object s, KeyEventArgs e) { OnKeyUp(e); };
			Box.KeyPress += new KeyPressEventHandler(Box_KeyPress);
			Box.GotFocus += delegate { base.OnGotFocus(EventArgs.Empty); };
			Box.LostFocus += delegate { base.OnLostFocus(EventArgs.Empty); };
			Box.MouseDown += delegate(object s, MouseEventArgs e) { intelliPrompt.MemberList.Close(); };
			Controls.Add(Box);
			document = new Document(this);
			languageDomain = new SyntaxLanguageCollection(this);
			intelliPrompt = new IntelliPrompt(this);
			textAreaVisualStyle = new VisualStyle(this);
			SetStyle(ControlStyles.ResizeRedraw, true);
			BackColor = SystemColors.Window;
			LayoutBox();
		}

		public Document Document { get { return document; } }
		public SyntaxLanguageCollection LanguageDomain { get { return languageDomain; } }
		public IntelliPrompt IntelliPrompt { get { return intelliPrompt; } }
		public VisualStyle TextAreaVisualStyle { get { return textAreaVisualStyle; } }

		public bool ReadOnly
		{
			get { return Box.ReadOnly; }
			set { Box.ReadOnly = value; }
		}

		public bool AcceptTab
		{
			get { return Box.AcceptsTab; }
			set { Box.AcceptsTab = value; }
		}

		// When false, typed characters outside ASCII are refused.
		public bool UnicodeEnabled
		{
			get { return unicodeEnabled; }
			set { unicodeEnabled = value; }
		}

		// The text box wraps at word boundaries for both wrapping modes.
		public WordWrapType WordWrap
		{
			get { return wordWrap; }
			set
			{
				wordWrap = value;
				Box.WordWrap = value != WordWrapType.None;
				Box.ScrollBars = value == WordWrapType.None ? RichTextBoxScrollBars.Both : RichTextBoxScrollBars.Vertical;
			}
		}

		public bool IndicatorMarginVisible
		{
			get { return indicatorMarginVisible; }
			set { indicatorMarginVisible = value; LayoutBox(); }
		}

		public int IndicatorMarginWidth
		{
			get { return indicatorMarginWidth; }
			set { indicatorMarginWidth = value; LayoutBox(); }
		}

		public int LineNumberMarginWidth
		{
			get { return lineNumberMarginWidth; }
			set { lineNumberMarginWidth = value; LayoutBox(); }
		}

		public int SelectionMarginWidth
		{
			get { return selectionMarginWidth; }
			set { selectionMarginWidth = value; LayoutBox(); }
		}

		// Setting the text loads a new document: it is not an undoable edit and clears the undo history.
		public override string Text
		{
			get { return Box.Text; }
			set
			{
				quiet++;
				try
				{
					Box.Text = Normalize(value);
				}
				finally
				{
					quiet--;
				}
				document.UndoRedo.Clear();
				Changed();
			}
		}

		// Reads the language file (the XML form SyntaxLanguage.Load describes) and colours the text with it.
		public void LoadLanguageDomainFromBinary(string path)
		{
			languageDomain.Replace(SyntaxLanguage.Load(path));
			document.InvalidateTokens();
			Highlight();
		}

		private static string Normalize(string text)
		{
			return text == null ? "" : text.Replace("\r\n", "\n").Replace('\r', '\n');
		}

		// An edit made by the editor's commands: recorded for undo like typing.
		internal void Replace(int offset, int length, string text)
		{
			Box.Select(offset, length);
			Box.SelectedText = Normalize(text);
		}

		// Replays an undo or redo step without recording it again.
		internal void Apply(int offset, int length, string text)
		{
			quiet++;
			try
			{
				Box.Select(offset, length);
				Box.SelectedText = text;
			}
			finally
			{
				quiet--;
			}
			Changed();
		}

		private void Box_KeyPress(object sender, KeyPressEventArgs e)
		{
			OnKeyPress(e);
			if (!e.Handled && !unicodeEnabled && e.KeyChar > 127)
				e.Handled = true;
			typedChar = e.Handled ? '\0' : e.KeyChar;
		}

		// Works out what changed from the text before, records it for undo, then raises the events.
		private void Box_TextChanged(object sender, EventArgs e)
		{
			if (quiet > 0)
				return;
			string text = Box.Text;
			int prefix = 0, max = Math.Min(text.Length, lastText.Length);
			while (prefix < max && text[prefix] == lastText[prefix])
				prefix++;
			int suffix = 0;
			while (suffix < max - prefix && text[text.Length - 1 - suffix] == lastText[lastText.Length - 1 - suffix])
				suffix++;
			string removed = lastText.Substring(prefix, lastText.Length - prefix - suffix);
			string inserted = text.Substring(prefix, text.Length - prefix - suffix);
			bool typed = typedChar != '\0' && inserted.Length == 1;
			typedChar = '\0';
			if (removed.Length > 0 || inserted.Length > 0)
				document.UndoRedo.Record(prefix, removed, inserted, typed);
			Changed();
			if (typed)
				RaiseTrigger(inserted[0], prefix);
		}

		private void Changed()
		{
			document.InvalidateTokens();
			lastText = Box.Text;
			Highlight();
			intelliPrompt.MemberList.Follow();
			if (TextChanged != null)
				TextChanged(this, new DocumentModificationEventArgs());
			Invalidate();
		}

		private void RaiseTrigger(char c, int offset)
		{
			SyntaxLanguage language = languageDomain[0];
			foreach (Trigger trigger in language.Triggers)
			{
				if (trigger.Character != c)
					continue;
				Character ch = document.Characters[offset];
				if (trigger.TokenKey.Length > 0 && language.LexicalTokens[ch.TokenIndex].Key != trigger.TokenKey)
					continue;
				if (Trigger != null)
					Trigger(this, new TriggerEventArgs(trigger));
			}
		}

		// Colours each run of tokens with its highlighting style, keeping the caret and selection.
		internal void Highlight()
		{
			if (languageDomain == null)
				return;
			SyntaxLanguage language = languageDomain[0];
			int start = Box.SelectionStart, length = Box.SelectionLength;
			quiet++;
			try
			{
				Color runColor = Color.Empty;
				int runStart = 0, end = 0;
				foreach (int[] token in document.Tokens)
				{
					Color c = language.HighlightingStyles[language.LexicalTokens[token[2]].StyleIndex].ForeColor;
					if (c.IsEmpty)
						c = ForeColor;
					if (c != runColor)
					{
						if (end > runStart)
							ColorRun(runStart, end - runStart, runColor);
						runStart = token[0];
						runColor = c;
					}
					end = token[0] + token[1];
				}
				if (end > runStart)
					ColorRun(runStart, end - runStart, runColor);
				Box.Select(start, length);
			}
			finally
			{
				quiet--;
			}
		}

		private void ColorRun(int start, int length, Color color)
		{
			Box.Select(start, length);
			if (Box.SelectionColor != color)
				Box.SelectionColor = color;
		}

		internal void MemberListSelectedItemChanged()
		{
			if (IntelliPromptMemberListSelectedItemChanged != null)
				IntelliPromptMemberListSelectedItemChanged(this, EventArgs.Empty);
		}

		// Screen point just below the character at offset.
		internal Point PointBelow(int offset)
		{
			offset = Math.Max(0, Math.Min(offset, Box.TextLength));
			Point p = Box.GetPositionFromCharIndex(offset);
			return Box.PointToScreen(new Point(p.X, p.Y + Box.Font.Height + 2));
		}

		private int MarginWidth
		{
			get { return (indicatorMarginVisible ? indicatorMarginWidth : 0) + lineNumberMarginWidth + selectionMarginWidth; }
		}

		private void LayoutBox()
		{
			Box.SetBounds(MarginWidth, 0, Math.Max(0, ClientSize.Width - MarginWidth), ClientSize.Height);
			Invalidate();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			LayoutBox();
		}

		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);
			Box.BackColor = BackColor;
		}

		protected override void OnForeColorChanged(EventArgs e)
		{
			base.OnForeColorChanged(e);
			Highlight();
		}

		// The editor's menu is the text box's menu too.
		protected override void OnContextMenuChanged(EventArgs e)
		{
			base.OnContextMenuChanged(e);
			Box.ContextMenu = ContextMenu;
		}

		protected override void OnGotFocus(EventArgs e)
		{
			Box.Focus();
		}

		// Focus passing on to the text box is no loss of focus for the editor.
		protected override void OnLostFocus(EventArgs e)
		{
			if (!Box.Focused)
				base.OnLostFocus(e);
		}

		// Paints the margins: the line numbers of the visible lines in the line number margin.
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (lineNumberMarginWidth <= 0)
				return;
			int left = indicatorMarginVisible ? indicatorMarginWidth : 0;
			Rectangle area = new Rectangle(left, 0, lineNumberMarginWidth, ClientSize.Height);
			// The first visible line, counted in the text (Mono's GetLineFromCharIndex counts from 1).
			int first = Box.Text.Substring(0, Box.GetCharIndexFromPosition(new Point(1, 1))).Split('\n').Length - 1;
			int count = Box.Lines.Length;
			using (Brush brush = new SolidBrush(SystemColors.GrayText))
			using (StringFormat format = new StringFormat())
			{
				format.Alignment = StringAlignment.Far;
				for (int line = first; line < count; line++)
				{
					int y = Box.GetPositionFromCharIndex(Box.GetFirstCharIndexFromLine(line)).Y;
					if (y > ClientSize.Height)
						break;
					e.Graphics.DrawString((line + 1).ToString(), Font, brush, new RectangleF(area.X, y, area.Width, Font.Height), format);
				}
			}
		}
	}

	// The text box inside the editor: undo, redo and clipboard keys go through the editor's document.
	internal class EditorBox : RichTextBox
	{
		private SyntaxEditor editor;

		internal EditorBox(SyntaxEditor editor)
		{
			this.editor = editor;
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			IntelliPromptMemberList list = editor.IntelliPrompt.MemberList;
			if (list.Visible && list.HandleKey(keyData))
				return true;
			switch (keyData)
			{
				case Keys.Control | Keys.Z:
					editor.Document.UndoRedo.Undo();
					return true;
				case Keys.Control | Keys.Y:
					editor.Document.UndoRedo.Redo();
					return true;
				case Keys.Control | Keys.C:
					editor.Document.CurrentView.CopyToClipboard();
					return true;
				case Keys.Control | Keys.X:
					editor.Document.CurrentView.CutToClipboard();
					return true;
				case Keys.Control | Keys.V:
					editor.Document.CurrentView.PasteFromClipboard();
					return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}
	}
}
