// Stand-in for the IDE's VSConstants (Microsoft.VisualStudio): the HRESULTs, item ids, flags, command sets and enums the code uses.
using System;

namespace Microsoft.VisualStudio
{
	public sealed class VSConstants
	{
		private VSConstants() { }

		public const int S_OK = 0;
		public const int E_FAIL = unchecked((int)0x80004005);
		public const int E_INVALIDARG = unchecked((int)0x80070057);
		public const int E_NOINTERFACE = unchecked((int)0x80004002);
		public const int E_NOTIMPL = unchecked((int)0x80004001);
		public const int E_UNEXPECTED = unchecked((int)0x8000FFFF);
		public const int OLECMDERR_E_NOTSUPPORTED = unchecked((int)0x80040100);
		public const int DISP_E_MEMBERNOTFOUND = unchecked((int)0x80020003);
		public const int VS_E_INCOMPATIBLEDOCDATA = unchecked((int)0x80041FEA);
		public const uint VSITEMID_ROOT = 0xFFFFFFFE;
		public const uint CEF_OPENFILE = 2;
		public const uint CEF_SILENT = 4;

		public static readonly Guid GUID_VSStandardCommandSet97 = new Guid("5efc7975-14bc-11cf-9b2b-00aa00573819");
		public static readonly Guid VSStd2K = new Guid("1496A755-94DE-11D0-8C3F-00C04FC2AAE2");

		/// <summary>
		/// The shell's enum names many more commands; only these four are defined here.
		/// </summary>
		public enum VSStd97CmdID
		{
			Copy = 15,
			Cut = 16,
			Paste = 26,
			F1Help = 377
		}

		public enum VSSELELEMID
		{
			SEID_UserContext = 5
		}
	}
}
