// Stand-in for the IDE (Visual Studio): one pane of the Output window (IVsOutputWindowPane).
namespace Ide
{
	internal sealed class IdeOutputPane
	{
		private readonly IdeOutputWindow window;

		internal IdeOutputPane(IdeOutputWindow window, string name)
		{
			this.window = window;
			Name = name;
			Text = "";
		}

		public string Name { get; private set; }

		public string Text { get; internal set; }

		public override string ToString()
		{
			return Name;
		}

		public int OutputStringThreadSafe(string pszOutputString)
		{
			window.Append(this, pszOutputString);
			return 0;
		}
	}
}
