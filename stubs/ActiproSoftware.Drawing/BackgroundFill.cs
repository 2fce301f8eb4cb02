// Stand-in for the editor library's drawing fills (ActiproSoftware.Drawing): a fill the editor paints its text area with.
using System.Drawing;

namespace ActiproSoftware.Drawing
{
	public abstract class BackgroundFill
	{
		internal abstract Color Color { get; }
	}
}
