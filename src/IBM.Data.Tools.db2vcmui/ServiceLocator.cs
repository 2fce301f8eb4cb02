using System;
using System.Runtime.InteropServices;

namespace IBM.Data.Tools.db2vcmui
{
	/// <summary>
	/// Asks an OLE service provider for the service registered under the GUID of T.
	/// </summary>
	public static class ServiceLocator
	{
		public static T GetService<T>(Microsoft.VisualStudio.OLE.Interop.IServiceProvider sp) where T : class
		{
			return GetService(sp, typeof(T).GUID) as T;
		}

		/// <summary>
		/// The service registered under the GUID; null when there is no provider or it does not offer it.
		/// </summary>
		public static object GetService(Microsoft.VisualStudio.OLE.Interop.IServiceProvider sp, Guid service)
		{
			Guid unknown = new Guid("00000000-0000-0000-C000-000000000046");
			IntPtr ptr;
			if (sp == null || sp.QueryService(ref service, ref unknown, out ptr) < 0 || ptr == IntPtr.Zero)
				return null;
			try
			{
				return Marshal.GetObjectForIUnknown(ptr);
			}
			finally
			{
				Marshal.Release(ptr);
			}
		}
	}
}
