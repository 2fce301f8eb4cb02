/*
 * Edits a project's settings files and app.config options by string and XML work, starting from
 * the directory of currentProject's project file. Settings.settings and Settings.Designer.cs are
 * changed through a copy in the temp directory: the copy is read, altered by search and replace or
 * insertion, written back, copied over the original and then deleted. LoadAppConfig supplies an
 * XmlDocument for app.config, and LoadConnectionStrings fills the shared connectionNames,
 * connectionStrings and providerNames arrays from it. FindConnectionName reads only those arrays,
 * so it finds nothing until they are filled. The Set helpers rewrite single key=value options
 * inside a node's semicolon-separated value attribute.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Shell;
using EnvDTE;
using IBM.Data.Tools.Designer.Common;
using Microsoft.VisualStudio.Data;
using Microsoft.VisualStudio.TextManager.Interop;

namespace IBM.Data.Tools.GUI.Designers 
{
	public partial class MireRio : Microsoft.VisualStudio.Shell.Package, Microsoft.VisualStudio.Shell.Interop.IVsSolutionEvents
	{
		/// <summary>
		/// Adds an application-scoped connection-string setting named settingName to
		/// Properties\Settings.settings, with IBM.Data.DB2 as the provider in its design-time
		/// value. Returns quietly when that file does not exist.
		/// </summary>
		private void WriteConnectionSettingFile(string settingName, string connectionString)
		{
			string tempPath;
			string content;
			string settingXml;
			int position;
			// The path is built under the project file's full path, and then the file name is cut
			// out. For example, FullName C:\src\App\App.csproj with Name App becomes
			// C:\src\App\Properties\Settings.settings.
			string settingsPath = currentProject.FullName + "\\Properties\\Settings.settings";
			settingsPath = settingsPath.Replace("\\" + currentProject.Name + ".csproj", "");
			if (! File.Exists(settingsPath))
			{
				return;
			}
			// The temp name is fixed, so a copy left by an earlier run is deleted first. A failed
			// delete is ignored because the copy below overwrites the file anyway.
			tempPath = Path.Combine(Path.GetTempPath(), "Settings.settings.cs");
			try
			{
				File.Delete(tempPath);
			}
			catch 
			{
			}

			File.Copy(settingsPath, tempPath, true);

			StreamReader reader = new StreamReader(tempPath);
			content = reader.ReadToEnd();
			reader.Close();		
			// The design-time value is an XML document stored as escaped text inside the settings
			// XML, so its angle brackets are written as &lt; and &gt;. The connection string is
			// escaped once as the value's text and twice as text inside the design-time document.
			string valueXml = System.Security.SecurityElement.Escape(connectionString);
			// Example: A&B gives valueXml A&amp;B and designTimeXml A&amp;amp;B.
			string designTimeXml = System.Security.SecurityElement.Escape(valueXml);
			settingXml = "<Settings>\n<Setting Name=\"" + settingName + "\" Type=\"(Connection string)\" Scope=\"Application\">\n<DesignTimeValue Profile=\"(Default)\">&lt;?xml version=\"1.0\" encoding=\"utf-16\"?&gt;\n&lt;SerializableConnectionString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"&gt;\n&lt;ConnectionString&gt;" + designTimeXml + "&lt;/ConnectionString&gt;\n&lt;ProviderName&gt;IBM.Data.DB2&lt;/ProviderName&gt;\n&lt;/SerializableConnectionString&gt;</DesignTimeValue>\n<Value Profile=\"(Default)\">" + valueXml + "</Value>\n</Setting>\n</Settings>";
			// An empty settings element, written with or without a space before the slash, is
			// replaced by a whole Settings element that holds the new Setting. Replace changes
			// every occurrence of that exact text.
			position = content.IndexOf("<Settings />");
			if ( position != -1 )
			{		
				content = content.Replace("<Settings />", settingXml);
				StreamWriter writer = new StreamWriter(tempPath);
				writer.Write(content);
				writer.Close();
			}
			else
			{
				position = content.IndexOf("<Settings/>");
				if ( position != -1 )
				{
					content = content.Replace("<Settings/>", settingXml);
				}
				else
				{
					// When Settings already has children, only the Setting element is built. It is
					// inserted just before the closing Settings tag, so it becomes the last
					// setting.
					settingXml = "<Setting Name=\"" + settingName + "\" Type=\"(Connection string)\" Scope=\"Application\">\n<DesignTimeValue Profile=\"(Default)\">&lt;?xml version=\"1.0\" encoding=\"utf-16\"?&gt;\n&lt;SerializableConnectionString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\"&gt;\n&lt;ConnectionString&gt;" + designTimeXml + "&lt;/ConnectionString&gt;\n&lt;ProviderName&gt;IBM.Data.DB2&lt;/ProviderName&gt;\n&lt;/SerializableConnectionString&gt;</DesignTimeValue>\n<Value Profile=\"(Default)\">" + valueXml + "</Value>\n</Setting>\n";
					position = content.IndexOf("</Settings>");
					content = content.Insert(position, settingXml);
				}

				StreamWriter writer = new StreamWriter(tempPath);
				writer.Write(content);
				writer.Close();
			}

			// A failed copy-back, for example to a locked settings file, reaches the caller; only
			// the removal of the temp copy may fail unreported.
			File.Copy(tempPath, settingsPath, true);
			try
			{
				File.Delete(tempPath);
			}
			catch 
			{
			}
		}

		/// <summary>
		/// Adds a read-only string property named propertyName to Properties\Settings.Designer.cs,
		/// marked as an application-scoped connection-string setting whose default is
		/// connectionString. Its getter reads AppSettings under the key project name +
		/// ".Properties.Settings." + propertyName, which is the exact text that
		/// ConvertToIndexedSetting later rewrites. Returns quietly if the designer file is missing.
		/// </summary>
		private void InsertConnectionProperty(string connectionString, string propertyName)
		{
			string tempPath;
			string content;
			string head;
			int position;
			string designerPath = currentProject.FullName + "\\Properties\\Settings.Designer.cs";
			designerPath = designerPath.Replace("\\" + currentProject.Name + ".csproj", "");
			if ( !File.Exists(designerPath) )
			{
				return;
			}
			tempPath = Path.Combine(Path.GetTempPath(), "Settings.Designer.cs");
			try
			{
				File.Delete(tempPath);
			}
			catch 
			{
			}
			File.Copy(designerPath, tempPath, true);

			StreamReader reader = new StreamReader(tempPath);
			content = reader.ReadToEnd();
			reader.Close();
			// The connection string becomes a C# string literal. Backslashes are doubled before
			// quotes are escaped, so the backslash added before a quote is not doubled again.
			// Example: a"b\c becomes a\"b\\c.
			string propertyCode = "\n\t\t[global::System.Configuration.ApplicationScopedSettingAttribute()]\n [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]\n [global::System.Configuration.SpecialSettingAttribute(global::System.Configuration.SpecialSetting.ConnectionString)]\n [global::System.Configuration.DefaultSettingValueAttribute(\"" + connectionString.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\")]\npublic string " + propertyName + "  {\n\tget {\nreturn global::System.Configuration.ConfigurationSettings.AppSettings[\"" + currentProject.Name + ".Properties.Settings." + propertyName + "\"];\n\t}\n\t}\n";
			// The property goes just before the next-to-last closing brace of the file. In a file
			// that ends with a class closed inside a namespace, that is the class's own closing
			// brace, so the property becomes the class's last member.
			position = content.LastIndexOf("}");
			head = content.Substring(0, position);
			if ( position == -1 )
			{
				return;
			}
			position = head.LastIndexOf("}");
			if ( position == -1 )
			{
				return;
			}
			content = content.Insert(position, propertyCode);

			StreamWriter writer = new StreamWriter(tempPath);
			writer.Write(content);
			writer.Close();

			File.Copy(tempPath, designerPath, true);
			try
			{
				File.Delete(tempPath);
			}
			catch 
			{
			}
		}

		/// <summary>
		/// Rewrites every getter text that reads AppSettings[settingKey] into a read of the
		/// settings indexer this[propertyName], across the whole designer file.
		/// ConvertToAppSettingsAccess builds the same two strings and replaces them in the opposite
		/// direction, so each one undoes the other.
		/// </summary>
		private void ConvertToIndexedSetting(string settingKey)
		{
			string tempPath;
			string content;
			string propertyName;
			string appSettingsAccess;
			string indexedAccess;
			System.IO.StreamReader reader;
			System.IO.StreamWriter writer;
			int settingsIndex;
			int dotIndex;
			
			string designerPath = currentProject.FullName + "\\Properties\\Settings.Designer.cs";
			designerPath = designerPath.Replace("\\" + currentProject.Name + ".csproj", "");
			if ( !File.Exists(designerPath) )
			{
				return;
			}
			// This temp name is shared with the other designer-file methods, so two of them must
			// not run at the same time.
			tempPath = Path.Combine(Path.GetTempPath(), "Settings.Designer.cs");
			try
			{
				File.Delete(tempPath);
			}
			catch 
			{
			}
			File.Copy(designerPath, tempPath, true);

			propertyName = settingKey;
			// propertyName is whatever follows the first dot after "Settings", found
			// case-insensitively. Example: App.Properties.Settings.MyConn finds Settings at 15 and
			// the dot at 23, which gives MyConn.
			settingsIndex = settingKey.IndexOf("Settings", 0, System.StringComparison.CurrentCultureIgnoreCase);
			if ( settingsIndex != -1 )
			{
				// If no dot follows, dotIndex is -1 and Substring(0) keeps the whole key.
				dotIndex = settingKey.IndexOf(".", settingsIndex, System.StringComparison.CurrentCultureIgnoreCase);
				propertyName = settingKey.Substring(dotIndex + 1);
			}

			reader = new System.IO.StreamReader(tempPath);
			content = reader.ReadToEnd();
			reader.Close();
			appSettingsAccess = "return global::System.Configuration.ConfigurationSettings.AppSettings[\"" + settingKey + "\"];";
			indexedAccess = "return ((string)(this[\"" + propertyName + "\"]));";
			// The match is on exact text, including spacing. When nothing matches, the file is
			// written back unchanged.
			content = content.Replace(appSettingsAccess, indexedAccess);
			writer = new System.IO.StreamWriter(tempPath);
			writer.Write(content);
			writer.Close();
			
			File.Copy(tempPath, designerPath, true);
			try
			{
				File.Delete(tempPath);
			}
			catch 
			{
			}
		}

		/// <summary>
		/// Turns indexer reads this[propertyName] back into AppSettings[settingKey] reads, with
		/// propertyName taken from settingKey the same way as in ConvertToIndexedSetting.
		/// </summary>
		private void ConvertToAppSettingsAccess(string settingKey)
		{
			string tempPath;
			string content;
			string propertyName;
			string indexedAccess;
			string appSettingsAccess;
			System.IO.StreamReader reader;
			System.IO.StreamWriter writer;
			int settingsIndex;
			int dotIndex;
			
			string designerPath = currentProject.FullName + "\\Properties\\Settings.Designer.cs";
			designerPath = designerPath.Replace("\\" + currentProject.Name + ".csproj", "");
			if ( !File.Exists(designerPath) )
			{
				return;
			}
			tempPath = Path.Combine(Path.GetTempPath(), "Settings.Designer.cs");
			try
			{
				File.Delete(tempPath);
			}
			catch 
			{
			}
			File.Copy(designerPath, tempPath, true);

			propertyName = settingKey;
			settingsIndex = settingKey.IndexOf("Settings", 0, System.StringComparison.CurrentCultureIgnoreCase);
			if ( settingsIndex != -1 )
			{
				dotIndex = settingKey.IndexOf(".", settingsIndex, System.StringComparison.CurrentCultureIgnoreCase);
				propertyName = settingKey.Substring(dotIndex + 1);
			}

			reader = new System.IO.StreamReader(tempPath);
			content = reader.ReadToEnd();
			reader.Close();
			indexedAccess = "return ((string)(this[\"" + propertyName + "\"]));";
			appSettingsAccess = "return global::System.Configuration.ConfigurationSettings.AppSettings[\"" + settingKey + "\"];";	
			content = content.Replace(indexedAccess, appSettingsAccess);
			writer = new System.IO.StreamWriter(tempPath);
			writer.Write(content);
			writer.Close();
			
			File.Copy(tempPath, designerPath, true);
			try
			{
				File.Delete(tempPath);
			}
			catch 
			{
			}
		}

		/// <summary>
		/// Returns the name stored at the first index whose connection string equals
		/// connectionString, ignoring case through ToUpper. It returns null when nothing matches,
		/// when the arrays were never filled, or when the matching slot has no name. Null entries
		/// are skipped.
		/// </summary>
		private string FindConnectionName(string connectionString)
		{
			for (int index = 0; connectionStrings != null && index < connectionStrings.Length; index++)
			{
				if (connectionStrings[index] == null || connectionString == null)
					continue;
				if(connectionStrings[index].ToUpper().Equals(connectionString.ToUpper())) 
				{
					return connectionNames[index];
				}		
			}
			return null;
		}

		/// <summary>
		/// Gives the caller an XmlDocument for app.config in the project directory. When no file
		/// exists, it gives a skeleton with empty configSections, connectionStrings and appSettings
		/// sections instead.
		/// </summary>
		private void LoadAppConfig(out XmlDocument config, out bool exists)
		{
			string emptyConfigXml = "<?xml version=" + Convert.ToChar(34) + "1.0" +Convert.ToChar(34)+ " encoding=" + Convert.ToChar(34) + "UTF-8" + Convert.ToChar(34) + "?>\r\n";
			emptyConfigXml += "<configuration>\r\n";
			emptyConfigXml += "<configSections>\r\n";
			emptyConfigXml += "</configSections>\r\n";
			emptyConfigXml += "<connectionStrings>\r\n";
			emptyConfigXml += "</connectionStrings>\r\n";
			emptyConfigXml += "<appSettings>\r\n";
			emptyConfigXml += "</appSettings>\r\n";
			emptyConfigXml += "</configuration>\r\n";
			string configPath;
			configPath = currentProject.FullName + "\\app.config";
			configPath = configPath.Replace("\\" + currentProject.Name + ".csproj", "");
			config = new XmlDocument ();
			exists = false;

			// exists tells the caller whether the document came from disk or from the skeleton. A
			// malformed file makes Load throw, and the exception reaches the caller.
			if(File.Exists(configPath))
			{
				config.Load(configPath);
				exists = true;
				return;
			}
			config.LoadXml(emptyConfigXml);
			exists = false;

		}

		/// <summary>
		/// Fills the name, string and provider arrays in parallel, one slot per child node. A
		/// missing attribute leaves that slot null. Comment nodes are also counted and take a slot,
		/// which stays null.
		/// </summary>
		private void LoadConnectionStrings(System.Xml.XmlDocument config)
		{

			int x = 0;
			// Only a connectionStrings element directly under the root is read. When it is missing
			// or empty, the method returns before the arrays are touched, so any earlier contents
			// remain.
			XmlNode objNode = config.DocumentElement.SelectSingleNode("connectionStrings");
			if (objNode == null) return;
			if (objNode.ChildNodes == null) return;
			if (objNode.ChildNodes.Count <= 0) return;
			// All three arrays get one slot per child, so the same index refers to the same entry
			// in each. FindConnectionName relies on this.
			connectionNames = new string[objNode.ChildNodes.Count];
			connectionStrings = new string[objNode.ChildNodes.Count];
			providerNames = new string[objNode.ChildNodes.Count];
			foreach (XmlNode subnode in objNode.ChildNodes)
			{			
				if(subnode.Attributes != null && subnode.Attributes["providerName"] != null)
					providerNames[x] = subnode.Attributes["providerName"].Value;	
				if (subnode.Attributes != null && subnode.Attributes["connectionString"] != null)
					connectionStrings[x] = subnode.Attributes["connectionString"].Value;
				if(subnode.Attributes != null && subnode.Attributes["name"] != null)
					connectionNames[x] = subnode.Attributes["name"].Value;
				x++;
			}

		}		

		#region findAll helper methods

		/// <summary>
		/// Modify string to include tracefile location and not break any other existing tracefile information
		/// </summary>
		private void SetTraceFile(XmlNode config, string mode, string fileLocation, string expectedMode)
		{
			// Handles a traceFile= option inside the node's value attribute. The search is
			// case-sensitive, and the option is kept only while mode matches expectedMode,
			// ignoring case, and fileLocation is not blank.
			int posOfLoc = config.Attributes.GetNamedItem("value").InnerText.IndexOf("traceFile=");

			if(posOfLoc != -1)
			{
				int posOfEndOfLoc;

				// The option's value ends at the next semicolon, or at the end of the text when it
				// is the last option.
				posOfEndOfLoc = config.Attributes.GetNamedItem("value").InnerText.IndexOf(";", posOfLoc);
				if(posOfEndOfLoc == -1) posOfEndOfLoc = config.Attributes.GetNamedItem("value").InnerText.Length;

				if(!mode.ToUpper().Equals(expectedMode.ToUpper()) || fileLocation.Trim().Length <= 0)
				{
					// remove the setting together with the semicolon in front of it, or the one after
					// it when the setting comes first
					if(posOfLoc > 0)
						posOfLoc--;
					else if(posOfEndOfLoc < config.Attributes.GetNamedItem("value").InnerText.Length)
						posOfEndOfLoc++;
					// Example: a=1;traceFile=t.txt;b=2 gives posOfLoc 4 and end 19. Stepping back
					// over the semicolon removes 16 characters from 3, which leaves a=1;b=2.
					config.Attributes.GetNamedItem("value").InnerText = config.Attributes.GetNamedItem("value").InnerText.Remove(posOfLoc, posOfEndOfLoc-posOfLoc);
					return;
				}

				// 10 is the length of "traceFile=", so posOfLoc now points at the file location.
				posOfLoc += 10;
				// If the stored location already equals fileLocation, ignoring case, the value is
				// left untouched.
				if(config.Attributes.GetNamedItem("value").InnerText.Substring(posOfLoc, posOfEndOfLoc - posOfLoc).ToUpper().Equals(fileLocation.ToUpper()))
					return;

				// Only the location text is swapped in place, so the options before and after it
				// keep their order.
				config.Attributes.GetNamedItem("value").InnerText = config.Attributes.GetNamedItem("value").InnerText.Remove(posOfLoc, posOfEndOfLoc-posOfLoc);
				config.Attributes.GetNamedItem("value").InnerText = config.Attributes.GetNamedItem("value").InnerText.Insert(posOfLoc, fileLocation);
			}
			else
			{
				int valueLength;
				// When the option is absent, it is appended at the end only if there is a location
				// to add and the mode matches.
				if(fileLocation.Trim().Length <= 0)
					return;
				if(!mode.ToUpper().Equals(expectedMode.ToUpper()))
					return;
				valueLength = config.Attributes.GetNamedItem("value").InnerText.Length;
				
				config.Attributes.GetNamedItem("value").InnerText = config.Attributes.GetNamedItem("value").InnerText.Insert(valueLength, ";traceFile=" + fileLocation);
			}

		}

		/// <summary>
		/// Modify string to include package location and not break any other existing tracefile information
		/// </summary>
		private void SetRootPkgName(XmlNode config, string packageName, string defaultName, string previousName)
		{
			// Handles a rootPkgName= option the same way as SetTraceFile. Here the option is
			// dropped when packageName equals defaultName, ignoring case.
			int posOfLoc = config.Attributes.GetNamedItem("value").InnerText.IndexOf("rootPkgName=");

			if(posOfLoc != -1)
			{
				int posOfEndOfLoc = config.Attributes.GetNamedItem("value").InnerText.IndexOf(";", posOfLoc);
				if(posOfEndOfLoc == -1) posOfEndOfLoc = config.Attributes.GetNamedItem("value").InnerText.Length;

				if(packageName.ToUpper().Equals(defaultName.ToUpper()))
				{
					// Removes the text from rootPkgName= up to, but not including, the next
					// semicolon.
					config.Attributes.GetNamedItem("value").InnerText = config.Attributes.GetNamedItem("value").InnerText.Remove(posOfLoc, posOfEndOfLoc-posOfLoc);
					return;
				}

				// 12 is the length of "rootPkgName=".
				posOfLoc += 12;
				if(config.Attributes.GetNamedItem("value").InnerText.Substring(posOfLoc, posOfEndOfLoc - posOfLoc).ToUpper().Equals(packageName.ToUpper()))
					return;

				config.Attributes.GetNamedItem("value").InnerText = config.Attributes.GetNamedItem("value").InnerText.Remove(posOfLoc, posOfEndOfLoc-posOfLoc);
				config.Attributes.GetNamedItem("value").InnerText = config.Attributes.GetNamedItem("value").InnerText.Insert(posOfLoc, packageName);
				
			}
			else
			{
				int valueLength;

				// When the option is absent, it is added only if the new packageName differs from
				// the default, which the absent option already means.
				if(packageName.ToUpper().Equals(defaultName.ToUpper()))
					return;
				
				valueLength = config.Attributes.GetNamedItem("value").InnerText.Length;
				config.Attributes.GetNamedItem("value").InnerText = config.Attributes.GetNamedItem("value").InnerText.Insert(valueLength, ";rootPkgName=" + packageName);
			}

		}

		/// <summary>
		/// Modify string to include collection location and not break any other existing tracefile information
		/// </summary>
		private void SetCollectionName(XmlNode config, string collectionName, string defaultName, string previousName)
		{
			// Handles a collection= option with the same pattern. The option is dropped or left
			// out when collectionName equals defaultName, ignoring case.
			int posOfLoc = config.Attributes.GetNamedItem("value").InnerText.IndexOf("collection=");
			
			if(posOfLoc != -1)
			{
				int posOfEndOfLoc = config.Attributes.GetNamedItem("value").InnerText.IndexOf(";", posOfLoc);
				if(posOfEndOfLoc == -1) posOfEndOfLoc = config.Attributes.GetNamedItem("value").InnerText.Length;

				if(collectionName.ToUpper().Equals(defaultName.ToUpper()))
				{
					config.Attributes.GetNamedItem("value").InnerText = config.Attributes.GetNamedItem("value").InnerText.Remove(posOfLoc, posOfEndOfLoc-posOfLoc);
					return;
				}

				// 11 is the length of "collection=".
				posOfLoc += 11;
				if(config.Attributes.GetNamedItem("value").InnerText.Substring(posOfLoc, posOfEndOfLoc - posOfLoc).ToUpper().Equals(collectionName.ToUpper()))
					return;

				config.Attributes.GetNamedItem("value").InnerText = config.Attributes.GetNamedItem("value").InnerText.Remove(posOfLoc, posOfEndOfLoc-posOfLoc);
				config.Attributes.GetNamedItem("value").InnerText = config.Attributes.GetNamedItem("value").InnerText.Insert(posOfLoc, collectionName);
			}
			else
			{
				int valueLength;

				if(collectionName.ToUpper().Equals(defaultName.ToUpper()))
					return;
				
				valueLength = config.Attributes.GetNamedItem("value").InnerText.Length;
				config.Attributes.GetNamedItem("value").InnerText = config.Attributes.GetNamedItem("value").InnerText.Insert(valueLength, ";collection=" + collectionName);
			}
		}

		/// <summary>
		/// Sets a pureQueryXML= option. Unlike the other helpers, this one never removes it, and
		/// only replaces or appends the location.
		/// </summary>
		private void SetPureQueryXml(XmlNode config, string fileLocation)
		{
			int posOfLoc = config.Attributes.GetNamedItem("value").InnerText.IndexOf("pureQueryXML=");
			
			if(posOfLoc != -1)
			{
				// 13 is the length of "pureQueryXML=". Skipping it before searching means the
				// closing semicolon is found from the start of the value.
				posOfLoc += 13;
				int posOfEndOfLoc = config.Attributes.GetNamedItem("value").InnerText.IndexOf(";", posOfLoc);
				if(posOfEndOfLoc == -1) posOfEndOfLoc = config.Attributes.GetNamedItem("value").InnerText.Length;

				if(config.Attributes.GetNamedItem("value").InnerText.Substring(posOfLoc, posOfEndOfLoc - posOfLoc).ToUpper().Equals(fileLocation.ToUpper()))
					return;

				config.Attributes.GetNamedItem("value").InnerText = config.Attributes.GetNamedItem("value").InnerText.Remove(posOfLoc, posOfEndOfLoc-posOfLoc);
				config.Attributes.GetNamedItem("value").InnerText = config.Attributes.GetNamedItem("value").InnerText.Insert(posOfLoc, fileLocation);
			}
			else
			{
				int valueLength;

				valueLength = config.Attributes.GetNamedItem("value").InnerText.Length;
				// There is no blank check here, so an empty fileLocation still appends
				// ";pureQueryXML=".
				config.Attributes.GetNamedItem("value").InnerText = config.Attributes.GetNamedItem("value").InnerText.Insert(valueLength, ";pureQueryXML=" + fileLocation);
			}
		}

		#endregion

	}
}
