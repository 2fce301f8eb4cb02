namespace IBM.Data.Tools.LanguageService
{
	/// <summary>
	/// Service of the SQL language service: finds where the body of a CREATE PROCEDURE statement
	/// starts.
	/// </summary>
	public interface IDB2ProcedureBodyLocator
	{
		long FindStoredProcedureBody(string spStatement);
	}
}
