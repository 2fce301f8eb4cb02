// Stand-in for the IDE's ErrorHandler (Microsoft.VisualStudio): HRESULT tests and the throw on a failed HRESULT.
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio
{
	public sealed class ErrorHandler
	{
		private ErrorHandler() { }

		public static bool Succeeded(int hr)
		{
			return hr >= 0;
		}

		public static bool Failed(int hr)
		{
			return hr < 0;
		}

		public static int ThrowOnFailure(int hr)
		{
			if (Failed(hr))
				Marshal.ThrowExceptionForHR(hr);
			return hr;
		}
	}
}
