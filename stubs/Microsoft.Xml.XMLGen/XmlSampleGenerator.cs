// Stand-in for the XML sample generator (Microsoft.Xml.XMLGen): writes a sample instance document for a global
// element of a schema, and lists the documents a schema includes or imports.
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace Microsoft.Xml.XMLGen
{
	public class XmlSampleGenerator
	{
		private XmlSchemaSet schemas;
		private XmlQualifiedName root;
		private ArrayList open = new ArrayList();

		/// <summary>
		/// This stub has only a constructor taking one schema; the library's generator also has one
		/// taking a schema set.
		/// </summary>
		public XmlSampleGenerator(XmlSchema schema, XmlQualifiedName root)
		{
			schemas = new XmlSchemaSet();
			schemas.XmlResolver = new XmlUrlResolver();
			schemas.Add(schema);
			this.root = root;
			MaxThreshold = 5;
			ListLength = 3;
		}

		// How many times an element that may repeat is written (at least its minOccurs).
		public int MaxThreshold { get; set; }

		// How many items a value of a list type has.
		public int ListLength { get; set; }

		public void WriteXml(XmlWriter writer)
		{
			schemas.Compile();
			XmlSchemaElement element = (XmlSchemaElement)schemas.GlobalElements[root];
			if (element == null)
				throw new XmlSchemaException("No global element " + root + " in the schema.");
			writer.WriteStartDocument();
			WriteElement(writer, element);
			writer.WriteEndDocument();
			writer.Flush();
		}

		private void WriteElement(XmlWriter writer, XmlSchemaElement element)
		{
			if (!element.RefName.IsEmpty)
				element = (XmlSchemaElement)schemas.GlobalElements[element.RefName];
			if (element.IsAbstract)
			{
				element = Substitute(element);
				if (element == null)
					return;
			}
			// A type that contains itself is written once down each path.
			if (open.Contains(element))
				return;
			open.Add(element);
			writer.WriteStartElement(element.QualifiedName.Name, element.QualifiedName.Namespace);
			XmlSchemaComplexType complex = element.ElementSchemaType as XmlSchemaComplexType;
			if (complex != null)
			{
				foreach (XmlSchemaAttribute attribute in complex.AttributeUses.Values)
					if (attribute.Use != XmlSchemaUse.Prohibited)
						writer.WriteAttributeString(attribute.QualifiedName.Name, attribute.QualifiedName.Namespace,
							attribute.FixedValue ?? attribute.DefaultValue ?? Value(attribute.AttributeSchemaType, attribute.QualifiedName.Name));
				if (complex.ContentType == XmlSchemaContentType.TextOnly)
					writer.WriteString(Value(complex.Datatype, element.QualifiedName.Name));
				else
					WriteParticle(writer, complex.ContentTypeParticle);
			}
			else if (element.ElementSchemaType is XmlSchemaSimpleType)
				writer.WriteString(element.FixedValue ?? element.DefaultValue ?? Value((XmlSchemaSimpleType)element.ElementSchemaType, element.QualifiedName.Name));
			writer.WriteEndElement();
			open.Remove(element);
		}

		private XmlSchemaElement Substitute(XmlSchemaElement head)
		{
			foreach (XmlSchemaElement e in schemas.GlobalElements.Values)
				if (!e.IsAbstract && e.SubstitutionGroup == head.QualifiedName)
					return e;
			return null;
		}

		// Sequences and alls write each particle, a choice its first; repeats are written up to MaxThreshold times.
		private void WriteParticle(XmlWriter writer, XmlSchemaParticle particle)
		{
			if (particle == null || particle is XmlSchemaAny)
				return;
			int times = (int)Math.Max(particle.MinOccurs, Math.Min(particle.MaxOccurs, Math.Max(1, MaxThreshold)));
			for (int i = 0; i < times; i++)
			{
				if (particle is XmlSchemaElement)
					WriteElement(writer, (XmlSchemaElement)particle);
				else if (particle is XmlSchemaChoice)
				{
					if (((XmlSchemaChoice)particle).Items.Count > 0)
						WriteParticle(writer, (XmlSchemaParticle)((XmlSchemaChoice)particle).Items[0]);
				}
				else if (particle is XmlSchemaGroupBase)
					foreach (XmlSchemaParticle p in ((XmlSchemaGroupBase)particle).Items)
						WriteParticle(writer, p);
			}
		}

		private string Value(XmlSchemaSimpleType type, string name)
		{
			return Value(type == null ? null : type.Datatype, type, name);
		}

		private string Value(XmlSchemaDatatype datatype, string name)
		{
			return Value(datatype, null, name);
		}

		// A value valid for the type: its first enumeration value, or a sample of its kind within its facets.
		private string Value(XmlSchemaDatatype datatype, XmlSchemaSimpleType type, string name)
		{
			if (datatype == null)
				return name;
			if (type != null && type.Content is XmlSchemaSimpleTypeList)
			{
				XmlSchemaSimpleType item = ((XmlSchemaSimpleTypeList)type.Content).BaseItemType;
				string[] items = new string[Math.Max(1, ListLength)];
				for (int i = 0; i < items.Length; i++)
					items[i] = Value(item, name);
				return string.Join(" ", items);
			}
			if (type != null && type.Content is XmlSchemaSimpleTypeUnion && ((XmlSchemaSimpleTypeUnion)type.Content).BaseMemberTypes.Length > 0)
				return Value(((XmlSchemaSimpleTypeUnion)type.Content).BaseMemberTypes[0], name);
			Hashtable facets = new Hashtable();
			for (XmlSchemaSimpleType t = type; t != null; t = t.BaseXmlSchemaType as XmlSchemaSimpleType)
			{
				XmlSchemaSimpleTypeRestriction restriction = t.Content as XmlSchemaSimpleTypeRestriction;
				if (restriction == null)
					continue;
				foreach (XmlSchemaFacet facet in restriction.Facets)
				{
					string key = facet.GetType().Name;
					if (facet is XmlSchemaEnumerationFacet)
						return facet.Value;
					if (!facets.ContainsKey(key))
						facets[key] = facet.Value;
				}
			}
			switch (datatype.TypeCode)
			{
				case XmlTypeCode.Boolean: return "true";
				case XmlTypeCode.DateTime: return "2001-01-01T00:00:00";
				case XmlTypeCode.Date: return "2001-01-01";
				case XmlTypeCode.Time: return "00:00:00";
				case XmlTypeCode.Duration: return "P1D";
				case XmlTypeCode.GYear: return "2001";
				case XmlTypeCode.GYearMonth: return "2001-01";
				case XmlTypeCode.GMonth: return "--01";
				case XmlTypeCode.GMonthDay: return "--01-01";
				case XmlTypeCode.GDay: return "---01";
				case XmlTypeCode.HexBinary: return "0A";
				case XmlTypeCode.Base64Binary: return "AA==";
				case XmlTypeCode.AnyUri: return "http://tempuri.org/" + name;
				case XmlTypeCode.Language: return "en";
				case XmlTypeCode.QName: return name;
				case XmlTypeCode.Float:
				case XmlTypeCode.Double:
				case XmlTypeCode.Decimal:
				case XmlTypeCode.Integer:
				case XmlTypeCode.NonPositiveInteger:
				case XmlTypeCode.NegativeInteger:
				case XmlTypeCode.Long:
				case XmlTypeCode.Int:
				case XmlTypeCode.Short:
				case XmlTypeCode.Byte:
				case XmlTypeCode.NonNegativeInteger:
				case XmlTypeCode.UnsignedLong:
				case XmlTypeCode.UnsignedInt:
				case XmlTypeCode.UnsignedShort:
				case XmlTypeCode.UnsignedByte:
				case XmlTypeCode.PositiveInteger:
					return Number(datatype.TypeCode, facets);
			}
			return Text(name, facets);
		}

		private static string Number(XmlTypeCode code, Hashtable facets)
		{
			decimal value = code == XmlTypeCode.NonPositiveInteger ? 0 : code == XmlTypeCode.NegativeInteger ? -1 : 1;
			if (facets.ContainsKey("XmlSchemaMinInclusiveFacet"))
				value = Math.Max(value, decimal.Parse((string)facets["XmlSchemaMinInclusiveFacet"], NumberStyles.Float, CultureInfo.InvariantCulture));
			if (facets.ContainsKey("XmlSchemaMinExclusiveFacet"))
				value = Math.Max(value, decimal.Parse((string)facets["XmlSchemaMinExclusiveFacet"], NumberStyles.Float, CultureInfo.InvariantCulture) + 1);
			if (facets.ContainsKey("XmlSchemaMaxInclusiveFacet"))
				value = Math.Min(value, decimal.Parse((string)facets["XmlSchemaMaxInclusiveFacet"], NumberStyles.Float, CultureInfo.InvariantCulture));
			if (facets.ContainsKey("XmlSchemaMaxExclusiveFacet"))
				value = Math.Min(value, decimal.Parse((string)facets["XmlSchemaMaxExclusiveFacet"], NumberStyles.Float, CultureInfo.InvariantCulture) - 1);
			return value.ToString(CultureInfo.InvariantCulture);
		}

		// The element or attribute name, cut or padded to the length facets.
		private static string Text(string name, Hashtable facets)
		{
			string text = XmlConvert.EncodeLocalName(name);
			int min = 0, max = int.MaxValue;
			if (facets.ContainsKey("XmlSchemaLengthFacet"))
				min = max = int.Parse((string)facets["XmlSchemaLengthFacet"]);
			if (facets.ContainsKey("XmlSchemaMinLengthFacet"))
				min = int.Parse((string)facets["XmlSchemaMinLengthFacet"]);
			if (facets.ContainsKey("XmlSchemaMaxLengthFacet"))
				max = int.Parse((string)facets["XmlSchemaMaxLengthFacet"]);
			if (text.Length > max)
				text = text.Substring(0, max);
			return text.PadRight(min, 'x');
		}

		// The documents the schema file includes, imports or redefines, and theirs in turn: one row each with
		// Kind (include, import, redefine), Location (full path) and Namespace.
		public static DataTable DependentDocument(string schemaFile)
		{
			DataTable table = new DataTable("DependentDocument");
			table.Columns.Add("Kind", typeof(string));
			table.Columns.Add("Location", typeof(string));
			table.Columns.Add("Namespace", typeof(string));
			ArrayList seen = new ArrayList();
			seen.Add(Path.GetFullPath(schemaFile));
			for (int i = 0; i < seen.Count; i++)
			{
				XmlSchema schema;
				using (XmlTextReader reader = new XmlTextReader((string)seen[i]))
				{
					reader.XmlResolver = null;
					schema = XmlSchema.Read(reader, null);
				}
				foreach (XmlSchemaExternal external in schema.Includes)
				{
					if (string.IsNullOrEmpty(external.SchemaLocation))
						continue;
					string location = Path.GetFullPath(Path.Combine(Path.GetDirectoryName((string)seen[i]), external.SchemaLocation));
					if (seen.Contains(location))
						continue;
					table.Rows.Add(external is XmlSchemaImport ? "import" : external is XmlSchemaRedefine ? "redefine" : "include",
						location, external is XmlSchemaImport ? ((XmlSchemaImport)external).Namespace : schema.TargetNamespace);
					if (File.Exists(location))
						seen.Add(location);
				}
			}
			return table;
		}
	}
}
