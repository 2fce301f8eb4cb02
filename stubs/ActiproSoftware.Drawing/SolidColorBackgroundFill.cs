// Stand-in for the editor library's drawing fills (ActiproSoftware.Drawing): one solid colour.
using System.Drawing;

namespace ActiproSoftware.Drawing
{
	public class SolidColorBackgroundFill : BackgroundFill
	{
		private Color color;

		public SolidColorBackgroundFill(Color color)
		{
			this.color = color;
		}

		internal override Color Color { get { return color; } }
	}
}
