using System;
using System.Drawing;
using System.Windows.Forms;

namespace IBM.Data.Tools.db2vcxml
{
	/// <summary>
	/// The fonts, colours and SQL statement separator that the package's windows use: the Windows
	/// Forms default font, the system's message font for dialogs and widgets, a fixed-width font
	/// for SQL, and the separator the user set for the database's command line (DB2OPTIONS -tdX).
	/// </summary>
	public static class FontSettings
	{
		private const float SqlFontSize = 10f;

		/// <summary>
		/// The Windows Forms default font.
		/// </summary>
		public static void GetDefaultFontName(out string name)
		{
			name = Control.DefaultFont.Name;
		}

		public static void GetDefaultFontSize(out float size)
		{
			size = Control.DefaultFont.SizeInPoints;
		}

		/// <summary>
		/// The system font of dialogs and widgets.
		/// </summary>
		public static void GetFontName(out string name)
		{
			name = SystemFont.Name;
		}

		public static void GetFontSize(out float size)
		{
			size = SystemFont.SizeInPoints;
		}

		private static Font SystemFont
		{
			get
			{
				Font font = SystemFonts.MessageBoxFont;
				return font != null ? font : Control.DefaultFont;
			}
		}

		/// <summary>
		/// Gives the control the system font in its own style.
		/// </summary>
		public static void ApplyFont(Control control)
		{
			string name;
			float size;
			GetFontName(out name);
			GetFontSize(out size);
			control.Font = new Font(name, size, control.Font.Style);
		}

		/// <summary>
		/// Gives the control and every control it contains the system font, each in its own style.
		/// </summary>
		public static void Apply(Control control)
		{
			ApplyFont(control);
			foreach (Control child in control.Controls)
			{
				Apply(child);
			}
		}

		/// <summary>
		/// Gives the control the Windows Forms default font in its own style.
		/// </summary>
		public static void a(Control control)
		{
			string name;
			float size;
			GetDefaultFontName(out name);
			GetDefaultFontSize(out size);
			control.Font = new Font(name, size, control.Font.Style);
		}

		/// <summary>
		/// Gives an editing control the background colour of the system's windows.
		/// </summary>
		public static void SetBackground(Control control)
		{
			control.BackColor = SystemColors.Window;
		}

		/// <summary>
		/// The family of the fixed-width font SQL is shown in.
		/// </summary>
		public static void LoadSQLInfo(out string family)
		{
			family = FontFamily.GenericMonospace.Name;
		}

		public static void LoadSQLInfo(out float size)
		{
			size = SqlFontSize;
		}

		/// <summary>
		/// The statement separator the user set: the character after -td in the DB2OPTIONS
		/// environment variable. False, with an empty separator, when none is set.
		/// </summary>
		public static bool r(out string separator)
		{
			separator = "";
			string options = Environment.GetEnvironmentVariable("DB2OPTIONS");
			if (options == null)
				return false;
			int index = options.IndexOf("-td", StringComparison.Ordinal);
			if (index < 0 || index + 3 >= options.Length || char.IsWhiteSpace(options[index + 3]))
				return false;
			separator = options.Substring(index + 3, 1);
			return true;
		}
	}
}
