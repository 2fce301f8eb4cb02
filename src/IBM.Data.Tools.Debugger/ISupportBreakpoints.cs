namespace IBM.Data.Tools.Debugger
{
	/// <summary>
	/// Marks a designer whose code view takes breakpoints; the editor serves the designer under
	/// this interface's GUID.
	/// </summary>
	public interface ISupportBreakpoints
	{
	}
}
