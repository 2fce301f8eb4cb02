using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using IBM.Data.Tools.Extension.Common;
using IBM.Data.Tools.Provider.Package.Common;

namespace IBM.Data.Tools.db2vcmui.nongui.utilities
{
	/// <summary>
	/// Helpers of the package: help topics, creating classes named in XML lists, reading XML
	/// values and asking the user for a file.
	/// </summary>
	public static class HelpTopicLauncher
	{
		/// <summary>
		/// Like CreateInstance, but null when the class cannot be created.
		/// </summary>
		public static object LoadInstance(string className, string assemblyName)
		{
			try
			{
				return CreateInstance(className, assemblyName);
			}
			catch (Exception)
			{
				return null;
			}
		}

		/// <summary>
		/// Creates an instance of the class with its parameterless constructor. The assembly is one
		/// already loaded with that name, else the file (a relative path is taken from the
		/// package's folder), else the assembly of that name; with no assembly name the class is
		/// looked for in the loaded assemblies. Throws when the class cannot be found or created.
		/// </summary>
		public static object CreateInstance(string className, string assemblyName)
		{
			Type type = null;
			if (assemblyName == null || assemblyName.Trim().Length == 0)
			{
				foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
				{
					type = loaded.GetType(className);
					if (type != null)
						break;
				}
				if (type == null)
					throw new TypeLoadException("The class " + className + " is in no loaded assembly.");
			}
			else
			{
				type = FindAssembly(assemblyName.Trim()).GetType(className, true);
			}
			return Activator.CreateInstance(type, true);
		}

		private static Assembly FindAssembly(string assemblyName)
		{
			string extension = Path.GetExtension(assemblyName).ToLower();
			bool isFile = extension == ".dll" || extension == ".exe" || assemblyName.IndexOfAny(new char[] { '/', '\\' }) >= 0;
			string simpleName = isFile ? Path.GetFileNameWithoutExtension(assemblyName.Replace('\\', '/')) : new AssemblyName(assemblyName).Name;

			foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (string.Compare(loaded.GetName().Name, simpleName, true) == 0)
					return loaded;
			}
			if (!isFile)
				return Assembly.Load(assemblyName);

			string path = assemblyName.Replace('\\', Path.DirectorySeparatorChar);
			if (!Path.IsPathRooted(path))
				path = Path.Combine(ExtensionUtil.ToolsLocation, path);
			return Assembly.LoadFrom(path);
		}

		/// <summary>
		/// The text of the node the XPath selects below root; null when there is none.
		/// </summary>
		public static string GetString(XmlNode root, string xpath)
		{
			XmlNode node = root.SelectSingleNode(xpath);
			return node == null ? null : node.InnerText;
		}

		/// <summary>
		/// The value of the node's attribute; null when it has none of that name.
		/// </summary>
		public static string GetNodeAttributeValue(XmlNode node, string attributeName)
		{
			XmlAttribute attribute = node.Attributes == null ? null : node.Attributes[attributeName];
			return attribute == null ? null : attribute.Value;
		}

		/// <summary>
		/// The value of the attribute of the node the XPath selects below node; null when either
		/// is missing.
		/// </summary>
		public static string GetXmlAttribute(XmlNode node, string xpath, string attributeName)
		{
			XmlNode selected = node.SelectSingleNode(xpath);
			return selected == null ? null : GetNodeAttributeValue(selected, attributeName);
		}

		/// <summary>
		/// The text of the node's child element of that name; null when it has none.
		/// </summary>
		public static string GetNodeValue(XmlNode node, string name)
		{
			XmlNode child = node[name];
			return child == null ? null : child.InnerText;
		}

		/// <summary>
		/// The text of the element the name (a path) selects below node; null when there is none.
		/// </summary>
		public static string a(XmlNode node, string name)
		{
			return GetString(node, name);
		}

		/// <summary>
		/// Asks the user for an existing file; the file's path, or null when the dialog is cancelled.
		/// </summary>
		public static string b(string filter, string title, Control owner)
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Filter = filter;
				dialog.Title = title;
				dialog.CheckFileExists = true;
				if (dialog.ShowDialog(owner) != DialogResult.OK)
					return null;
				return dialog.FileName;
			}
		}

		/// <summary>
		/// Shows the IDE's help for the keyword.
		/// </summary>
		public static void ShowHelp(string keyword)
		{
			VSServiceProvider.HelpDisplayHelpFromKeyword(keyword);
		}
	}
}
