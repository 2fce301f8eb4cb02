// Stand-in for the IDE (Visual Studio): a window of the automation model (EnvDTE Window): the main window, or the window of a frame.
using System.Drawing;
using EnvDTE;

namespace Ide
{
	internal sealed class IdeDteWindow
	{
		private readonly IdeWindow ide;
		private readonly IdeWindowFrame frame;

		internal IdeDteWindow(IdeWindow ide, IdeWindowFrame frame)
		{
			this.ide = ide;
			this.frame = frame;
		}

		public Window Com
		{
			get { return ComObject.Of<Window>(this); }
		}

		private Rectangle Bounds
		{
			get { return frame == null ? ide.Bounds : frame.Bounds; }
			set
			{
				if (frame == null)
					ide.Bounds = value;
				else
					frame.Bounds = value;
			}
		}

		public int Left
		{
			get { return Bounds.Left; }
			set { Bounds = new Rectangle(value, Bounds.Top, Bounds.Width, Bounds.Height); }
		}

		public int Top
		{
			get { return Bounds.Top; }
			set { Bounds = new Rectangle(Bounds.Left, value, Bounds.Width, Bounds.Height); }
		}

		public int Width
		{
			get { return Bounds.Width; }
			set { Bounds = new Rectangle(Bounds.Left, Bounds.Top, value, Bounds.Height); }
		}

		public int Height
		{
			get { return Bounds.Height; }
			set { Bounds = new Rectangle(Bounds.Left, Bounds.Top, Bounds.Width, value); }
		}

		public bool IsFloating
		{
			get { return frame != null && frame.IsFloating; }
			set
			{
				if (frame != null)
					frame.IsFloating = value;
			}
		}

		/// <summary>
		/// Caption has no setter here, so setting it through the COM face raises
		/// NotImplementedException; in the IDE a window's caption can be set.
		/// </summary>
		public string Caption
		{
			get { return frame == null ? ide.Text : frame.Caption; }
		}

		public bool Visible
		{
			get { return frame == null ? ide.Visible : frame.IsVisible() == 0; }
			set
			{
				if (frame == null)
					ide.Visible = value;
				else if (value)
					frame.Show();
				else
					frame.Hide();
			}
		}

		public EnvDTE.Document get_Document()
		{
			return frame == null || frame.Document == null ? null : frame.Document.Com;
		}

		public void Activate()
		{
			if (frame == null)
				ide.Activate();
			else
				frame.Show();
		}

		public void Close(vsSaveChanges SaveChanges)
		{
			if (frame != null)
				frame.CloseFrame(SaveChanges == vsSaveChanges.vsSaveChangesYes ? 1u : SaveChanges == vsSaveChanges.vsSaveChangesPrompt ? 2u : 0u);
			else
				ide.Close();
		}
	}
}
