using System;
using System.Reflection;
using System.Windows.Forms;

namespace IBM.Data.Tools.GUI.Designers
{
	/// <summary>
	/// The window calls the designers make, done on the Windows Forms controls that own the handles.
	/// </summary>
	internal static class User32
	{
		private const int WM_CUT = 0x0300;
		private const int WM_COPY = 0x0301;
		private const int WM_PASTE = 0x0302;
		private const int SW_HIDE = 0;
		private const uint SWP_NOSIZE = 0x0001;
		private const uint SWP_NOMOVE = 0x0002;
		private const uint SWP_NOZORDER = 0x0004;
		private const uint SWP_SHOWWINDOW = 0x0040;
		private const uint SWP_HIDEWINDOW = 0x0080;

		/// <summary>
		/// The handle of the control that has the keyboard focus in any open form, or zero.
		/// </summary>
		internal static IntPtr GetFocus()
		{
			foreach (Form form in Application.OpenForms)
			{
				Control focused = FindFocused(form);
				if (focused != null)
					return focused.Handle;
			}
			return IntPtr.Zero;
		}

		private static Control FindFocused(Control parent)
		{
			if (parent.Focused)
				return parent;
			foreach (Control child in parent.Controls)
			{
				Control focused = FindFocused(child);
				if (focused != null)
					return focused;
			}
			return null;
		}

		internal static IntPtr SetFocus(IntPtr hwnd)
		{
			IntPtr previous = GetFocus();
			Control control = Control.FromHandle(hwnd);
			if (control != null)
				control.Focus();
			return previous;
		}

		/// <summary>
		/// Clipboard messages run the text box's own Cut, Copy or Paste; any other message goes to
		/// the control's window procedure.
		/// </summary>
		internal static IntPtr SendMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam)
		{
			Control control = Control.FromHandle(hwnd);
			if (control == null)
				return IntPtr.Zero;
			TextBoxBase textBox = control as TextBoxBase;
			if (textBox != null && (msg == WM_CUT || msg == WM_COPY || msg == WM_PASTE))
			{
				if (msg == WM_CUT)
					textBox.Cut();
				else if (msg == WM_COPY)
					textBox.Copy();
				else
					textBox.Paste();
				return IntPtr.Zero;
			}
			object[] args = new object[] { Message.Create(hwnd, msg, wParam, lParam) };
			typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, args);
			return ((Message)args[0]).Result;
		}

		internal static IntPtr SetParent(IntPtr child, IntPtr parent)
		{
			Control control = Control.FromHandle(child);
			Control newParent = Control.FromHandle(parent);
			if (control == null)
				return IntPtr.Zero;
			IntPtr previous = control.Parent != null ? control.Parent.Handle : IntPtr.Zero;
			if (newParent != null && control.Parent != newParent)
				newParent.Controls.Add(control);
			return previous;
		}

		internal static bool ShowWindow(IntPtr hwnd, int cmd)
		{
			Control control = Control.FromHandle(hwnd);
			if (control == null)
				return false;
			bool wasVisible = control.Visible;
			control.Visible = cmd != SW_HIDE;
			return wasVisible;
		}

		/// <summary>
		/// Moves and sizes the control unless the flags say not to; a zero insert-after handle
		/// (the top) brings it to the front.
		/// </summary>
		internal static bool SetWindowPos(IntPtr hwnd, IntPtr after, int x, int y, int cx, int cy, uint flags)
		{
			Control control = Control.FromHandle(hwnd);
			if (control == null)
				return false;
			if ((flags & SWP_NOMOVE) == 0)
				control.Location = new System.Drawing.Point(x, y);
			if ((flags & SWP_NOSIZE) == 0)
				control.Size = new System.Drawing.Size(cx, cy);
			if ((flags & SWP_NOZORDER) == 0 && after == IntPtr.Zero)
				control.BringToFront();
			if ((flags & SWP_SHOWWINDOW) != 0)
				control.Visible = true;
			if ((flags & SWP_HIDEWINDOW) != 0)
				control.Visible = false;
			return true;
		}

		/// <summary>
		/// The next child after childAfter whose type name or Name equals className and whose Text
		/// equals windowName; a null name matches any.
		/// </summary>
		internal static IntPtr FindWindowEx(IntPtr parent, IntPtr childAfter, string className, string windowName)
		{
			Control control = Control.FromHandle(parent);
			if (control == null)
				return IntPtr.Zero;
			bool started = childAfter == IntPtr.Zero;
			foreach (Control child in control.Controls)
			{
				if (!started)
				{
					started = child.Handle == childAfter;
					continue;
				}
				if (className != null && child.GetType().Name != className && child.Name != className)
					continue;
				if (windowName != null && child.Text != windowName)
					continue;
				return child.Handle;
			}
			return IntPtr.Zero;
		}
	}
}
