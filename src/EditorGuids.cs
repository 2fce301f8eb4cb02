/*
 * Holds fixed GUIDs that identify the designer editors, as static fields of a class that cannot be
 * instantiated. The editor factory reads EditorFactoryGuid, DesignViewGuid and
 * HierarchyPropertyGuid when it opens a designer window. The other values serve as identities that
 * are compared, never parsed. EditorFactoryGuid and DesignViewGuid must stay equal to the
 * GuidAttribute values on EditorFactory and DesignView, since those attributes give the same
 * identities to the types.
 */
namespace IBM.Data.Tools.GUI.Designers
{
	using System;

	/// <summary>
	/// Stores the guids used by the designer editors.
	/// </summary>
	internal class EditorGuids
	{
		/// <summary>
		/// These numbered editor identities are read-only, so their values cannot be reassigned at
		/// run time.
		/// </summary>
		public static readonly Guid EditorGuid01 = new Guid("{d77b7f11-25f1-4985-97f6-134211e423d1}");
		public static readonly Guid EditorGuid02 = new Guid("{755fbd54-184e-4372-839e-ca1118f8693f}");
		public static readonly Guid EditorGuid03 = new Guid("{9b5f5dd4-f4b3-4a55-a652-8bd5d080d62c}");
		public static readonly Guid EditorGuid04 = new Guid("{eec972fe-0498-4587-a760-b19c27b7b69d}");
		public static readonly Guid EditorGuid05 = new Guid("{570C069D-48A4-4192-BADE-901F0145CAA6}");
		public static readonly Guid EditorGuid06 = new Guid("{850806EF-F676-4775-AC12-70B2B0FAA3EF}");
		public static readonly Guid EditorGuid07 = new Guid("{A592F9EB-D22F-4441-8B7B-D12E6AF8A183}");
		public static readonly Guid EditorGuid08 = new Guid("{C28B6CA2-852E-499b-999C-9A38AB38D675}");
		public static readonly Guid EditorGuid09 = new Guid("{31368678-08C9-44f4-8F04-E3F658AED765}");
		public static readonly Guid EditorGuid10 = new Guid("{1F911288-1191-4459-A6B5-2C80422ECBF8}");
		public static readonly Guid EditorGuid11 = new Guid("{5071AE81-F946-4b2b-9537-5AA0F25B4236}");
		public static readonly Guid EditorGuid12 = new Guid("{23222641-6F61-4c4e-B769-742D4C435AB0}");
		public static readonly Guid EditorGuid13 = new Guid("{CE8BA072-4064-4223-9EBC-6F3CE83B37EF}");
		public static readonly Guid EditorGuid14 = new Guid("{435523D2-DD85-41f6-B4A7-8943F3F6ECAC}");
		public static readonly Guid EditorGuid15 = new Guid("{06047FE3-F02B-4283-B84B-097C4FA2AAE3}");
		public static readonly Guid XmlSchemaRepositoryGuid = new Guid("{B555C92E-3889-4182-AFA3-C41821E8E356}");
		/// <summary>
		/// It has the same value as the GuidAttribute on EditorFactory, and OpenTheDesigner passes
		/// it to OpenSpecificEditor to select that factory.
		/// </summary>
		public static readonly Guid EditorFactoryGuid = new Guid("{6ABE3BE6-9870-427e-843B-9B1F7DCD54CF}");
		/// <summary>
		/// It is not readonly because OpenTheDesigner passes it by ref to SetGuidProperty, and C#
		/// rejects passing a static readonly field by ref outside the static constructor.
		/// </summary>
		public static Guid HierarchyPropertyGuid = new Guid("{8B382828-6202-11d1-8870-0000F87579D2}");
		/// <summary>
		/// These per-designer identities are read-only, like the numbered ones.
		/// </summary>
		public static readonly Guid TableDesignerGuid = new Guid("{660CCF19-FB6B-41ab-8EE3-65F76B3F31BF}");
		public static readonly Guid ViewDesignerGuid = new Guid("{B7420DCC-8CB7-4364-8187-47840CB8E8EC}");
		public static readonly Guid DataDesignerGuid = new Guid("{68E2DA2F-D1D4-48f3-9DA5-A4660DBD9B9D}");
		public static readonly Guid ScriptDesignerGuid = new Guid("{5046E7F5-3C2E-4a2c-AB1A-ACB2B2B77D70}");
		public static readonly Guid ProcedureDesignerGuid = new Guid("{D7C2005F-5BD7-4d2d-9186-225EB75A5132}");
		public static readonly Guid OleDbTableFunctionDesignerGuid = new Guid("{B1ED73B1-6094-4355-9071-4E175046CA11}");
		public static readonly Guid WebServiceFunctionDesignerGuid = new Guid("{EC1137DA-FD41-4f09-83CD-BBC62EF64EE5}");
		public static readonly Guid FunctionDesignerGuid = new Guid("{B6C55FCB-23E8-4a26-9B7E-C65459C0DE91}");
		public static readonly Guid EditorGuid25 = new Guid("{3A09F97D-BEDD-4cb1-9AC0-FB9102942DEF}");
		/// <summary>
		/// It has the same value as the GuidAttribute on DesignView, and it is passed as the
		/// logical view when a designer opens.
		/// </summary>
		public static readonly Guid DesignViewGuid = new Guid("{6132E17E-ACA0-4c70-B5C1-6C75DC7A27CD}");
		public static readonly Guid CmdConsoleDesignerGuid = new Guid("{F25FF209-14E3-468A-98FB-C1F4DC64AB5C}");
		public static readonly Guid EditorGuid27 = new Guid("{371897e7-34b8-468b-903a-10e81c67c679}");
		public static readonly Guid EditorGuid28 = new Guid("{5da716bb-3626-4c3c-a7ad-d53005fdc6a7}");
		public static readonly Guid EditorGuid29 = new Guid("{08e84c04-1736-4479-aca2-ffc23776ed8a}");
		public static readonly Guid EditorGuid30 = new Guid("{b47285af-5b77-4a46-88e6-71564c711739}");
		/// <summary>
		/// EditorGuid31 and EditorGuid32 are not readonly, so any code in the assembly can replace
		/// them, unlike the read-only fields.
		/// </summary>
		public static Guid EditorGuid31 = new Guid("{FA6E5E79-C8EE-4D37-B79A-5067F8BD5630}");
		public static Guid EditorGuid32 = new Guid("{f6819a78-a205-47b5-be1c-675b3c7f0b8e}");
		/// <summary>
		/// It holds the same value as EditorGuid32, so an equality test cannot tell the two apart.
		/// </summary>
		public static readonly Guid EditorGuid33 = new Guid("{f6819a78-a205-47b5-be1c-675b3c7f0b8e}");
		public static readonly Guid EditorGuid34 = new Guid("{FB87333B-16C8-400E-BC8F-F6B890410582}");
		public static readonly Guid EditorGuid35 = new Guid("{fa3cd31e-987b-443a-9b81-186104e8dac1}");
		public static readonly Guid EditorGuid36 = new Guid("{666b998b-4f69-4167-915a-c74ed2876882}");
		public static readonly Guid DataWebServiceDesignerGuid = new Guid("{18A6DB3F-3FEB-46ba-BFD2-CA45F8E862BC}");

		/// <summary>
		/// The constructor is private so the class is never instantiated and every member is
		/// reached statically.
		/// </summary>
		private EditorGuids()
		{
		}
	}
}
