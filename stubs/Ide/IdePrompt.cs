// Stand-in for the IDE (Visual Studio): a small form of labelled text fields the start uses to ask for the arguments of an entry.
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Ide
{
	public sealed class IdePrompt : Form
	{
		private readonly TextBox[] boxes;

		public IdePrompt(string title, string[] labels, string[] values)
		{
			Text = title;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(340, 50 + labels.Length * 28);
			boxes = new TextBox[labels.Length];
			for (int i = 0; i < labels.Length; i++)
			{
				Controls.Add(new Label { Text = labels[i], Location = new Point(10, 13 + i * 28), Size = new Size(110, 20) });
				boxes[i] = new TextBox { Text = values[i], Location = new Point(125, 10 + i * 28), Size = new Size(205, 20) };
				Controls.Add(boxes[i]);
			}
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(174, 15 + labels.Length * 28) };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(255, 15 + labels.Length * 28) };
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public string[] Values
		{
			get { return boxes.Select(b => b.Text.Trim()).ToArray(); }
		}

		// The values entered, or null when the user cancels.
		public static string[] Ask(IWin32Window owner, string title, string[] labels, string[] values)
		{
			using (IdePrompt prompt = new IdePrompt(title, labels, values))
				return prompt.ShowDialog(owner) == DialogResult.OK ? prompt.Values : null;
		}
	}
}
