// Stand-in for the IDE's ServiceProvider (Microsoft.VisualStudio.Shell): asks an OLE service provider for a service by the GUID of its type.
using System;
using System.Runtime.InteropServices;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace Microsoft.VisualStudio.Shell
{
	/// <summary>
	/// Unlike the shell's class, this one implements neither System.IServiceProvider nor
	/// IDisposable.
	/// </summary>
	public sealed class ServiceProvider
	{
		private static readonly Guid IID_IUnknown = new Guid("00000000-0000-0000-C000-000000000046");
		private readonly IOleServiceProvider sp;

		public ServiceProvider(IOleServiceProvider sp)
		{
			this.sp = sp;
		}

		public object GetService(Type serviceType)
		{
			return QueryService(sp, serviceType);
		}

		internal static object QueryService(IOleServiceProvider sp, Type serviceType)
		{
			if (sp == null || serviceType == null)
				return null;
			if (serviceType == typeof(IOleServiceProvider))
				return sp;
			Guid service = serviceType.GUID;
			Guid iid = IID_IUnknown;
			IntPtr unk;
			if (sp.QueryService(ref service, ref iid, out unk) < 0 || unk == IntPtr.Zero)
				return null;
			try
			{
				return Marshal.GetObjectForIUnknown(unk);
			}
			finally
			{
				Marshal.Release(unk);
			}
		}
	}
}
