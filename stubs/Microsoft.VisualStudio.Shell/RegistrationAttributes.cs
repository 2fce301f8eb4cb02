// Stand-in for the IDE's package registration attributes (Microsoft.VisualStudio.Shell): the ones the package class carries; they hold their arguments, nothing here writes a registry.
using System;

namespace Microsoft.VisualStudio.Shell
{
	/// <summary>
	/// This attribute holds only the tool window type. The shell's attribute also takes placement
	/// and style options and, as a registration attribute, writes registry keys when the package is
	/// registered, which none of these stubs do.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class ProvideToolWindowAttribute : Attribute
	{
		public ProvideToolWindowAttribute(Type toolType) { ToolType = toolType; }
		public Type ToolType { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class ProvideEditorLogicalViewAttribute : Attribute
	{
		public ProvideEditorLogicalViewAttribute(object factoryType, string logicalViewGuid)
		{
			FactoryType = factoryType;
			LogicalView = new Guid(logicalViewGuid);
		}
		public object FactoryType { get; private set; }
		public Guid LogicalView { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class ProvideMenuResourceAttribute : Attribute
	{
		public ProvideMenuResourceAttribute(short resourceID, int version) { ResourceID = resourceID; Version = version; }
		public short ResourceID { get; private set; }
		public int Version { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class ProvideServiceAttribute : Attribute
	{
		public ProvideServiceAttribute(object serviceType) { Service = serviceType; }
		public object Service { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public sealed class DefaultRegistryRootAttribute : Attribute
	{
		public DefaultRegistryRootAttribute(string root) { Root = root; }
		public string Root { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class ProvideEditorFactoryAttribute : Attribute
	{
		public ProvideEditorFactoryAttribute(Type factoryType, short nameResourceID) { FactoryType = factoryType; NameResourceID = nameResourceID; }
		public Type FactoryType { get; private set; }
		public short NameResourceID { get; private set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	public sealed class ProvideLoadKeyAttribute : Attribute
	{
		public ProvideLoadKeyAttribute(string minimumEdition, string productVersion, string productName, string companyName, short resourceId)
		{
			MinimumEdition = minimumEdition;
			ProductVersion = productVersion;
			ProductName = productName;
			CompanyName = companyName;
			ResourceId = resourceId;
		}
		public string MinimumEdition { get; private set; }
		public string ProductVersion { get; private set; }
		public string ProductName { get; private set; }
		public string CompanyName { get; private set; }
		public short ResourceId { get; private set; }
	}
}
