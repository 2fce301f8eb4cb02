// Stand-in for the IDE (Visual Studio): a position in a text buffer that edits it (EnvDTE EditPoint).
using System;

namespace Ide
{
	internal sealed class IdeEditPoint
	{
		private readonly IdeTextBuffer buffer;
		private int position;

		internal IdeEditPoint(IdeTextBuffer buffer, int position)
		{
			this.buffer = buffer;
			this.position = position;
		}

		// The other end of a range: an edit point of the same buffer or a count of characters.
		private int Other(object pointOrCount)
		{
			IdeEditPoint point = ComObject.TargetOf<IdeEditPoint>(pointOrCount);
			return point != null ? point.position : Math.Max(0, Math.Min(buffer.Text.Length, position + Convert.ToInt32(pointOrCount)));
		}

		public void StartOfDocument()
		{
			position = 0;
		}

		public void EndOfDocument()
		{
			position = buffer.Text.Length;
		}

		public string GetText(object PointOrCount)
		{
			int other = Other(PointOrCount);
			return buffer.Text.Substring(Math.Min(position, other), Math.Abs(other - position));
		}

		public void Insert(string Text)
		{
			buffer.Replace(position, position, Text);
			position += (Text ?? "").Length;
		}

		// Options (vsEPReplaceTextOptions) concern formatting and undo, which this editor does not do.
		public void ReplaceText(object PointOrCount, string Text, int Flags)
		{
			int other = Other(PointOrCount);
			int start = Math.Min(position, other);
			buffer.Replace(start, Math.Max(position, other), Text);
			position = start;
		}
	}
}
