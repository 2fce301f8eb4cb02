using System;
using System.Windows.Forms;

namespace IBM.Data.Tools.Provider.Common
{
	/// <summary>
	/// Text of the IDE's windows, found among the application's Windows Forms windows.
	/// </summary>
	public static class Win32Window
	{
		/// <summary>
		/// The text of the window with the handle, null when there is none.
		/// </summary>
		public static string GetWindowsText(int hwnd)
		{
			if (hwnd == 0)
				return null;
			Control window = Control.FromHandle(new IntPtr(hwnd));
			return window == null ? null : window.Text;
		}

		/// <summary>
		/// The text in the editor of the window whose caption is given, looked for under the main
		/// window and the open forms of this process; isAlive is 1 when the window exists. The IDE runs in
		/// this process, so processName is not needed to find it.
		/// </summary>
		public static string HwndGet(string caption, int mainHandle, out int isAlive, string processName)
		{
			isAlive = 0;
			Control main = Control.FromHandle(new IntPtr(mainHandle));
			if (main != null)
			{
				Control window = FindWindow(main, caption);
				if (window != null)
				{
					isAlive = 1;
					return EditorText(window);
				}
			}
			foreach (Form form in Application.OpenForms)
			{
				Control window = FindWindow(form, caption);
				if (window != null)
				{
					isAlive = 1;
					return EditorText(window);
				}
			}
			return null;
		}

		private static Control FindWindow(Control parent, string caption)
		{
			if (parent.Text == caption)
				return parent;
			foreach (Control child in parent.Controls)
			{
				Control found = FindWindow(child, caption);
				if (found != null)
					return found;
			}
			return null;
		}

		// The text of the first text box inside the window, null when it has none.
		private static string EditorText(Control window)
		{
			if (window is TextBoxBase)
				return window.Text;
			foreach (Control child in window.Controls)
			{
				string text = EditorText(child);
				if (text != null)
					return text;
			}
			return null;
		}
	}
}
