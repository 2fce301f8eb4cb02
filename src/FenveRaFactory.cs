using System;
using System.Runtime.InteropServices;
using System.ComponentModel;




namespace  IBM.Data.Tools.GUI.Designers
{
	/// <summary>
	/// This class should be extended to create a new type of Designer. 
	/// This class will supply methods to return the designer specific information
	/// such as name, version number, about info, default icons, etc.
	/// </summary>
	[Guid ("44772DD6-780A-4b4c-A432-7B12165E82C9")]
	abstract public class FenveRaFactory
	{
		/// <summary>
		/// Gets the unique ID for the Designer Factory.
		/// This is used by the host to determine which designer should 
		/// be created and to reuse same instance of the designer for the same 
		/// factory ID.
		/// </summary>
		abstract public String FactoryID {get ; }

		/// <summary>
		/// This method will return the assembly name and the fully qualified name of the
		/// IBMDesignerDescripter object
		/// </summary>
		/// <param name="designerAssemblyName"></param>
		/// <param name="designerFullyQualifiedClassName"></param>
		abstract public void GetDesignerInfo(out string designerAssemblyName, 
			out string designerFullyQualifiedClassName);

		/// <summary>
		/// Constructor
		/// </summary>
		public FenveRaFactory()
		{
		}//end FenveRaFactory

		/// <summary>
		/// This method will return the Company name. By default
		/// no company name is given.
		/// </summary>
		/// <returns></returns>
		virtual public string GetCompanyInfo()
		{
			// Null rather than an empty string tells callers no company name was supplied;
			// overrides may return any string, and callers must handle null when none is given.
			return null;
		}//end GetCompanyInfo


		/// <summary>
		/// This method will return the Version name. By default
		/// no version name is given.
		/// </summary>
		/// <returns></returns>	
		virtual public string GetVersionNumber()
		{
			// Null means no version number; this base class supplies no default value, so callers
			// must test for null before displaying it.
			return null;
		}//end GetVersionNumber


		/// <summary>
		/// This method will return the Copyright information. By default
		/// no copyright information is given.
		/// </summary>
		/// <returns></returns>
		virtual public string GetCopyRightInfo()
		{
			return null;
		}//end GetCopyRightInfo


		/// <summary>
		/// This method will return the Description. By default
		/// no description is given.
		/// </summary>
		/// <returns></returns>
		virtual public string GetDescription()
		{
			// Null means no description; derived factories override this to supply one, and
			// callers must handle null.
			return null;
		}//end GetDescription

	}//end DesignerFactory
}//end namespace
