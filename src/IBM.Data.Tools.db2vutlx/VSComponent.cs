/*
 * Names the components that VSTrace keeps one trace switch for.
 */
namespace IBM.Data.Tools.db2vutlx
{
	public enum VSComponent
	{
		DESIGNERS
	}
}
