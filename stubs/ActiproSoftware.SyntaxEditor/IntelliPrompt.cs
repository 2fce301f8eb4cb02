// Stand-in for the syntax editor library (ActiproSoftware.SyntaxEditor): IntelliPrompt, a member list popup
// (pick a name to insert at the caret) and an info tip popup, both shown on the editor's form.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace ActiproSoftware.SyntaxEditor
{
	public class IntelliPrompt
	{
		private IntelliPromptMemberList memberList;
		private IntelliPromptInfoTip infoTip;

		internal IntelliPrompt(SyntaxEditor editor)
		{
			memberList = new IntelliPromptMemberList(editor);
			infoTip = new IntelliPromptInfoTip(editor);
		}

		public IntelliPromptMemberList MemberList { get { return memberList; } }
		public IntelliPromptInfoTip InfoTip { get { return infoTip; } }

		// The popups sit on the editor's form, above its other controls.
		internal static bool Place(SyntaxEditor editor, Control popup, int offset)
		{
			Form form = editor.FindForm();
			if (form == null)
				return false;
			if (popup.Parent != form)
				form.Controls.Add(popup);
			Point p = form.PointToClient(editor.PointBelow(offset));
			popup.Location = new Point(Math.Max(0, Math.Min(p.X, form.ClientSize.Width - popup.Width)), Math.Max(0, p.Y));
			popup.Visible = true;
			popup.BringToFront();
			return true;
		}
	}

	public class IntelliPromptMemberListItem
	{
		internal string Text;
		internal int ImageIndex;
		internal string Description;

		public IntelliPromptMemberListItem(string text, int imageIndex, string description)
		{
			Text = text;
			ImageIndex = imageIndex;
			Description = description;
		}

		public override string ToString()
		{
			return Text;
		}
	}

	public class IntelliPromptMemberList
	{
		private SyntaxEditor editor;
		private ArrayList items = new ArrayList();
		private ListBox list;
		private ToolTip tip = new ToolTip();
		private Font font;
		private int startOffset;

		internal IntelliPromptMemberList(SyntaxEditor editor)
		{
			this.editor = editor;
			list = new ListBox();
			list.Visible = false;
			list.DrawMode = DrawMode.OwnerDrawFixed;
			list.IntegralHeight = false;
			list.TabStop = false;
			list.DrawItem += new DrawItemEventHandler(List_DrawItem);
			list.SelectedIndexChanged += new EventHandler(List_SelectedIndexChanged);
			list.DoubleClick += delegate { Commit(); };
		}

		public ImageList ImageList { get; set; }

		public Font Font
		{
			get { return font != null ? font : editor.Font; }
			set { font = value; }
		}

		public int Count { get { return items.Count; } }

		internal bool Visible { get { return list.Visible; } }

		public void Add(IntelliPromptMemberListItem item)
		{
			items.Add(item);
		}

		public void Clear()
		{
			items.Clear();
			Close();
		}

		// Shows the items below the caret; typing then selects the first item that starts with the typed text.
		public bool Show()
		{
			if (items.Count == 0)
				return false;
			startOffset = editor.Document.Selection.EndOffset;
			list.Font = Font;
			list.ItemHeight = Math.Max(Font.Height, ImageList != null ? ImageList.ImageSize.Height : 0) + 2;
			list.Items.Clear();
			list.Items.AddRange(items.ToArray());
			list.Size = new Size(220, list.ItemHeight * Math.Min(items.Count, 8) + 4);
			if (!IntelliPrompt.Place(editor, list, startOffset))
				return false;
			list.SelectedIndex = 0;
			return true;
		}

		internal void Close()
		{
			list.Visible = false;
		}

		// Follows the typing after Show: closes when the caret leaves the word, else selects the best match.
		internal void Follow()
		{
			if (!list.Visible)
				return;
			int caret = editor.Document.Selection.EndOffset;
			string text = editor.Text;
			if (caret < startOffset || caret > text.Length)
			{
				Close();
				return;
			}
			string typed = text.Substring(startOffset, caret - startOffset);
			if (!Regex.IsMatch(typed, @"^[\w@#$""]*$"))
			{
				Close();
				return;
			}
			for (int i = 0; i < list.Items.Count; i++)
				if (list.Items[i].ToString().StartsWith(typed, StringComparison.OrdinalIgnoreCase))
				{
					list.SelectedIndex = i;
					return;
				}
		}

		// Keys pressed in the editor while the list is open: arrows move, Enter/Tab insert, Escape closes.
		internal bool HandleKey(Keys key)
		{
			switch (key)
			{
				case Keys.Up:
					list.SelectedIndex = Math.Max(0, list.SelectedIndex - 1);
					return true;
				case Keys.Down:
					list.SelectedIndex = Math.Min(list.Items.Count - 1, list.SelectedIndex + 1);
					return true;
				case Keys.Enter:
				case Keys.Tab:
					Commit();
					return true;
				case Keys.Escape:
					Close();
					return true;
			}
			return false;
		}

		private void Commit()
		{
			IntelliPromptMemberListItem item = list.SelectedItem as IntelliPromptMemberListItem;
			int caret = editor.Document.Selection.EndOffset;
			Close();
			if (item != null && caret >= startOffset)
				editor.Replace(startOffset, caret - startOffset, item.Text);
			editor.Box.Focus();
		}

		private void List_SelectedIndexChanged(object sender, EventArgs e)
		{
			IntelliPromptMemberListItem item = list.SelectedItem as IntelliPromptMemberListItem;
			tip.SetToolTip(list, item != null ? item.Description : null);
			editor.MemberListSelectedItemChanged();
		}

		private void List_DrawItem(object sender, DrawItemEventArgs e)
		{
			e.DrawBackground();
			if (e.Index < 0)
				return;
			IntelliPromptMemberListItem item = (IntelliPromptMemberListItem)list.Items[e.Index];
			int x = e.Bounds.X + 2;
			if (ImageList != null)
			{
				if (item.ImageIndex >= 0 && item.ImageIndex < ImageList.Images.Count)
					ImageList.Draw(e.Graphics, x, e.Bounds.Y + 1, item.ImageIndex);
				x += ImageList.ImageSize.Width + 2;
			}
			using (Brush brush = new SolidBrush(e.ForeColor))
				e.Graphics.DrawString(item.Text, e.Font, brush, x, e.Bounds.Y + 1);
		}
	}

	public class IntelliPromptInfoTip
	{
		private SyntaxEditor editor;
		private StringCollection info = new StringCollection();
		private Label label;

		internal IntelliPromptInfoTip(SyntaxEditor editor)
		{
			this.editor = editor;
			label = new Label();
			label.Visible = false;
			label.AutoSize = true;
			label.BorderStyle = BorderStyle.FixedSingle;
			label.BackColor = SystemColors.Info;
			label.ForeColor = SystemColors.InfoText;
		}

		// Entries in a small markup: <br/> breaks a line, other tags (<b>) are dropped.
		public StringCollection Info { get { return info; } }

		public bool Show(int offset)
		{
			if (info.Count == 0)
				return false;
			// Each entry is turned into plain text here: line breaks are kept, every other tag is
			// removed, and the result is shown in a label. The library's info tip renders its
			// IntelliPrompt markup instead, so bold and other formatting show as formatting there.
			string[] lines = new string[info.Count];
			for (int i = 0; i < info.Count; i++)
				lines[i] = Regex.Replace(Regex.Replace(info[i], @"<br\s*/?>", "\n"), "<[^>]*>", "");
			label.Text = string.Join("\n", lines);
			return IntelliPrompt.Place(editor, label, offset);
		}

		public void Hide()
		{
			label.Visible = false;
		}
	}
}
