// Stand-in for the syntax editor library (ActiproSoftware.SyntaxEditor): a language read from a language file
// (highlighting styles, lexical tokens, triggers) and the tokenizer that splits a text into its tokens.
using System;
using System.Collections;
using System.Drawing;
using System.Xml;

namespace ActiproSoftware.SyntaxEditor
{
	public class SyntaxLanguage
	{
		private HighlightingStyleCollection styles = new HighlightingStyleCollection();
		private LexicalTokenCollection tokens = new LexicalTokenCollection();
		internal ArrayList Triggers = new ArrayList();

		public HighlightingStyleCollection HighlightingStyles { get { return styles; } }
		public LexicalTokenCollection LexicalTokens { get { return tokens; } }

		// A language with one style and one token, used until a language file is loaded.
		internal static SyntaxLanguage PlainText()
		{
			SyntaxLanguage lang = new SyntaxLanguage();
			lang.styles.List.Add(new HighlightingStyle(SystemColors.WindowText, Color.Empty));
			lang.tokens.List.Add(new LexicalToken("DefaultToken", "Default", null, 0));
			return lang;
		}

		// Reads the XML language file: <Language><Styles><Style Key ForeColor BackColor/>...</Styles>
		// <Tokens><Token Key Style Kind Pattern>words</Token>...</Tokens><Triggers><Trigger Key Character Token/></Triggers></Language>
		internal static SyntaxLanguage Load(string path)
		{
			// The XML read here is this stub's own flat form: a list of styles, tokens with word
			// or symbol lists, and triggers. The library's language definitions are written in its
			// own format, which describes lexical states and pattern groups.
			XmlDocument doc = new XmlDocument();
			doc.Load(path);
			SyntaxLanguage lang = new SyntaxLanguage();
			ArrayList styleKeys = new ArrayList();
			foreach (XmlElement s in doc.DocumentElement.SelectNodes("Styles/Style"))
			{
				styleKeys.Add(s.GetAttribute("Key"));
				lang.styles.List.Add(new HighlightingStyle(ToColor(s.GetAttribute("ForeColor")), ToColor(s.GetAttribute("BackColor"))));
			}
			foreach (XmlElement t in doc.DocumentElement.SelectNodes("Tokens/Token"))
			{
				string pattern = t.HasAttribute("Pattern") ? t.GetAttribute("Pattern") : t.InnerText;
				lang.tokens.List.Add(new LexicalToken(t.GetAttribute("Key"), t.GetAttribute("Kind"),
					pattern.Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries),
					Math.Max(0, styleKeys.IndexOf(t.GetAttribute("Style")))));
			}
			foreach (XmlElement g in doc.DocumentElement.SelectNodes("Triggers/Trigger"))
				lang.Triggers.Add(new Trigger(g.GetAttribute("Key"), g.GetAttribute("Character")[0], g.GetAttribute("Token")));
			return lang;
		}

		private static Color ToColor(string name)
		{
			if (name.Length == 0)
				return Color.Empty;
			if (name[0] == '#')
				return ColorTranslator.FromHtml(name);
			return Color.FromName(name);
		}

		private int TokenOfKind(string kind)
		{
			for (int i = 0; i < tokens.List.Count; i++)
				if (((LexicalToken)tokens.List[i]).Kind == kind)
					return i;
			return 0;
		}

		private LexicalToken Kind(string kind)
		{
			int i = TokenOfKind(kind);
			return ((LexicalToken)tokens.List[i]).Kind == kind ? (LexicalToken)tokens.List[i] : null;
		}

