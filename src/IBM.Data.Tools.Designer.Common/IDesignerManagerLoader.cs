namespace IBM.Data.Tools.Designer.Common
{
	// The service through which designer authors hand their factory lists to the designer manager.
	public interface IDesignerManagerLoader
	{
		bool Load(string listOfDesignerXmlFactories);
		EnvDTE._DTE GetDTE();
	}
}
