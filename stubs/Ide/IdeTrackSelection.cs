// Stand-in for the IDE (Visual Studio): selection tracking (SVsTrackSelectionEx): the active window reports element values (such as the user context); nothing here reads them.
namespace Ide
{
	public sealed class IdeTrackSelection
	{
		public int OnElementValueChange(uint elementid, int fDontPropagate, object varValue)
		{
			return 0;
		}
	}
}
