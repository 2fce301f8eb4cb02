using System.Diagnostics;

namespace IBM.Data.Tools.GUI.Designers
{
	/// <summary>
	/// Functions shared by the designers; DesignerLog is their debug log.
	/// </summary>
	internal static class DesignerGlobalFunctions
	{
		private static readonly DesignerLogger designerLog = new DesignerLogger();

		internal static DesignerLogger DesignerLog
		{
			get { return designerLog; }
		}
	}

	/// <summary>
	/// Writes debug lines to the trace listeners when the "DesignerLog" switch is on (in the
	/// application configuration file).
	/// </summary>
	internal class DesignerLogger
	{
		private readonly BooleanSwitch debugSwitch = new BooleanSwitch("DesignerLog", "Designer debug log");

		internal bool IsDebugEnabled
		{
			get { return debugSwitch.Enabled; }
		}

		internal void Debug(string msg)
		{
			if (IsDebugEnabled)
				Trace.WriteLine(msg, "Debug");
		}
	}
}