		// Splits text into tokens; each entry is { start, length, token index }.
		internal ArrayList Tokenize(string text)
		{
			// The lexing rules are written into this method. Only the keyword lists, comment
			// delimiters, quote characters and operators come from the file. The library lexes
			// with the patterns and states its language definition gives.
			ArrayList list = new ArrayList();
			LexicalToken lineComment = Kind("LineComment"), blockComment = Kind("BlockComment"), stringStart = Kind("StringStart"), op = Kind("Operator");
			int n = text.Length, i = 0;
			char quote = '\0';
			while (i < n)
			{
				char c = text[i];
				int start = i;
				string kind;
				if (c == '\r' || c == '\n')
				{
					i += (c == '\r' && i + 1 < n && text[i + 1] == '\n') ? 2 : 1;
					kind = "LineTerminator";
				}
				else if (quote != '\0')
				{
					if (c == quote && !(i + 1 < n && text[i + 1] == quote))
					{
						i++;
						quote = '\0';
						kind = "StringEnd";
					}
					else
					{
						bool ws = char.IsWhiteSpace(c);
						while (i < n && text[i] != '\r' && text[i] != '\n' && char.IsWhiteSpace(text[i]) == ws)
						{
							if (text[i] == quote)
							{
								if (i + 1 < n && text[i + 1] == quote)
									i++;
								else
									break;
							}
							i++;
						}
						kind = "StringText";
					}
				}
				else if (char.IsWhiteSpace(c))
				{
					while (i < n && char.IsWhiteSpace(text[i]) && text[i] != '\r' && text[i] != '\n')
						i++;
					kind = "Whitespace";
				}
				else if (lineComment != null && string.CompareOrdinal(text, i, lineComment.Patterns[0], 0, lineComment.Patterns[0].Length) == 0)
				{
					while (i < n && text[i] != '\r' && text[i] != '\n')
						i++;
					kind = "LineComment";
				}
				else if (blockComment != null && string.CompareOrdinal(text, i, blockComment.Patterns[0], 0, blockComment.Patterns[0].Length) == 0)
				{
					int end = text.IndexOf(blockComment.Patterns[1], i + blockComment.Patterns[0].Length, StringComparison.Ordinal);
					i = end < 0 ? n : end + blockComment.Patterns[1].Length;
					kind = "BlockComment";
				}
				else if (stringStart != null && Array.IndexOf(stringStart.Patterns, c.ToString()) >= 0)
				{
					quote = c;
					i++;
					kind = "StringStart";
				}
				else if (char.IsDigit(c))
				{
					while (i < n && char.IsDigit(text[i]))
						i++;
					if (i + 1 < n && text[i] == '.' && char.IsDigit(text[i + 1]))
						for (i++; i < n && char.IsDigit(text[i]); i++) ;
					kind = "Number";
				}
				else if (char.IsLetter(c) || c == '_' || c == '@' || c == '#' || c == '$')
				{
					while (i < n && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '@' || text[i] == '#' || text[i] == '$'))
						i++;
					list.Add(new int[] { start, i - start, WordToken(text.Substring(start, i - start).ToUpperInvariant()) });
					continue;
				}
				else
				{
					i++;
					kind = (op != null && Array.IndexOf(op.Patterns, c.ToString()) >= 0) ? "Operator" : "Default";
				}
				list.Add(new int[] { start, i - start, TokenOfKind(kind) });
			}
			return list;
		}

		private int WordToken(string word)
		{
			for (int i = 0; i < tokens.List.Count; i++)
			{
				LexicalToken t = (LexicalToken)tokens.List[i];
				if (t.Kind == "Word" && Array.IndexOf(t.Patterns, word) >= 0)
					return i;
			}
			return TokenOfKind("Identifier");
		}
	}

	public class SyntaxLanguageCollection
	{
		private ArrayList list = new ArrayList();
		private SyntaxEditor editor;
		private int updating;

		internal SyntaxLanguageCollection(SyntaxEditor editor)
		{
			this.editor = editor;
			list.Add(SyntaxLanguage.PlainText());
		}

		public int Count { get { return list.Count; } }
		public SyntaxLanguage this[int index] { get { return (SyntaxLanguage)list[index]; } }

		public void BeginUpdate()
		{
			updating++;
		}

		// Ends a batch of style changes and paints the text again with the changed styles.
		public void EndUpdate()
		{
			if (--updating <= 0)
			{
				updating = 0;
				editor.Highlight();
			}
		}

		internal void Replace(SyntaxLanguage language)
		{
			list.Clear();
			list.Add(language);
		}
	}

	public class HighlightingStyle
	{
		internal HighlightingStyle(Color foreColor, Color backColor)
		{
			ForeColor = foreColor;
			BackColor = backColor;
		}

		public Color ForeColor { get; set; }
		public Color BackColor { get; set; }
	}

	public class HighlightingStyleCollection
	{
		internal ArrayList List = new ArrayList();

		public HighlightingStyle this[int index] { get { return (HighlightingStyle)List[index]; } }
	}

	public class LexicalToken
	{
		internal string Kind;
		internal string[] Patterns;
		internal int StyleIndex;

		internal LexicalToken(string key, string kind, string[] patterns, int styleIndex)
		{
			Key = key;
			Kind = kind;
			Patterns = patterns;
			StyleIndex = styleIndex;
		}

		public string Key { get; private set; }
	}

	public class LexicalTokenCollection
	{
		internal ArrayList List = new ArrayList();

		public LexicalToken this[int index] { get { return (LexicalToken)List[index]; } }
	}
}
