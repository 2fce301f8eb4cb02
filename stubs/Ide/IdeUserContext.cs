// Stand-in for the IDE (Visual Studio): the help user context (SVsMonitorUserContext, IVsUserContext): attributes such as the F1 keyword that the active window's owner keeps up to date.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.Shell.Interop;

namespace Ide
{
	public sealed class IdeUserContext
	{
		private readonly List<KeyValuePair<string, string>> attributes = new List<KeyValuePair<string, string>>();
		private readonly Dictionary<uint, IVsUserContextUpdate> updaters = new Dictionary<uint, IVsUserContextUpdate>();
		private uint lastCookie;
		private bool dirty;

		public IVsUserContext Com
		{
			get { return ComObject.Of<IVsUserContext>(this); }
		}

		// The F1 keyword, after asking the updaters when the context is dirty.
		public string F1Keyword
		{
			get
			{
				if (dirty)
				{
					dirty = false;
					foreach (IVsUserContextUpdate updater in updaters.Values.ToList())
						updater.UpdateUserContext(Com, 0);
				}
				return attributes.Where(a => a.Key == "KEYWORD").Select(a => a.Value).LastOrDefault();
			}
		}

		public int AddAttribute(VSUSERCONTEXTATTRIBUTEUSAGE usage, string szName, string szValue)
		{
			attributes.Add(new KeyValuePair<string, string>(szName, szValue));
			return 0;
		}

		// A null name or value matches all.
		public int RemoveAttribute(string szName, string szValue)
		{
			attributes.RemoveAll(a => (szName == null || a.Key == szName) && (szValue == null || a.Value == szValue));
			return 0;
		}

		public int SetDirty(int fDirty)
		{
			dirty = fDirty != 0;
			return 0;
		}

		public int AdviseUpdate(IVsUserContextUpdate pUpdate, out uint pdwCookie)
		{
			pdwCookie = ++lastCookie;
			updaters[pdwCookie] = pUpdate;
			return 0;
		}

		public int UnadviseUpdate(uint dwCookie)
		{
			updaters.Remove(dwCookie);
			return 0;
		}
	}
}
