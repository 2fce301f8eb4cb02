using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace IBM.Data.Tools.db2vutlx
{
	/// <summary>
	/// Tracing of the package's components: one trace switch per component, named after it, whose
	/// level comes from the application's configuration (system.diagnostics/switches).
	/// </summary>
	public static class VSTrace
	{
		private static readonly Dictionary<VSComponent, TraceSwitch> switches = new Dictionary<VSComponent, TraceSwitch>();

		/// <summary>
		/// Creates the switch of every component, so their configured levels are read once at start.
		/// </summary>
		public static void InitializeTrace()
		{
			foreach (VSComponent component in Enum.GetValues(typeof(VSComponent)))
			{
				GetTraceSwitch(component);
			}
		}

		public static TraceSwitch GetTraceSwitch(VSComponent component)
		{
			lock (switches)
			{
				TraceSwitch traceSwitch;
				if (!switches.TryGetValue(component, out traceSwitch))
				{
					traceSwitch = new TraceSwitch(component.ToString(), "Trace level of " + component);
					switches.Add(component, traceSwitch);
				}
				return traceSwitch;
			}
		}

		public static void WriteLineIf(bool condition, string message)
		{
			Trace.WriteLineIf(condition, message);
		}
	}
}
