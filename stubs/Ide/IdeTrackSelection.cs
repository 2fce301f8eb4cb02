// Stand-in for the IDE (Visual Studio): selection tracking (SVsTrackSelectionEx): the element values (such as the user context) the active window reports.
using System.Collections.Generic;

namespace Ide
{
	public sealed class IdeTrackSelection
	{
		private readonly Dictionary<uint, object> elements = new Dictionary<uint, object>();

		// Element values by SEID (5 is the user context).
		public IDictionary<uint, object> Elements
		{
			get { return elements; }
		}

		public int OnElementValueChange(uint elementid, int fDontPropagate, object varValue)
		{
			elements[elementid] = varValue;
			return 0;
		}
	}
}
