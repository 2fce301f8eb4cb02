// Stand-in for the syntax editor library (ActiproSoftware.SyntaxEditor): word wrap modes, triggers, the
// document modification and trigger events, and the visual style of the text area.
using System;
using ActiproSoftware.Drawing;

namespace ActiproSoftware.SyntaxEditor
{
	public enum WordWrapType
	{
		None,
		Word,
		Character
	}

	// A character that, typed where the language lexes it as the named token, raises the editor's Trigger event.
	public class Trigger
	{
		internal char Character;
		internal string TokenKey;

		internal Trigger(string key, char character, string tokenKey)
		{
			Key = key;
			Character = character;
			TokenKey = tokenKey;
		}

		public string Key { get; private set; }
	}

	public delegate void TriggerEventHandler(object sender, TriggerEventArgs e);

	public class TriggerEventArgs : EventArgs
	{
		internal TriggerEventArgs(Trigger trigger)
		{
			Trigger = trigger;
		}

		public Trigger Trigger { get; private set; }
	}

	public delegate void DocumentModificationEventHandler(object sender, DocumentModificationEventArgs e);

	public class DocumentModificationEventArgs : EventArgs
	{
	}

	public class VisualStyle
	{
		private SyntaxEditor editor;
		private BackgroundFill fill;

		internal VisualStyle(SyntaxEditor editor)
		{
			this.editor = editor;
		}

		// The fill paints the text area's background.
		public BackgroundFill BackgroundFill
		{
			get { return fill; }
			set
			{
				fill = value;
				if (value != null)
					editor.BackColor = value.Color;
			}
		}
	}
}
