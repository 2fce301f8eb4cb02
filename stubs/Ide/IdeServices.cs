// Stand-in for the IDE (Visual Studio): its global service provider (OLE IServiceProvider), serving by the GUID of a service type, plus services other packages proffer.
using System;
using Microsoft.VisualStudio;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.Shell.Interop;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace Ide
{
	public sealed class IdeServices : IOleServiceProvider, IProfferService
	{
		private readonly Dictionary<Guid, object> services = new Dictionary<Guid, object>();
		private readonly Dictionary<uint, KeyValuePair<Guid, IOleServiceProvider>> proffered = new Dictionary<uint, KeyValuePair<Guid, IOleServiceProvider>>();
		private uint lastCookie;

		// Serves service under the GUID of each of the given types (a service id SVsX and its interface IVsX).
		public void Add(object service, params Type[] types)
		{
			foreach (Type type in types)
				services[type.GUID] = service;
		}

		public object GetService(Type serviceType)
		{
			return GetService(serviceType.GUID);
		}

		public object GetService(Guid service)
		{
			object value;
			if (services.TryGetValue(service, out value))
				return value;
			foreach (KeyValuePair<Guid, IOleServiceProvider> entry in new List<KeyValuePair<Guid, IOleServiceProvider>>(proffered.Values))
			{
				if (entry.Key != service)
					continue;
				Guid sid = service;
				Guid iid = new Guid("00000000-0000-0000-C000-000000000046");
				IntPtr unk;
				if (entry.Value.QueryService(ref sid, ref iid, out unk) >= 0 && unk != IntPtr.Zero)
				{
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
			return null;
		}

		public int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
		{
			object service = GetService(guidService);
			ppvObject = service == null ? IntPtr.Zero : Marshal.GetIUnknownForObject(service);
			return service == null ? VSConstants.E_NOINTERFACE : 0;
		}

		public int ProfferService(ref Guid rguidService, IOleServiceProvider psp, out uint pdwCookie)
		{
			pdwCookie = ++lastCookie;
			proffered[pdwCookie] = new KeyValuePair<Guid, IOleServiceProvider>(rguidService, psp);
			return 0;
		}

		public int RevokeService(uint dwCookie)
		{
			return proffered.Remove(dwCookie) ? 0 : VSConstants.E_NOINTERFACE;
		}
	}
}
