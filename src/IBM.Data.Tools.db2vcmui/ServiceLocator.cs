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
			if (sp == null)
				return null;
			Guid service = typeof(T).GUID;
			Guid unknown = new Guid("00000000-0000-0000-C000-000000000046");
			IntPtr ptr;
			if (sp.QueryService(ref service, ref unknown, out ptr) < 0 || ptr == IntPtr.Zero)
				return null;
			try
			{
				return Marshal.GetObjectForIUnknown(ptr) as T;
			}
			finally
			{
				Marshal.Release(ptr);
			}
		}
	}
}
