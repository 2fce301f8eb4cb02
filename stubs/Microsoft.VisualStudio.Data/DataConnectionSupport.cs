// Stand-in for the IDE's data connection support base (Microsoft.VisualStudio.Data): a provider's connection object
// and its connection string; providers derive their own.
using System.Data.Common;

namespace Microsoft.VisualStudio.Data
{
	public class DataConnectionSupport
	{
		private object providerObject;

		public virtual void Initialize(object providerObj)
		{
			providerObject = providerObj;
		}

		public virtual object ProviderObject
		{
			get { return providerObject; }
		}

		public virtual string ConnectionString
		{
			get { return ((DbConnection)providerObject).ConnectionString; }
			set { ((DbConnection)providerObject).ConnectionString = value; }
		}
	}
}
