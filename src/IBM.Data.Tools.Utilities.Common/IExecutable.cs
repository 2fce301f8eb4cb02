namespace IBM.Data.Tools.Utilities.Common
{
	/// <summary>
	/// A designer that can run its content: the editor's Execute command calls Execute, and asks
	/// QueryStatusExecute for the command's state.
	/// </summary>
	public interface IExecutable
	{
		void Execute();
		void QueryStatusExecute(out bool visible, out bool enabled);
	}
}
