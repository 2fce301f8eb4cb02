using System;
using IBM.Data.DB2;

namespace IBM.Data.Tools.Provider.Common
{
	/// <summary>
	/// The providers of the installed database clients: the DB2 client is the one this package works with.
	/// </summary>
	public class ProviderManager
	{
		private static readonly ProviderManager manager = new ProviderManager();
		private readonly VSProvider db2Provider = new VSProvider(DB2Factory.InvariantName, DB2Factory.Instance);

		public static ProviderManager GetManager()
		{
			return manager;
		}

		public VSProvider GetProvider(string invariantName)
		{
			if (invariantName != DB2Factory.InvariantName)
				throw new ArgumentException("No data provider is installed for " + invariantName + ".");
			return db2Provider;
		}
	}
}
