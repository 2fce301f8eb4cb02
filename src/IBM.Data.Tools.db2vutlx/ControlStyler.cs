using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace IBM.Data.Tools.db2vutlx
{
	/// <summary>
	/// Gives the package's controls the look of the system (system-drawn buttons, group boxes and
	/// labels, system colours) and holds the help collection and namespace of the package's help.
	/// </summary>
	public static class ControlStyler
	{
		private static string helpCollection;
		private static string helpNamespace;

		public static void SetHelpCollection(string collection)
		{
			helpCollection = collection;
		}

		public static void SetHelpNamespace(string ns)
		{
			helpNamespace = ns;
		}

		/// <summary>
		/// Styles the control itself: drawn by the system where it can be, in the dialog colours.
		/// </summary>
		public static void ApplyStyle(Control control)
		{
			if (control is ButtonBase)
				((ButtonBase)control).FlatStyle = FlatStyle.System;
			else if (control is GroupBox)
				((GroupBox)control).FlatStyle = FlatStyle.System;
			else if (control is Label)
				((Label)control).FlatStyle = FlatStyle.System;
			control.ForeColor = SystemColors.ControlText;
		}

		/// <summary>
		/// Styles the control and every control it contains.
		/// </summary>
		public static void Apply(Control control)
		{
			ApplyStyle(control);
			foreach (Control child in control.Controls)
			{
				Apply(child);
			}
		}

		/// <summary>
		/// Gives an editing control the text colour of the system's windows.
		/// </summary>
		public static void SetForeground(Control control)
		{
			control.ForeColor = SystemColors.WindowText;
		}

		public static string GetEndOfLine()
		{
			return Environment.NewLine;
		}

		/// <summary>
		/// True when text on this machine is Unicode (its default encoding is UTF-8 or UTF-16);
		/// trailingBlanks is the blank that pads values.
		/// </summary>
		public static bool isUnicode(out string trailingBlanks)
		{
			trailingBlanks = " ";
			int codePage = Encoding.Default.CodePage;
			return codePage == Encoding.UTF8.CodePage || codePage == Encoding.Unicode.CodePage;
		}
	}
}
