using System;

namespace IBM.Data.Tools.GUI.Designers
{
	/// <summary>
	/// Window placement for the hosted editor windows, on their Windows Forms controls.
	/// </summary>
	internal static class Win32
	{
		internal static bool SetWindowPos(IntPtr hwnd, IntPtr after, int x, int y, int cx, int cy, uint flags)
		{
			return User32.SetWindowPos(hwnd, after, x, y, cx, cy, flags);
		}
	}
}
