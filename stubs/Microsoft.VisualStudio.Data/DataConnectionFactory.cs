// Stand-in for the IDE's data connection factory (Microsoft.VisualStudio.Data): makes a data connection for a
// registered provider and a connection string.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.Data
{
	[Guid("c035f3eb-9693-4d14-b45c-bce1e309d9b8")]
	public class DataConnectionFactory
	{
		public DataConnection CreateConnection(Guid provider, string connectionString, bool encryptedString)
		{
			DataProviderManager.Registration registration = DataProviderManager.Find(provider);
			if (registration == null)
				throw new ArgumentException("The data provider " + provider.ToString("B") + " is not registered.");
			return new DataConnection(registration, connectionString);
		}
	}
}
