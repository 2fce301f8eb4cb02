// Stand-in for the IDE's data provider registry (Microsoft.VisualStudio.Data): the data providers installed on this
// machine, each with its invariant name, its ADO.NET factory and the connection support class it registers.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.Data
{
	[Guid("7ca12764-9dce-41c9-a98b-52926145c9d6")]
	public class DataProviderManager
	{
		internal class Registration
		{
			internal Guid Provider;
			internal string InvariantName;
			internal DbProviderFactory Factory;
			internal string ConnectionSupportType;
		}

		private static readonly List<Registration> registrations = new List<Registration>
		{
			new Registration
			{
				Provider = new Guid("e4b9c6ea-38a0-4c28-8d1a-6d8046a8827e"),
				InvariantName = IBM.Data.DB2.DB2Factory.InvariantName,
				Factory = IBM.Data.DB2.DB2Factory.Instance,
				ConnectionSupportType = "IBM.Data.Tools.Provider.Package.Common.VSConnectionSupport, IBM.Data.Tools.GUI.Designers"
			}
		};

		public Guid GetProviderGuid(string invariantName)
		{
			foreach (Registration r in registrations)
				if (r.InvariantName == invariantName)
					return r.Provider;
			return Guid.Empty;
		}

		public string GetInvariantName(Guid provider)
		{
			Registration r = Find(provider);
			return r == null ? null : r.InvariantName;
		}

		internal static Registration Find(Guid provider)
		{
			foreach (Registration r in registrations)
				if (r.Provider == provider)
					return r;
			return null;
		}
	}
}
