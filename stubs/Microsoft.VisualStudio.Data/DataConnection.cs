// Stand-in for the IDE's data connection (Microsoft.VisualStudio.Data): the provider's connection object, handed out
// locked to one user at a time, and the provider's connection support.
using System;
using System.Threading;

namespace Microsoft.VisualStudio.Data
{
	public class DataConnection
	{
		private readonly object providerLock = new object();
		private readonly DataConnectionSupport support;

		internal DataConnection(DataProviderManager.Registration registration, string connectionString)
		{
			Type supportType = Type.GetType(registration.ConnectionSupportType) ?? typeof(DataConnectionSupport);
			support = (DataConnectionSupport)Activator.CreateInstance(supportType);
			support.Initialize(registration.Factory.CreateConnection());
			support.ConnectionString = connectionString;
		}

		public DataConnectionSupport ConnectionSupport
		{
			get { return support; }
		}

		// timeout in milliseconds, -1 waits as long as it takes.
		public object GetLockedProviderObject(int timeout)
		{
			if (!Monitor.TryEnter(providerLock, timeout))
				throw new TimeoutException("The data connection is in use.");
			return support.ProviderObject;
		}

		public void UnlockProviderObject()
		{
			Monitor.Exit(providerLock);
		}
	}
}
