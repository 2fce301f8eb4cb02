using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;

namespace IBM.Data.Tools.Utilities.Common
{
	public static class ValidationClass
	{
		/// <summary>
		/// Validates xml against the schema files named in list. Returns true when the document
		/// has no validation error; otherwise each error goes to the output window, they are shown
		/// together in a message box, and false is returned. An empty list checks well-formedness
		/// only.
		/// </summary>
		public static bool validatexml(string xml, ArrayList list)
		{
			StringBuilder errors = new StringBuilder();
			XmlReaderSettings settings = new XmlReaderSettings();
			try
			{
				foreach (string schemaFile in list)
					settings.Schemas.Add(null, schemaFile);
				if (list.Count > 0)
					settings.ValidationType = ValidationType.Schema;
				settings.ValidationEventHandler += delegate(object sender, ValidationEventArgs e)
				{
					if (e.Severity == XmlSeverityType.Error)
						errors.AppendLine(e.Exception.LineNumber > 0 ? "(" + e.Exception.LineNumber + "," + e.Exception.LinePosition + ") " + e.Message : e.Message);
				};
				using (XmlReader reader = XmlReader.Create(new StringReader(xml), settings))
				{
					while (reader.Read())
					{
					}
				}
			}
			catch (XmlException ex)
			{
				errors.AppendLine(ex.Message);
			}
			catch (XmlSchemaException ex)
			{
				errors.AppendLine(ex.Message);
			}
			if (errors.Length == 0)
				return true;
			IBM.Data.Tools.Provider.Package.Common.VSServiceProvider.OutputManagerInst.AddMessage(errors.ToString());
			System.Windows.Forms.MessageBox.Show(errors.ToString(), CNLS.loadString("VALIDATION_ERROR"));
			return false;
		}
	}
}
