namespace IBM.Data.Tools.Utilities.Common
{
	/// <summary>
	/// A designer that can be debugged: the editor's Step Into command calls LaunchDebugger, and
	/// asks QueryStatusDebug for the command's state.
	/// </summary>
	public interface IDebuggable
	{
		void LaunchDebugger();
		void QueryStatusDebug(out bool visible, out bool enabled);
	}
}
