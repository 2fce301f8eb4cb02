/*
 * Holds uint constants with no state or methods, grouped into runs of consecutive or evenly spaced
 * values. Because each is const, its value is copied into the using code when that code compiles,
 * so changing a value takes effect only after callers are rebuilt.
 */
namespace IBM.Data.Tools.GUI.Designers
{
	internal class ProcedureCommands
	{
		/// <summary>
		/// The first five values rise by 256 each: 256, 512, 768, 1024, 1280.
		/// </summary>
		public const uint KeyDown = 256;
		public const uint MouseMove = 512;
		/// <summary>
		/// A MessageHex name gives its value in hexadecimal digits: 0x300 is 3 × 256 = 768.
		/// </summary>
		public const uint MessageHex300 = 768;
		public const uint UserMessage = 1024;
		public const uint AppMessage = 1280;
		public const uint MessageHex550 = 1360;
		public const uint MessageHex700 = 1792;
		public const uint MessageHex750 = 1872;
		public const uint MessageHex760 = 1888;
		public const uint MessageHex780 = 1920;
		public const uint MessageHex900 = 2304;

		/// <summary>
		/// The suffixes 1029 and 1030 differ by one, but the values 4137 and 4144 differ by 7,
		/// since 0x1030 − 0x1029 = 7.
		/// </summary>
		public const uint MessageHex1029 = 4137;
		public const uint MessageHex1030 = 4144;

		public const uint MessageHex169=361;
		public const uint MessageHex179=377;

		public const uint MessageHex1019 = 4121;

		/// <summary>
		/// Values 513 to 521 run without gaps, three per button in down, up, double-click order.
		/// </summary>
		public const uint LeftButtonDown=513;
		public const uint LeftButtonUp=514;
		public const uint LeftButtonDoubleClick=515;
		public const uint RightButtonDown=516;
		public const uint RightButtonUp=517;
		public const uint RightButtonDoubleClick=518;
		public const uint MiddleButtonDown=519;
		public const uint MiddleButtonUp=520;
		public const uint MiddleButtonDoubleClick=521;

		/// <summary>
		/// Each run of ten consecutive values starts at the next multiple of 16: 528, then 544, 560
		/// and 576.
		/// </summary>
		public const uint MessageHex210=528;
		public const uint MessageHex211=529;
		public const uint MessageHex212=530;
		public const uint MessageHex213=531;
		public const uint MessageHex214=532;
		public const uint MessageHex215=533;
		public const uint MessageHex216=534;
		public const uint MessageHex217=535;
		public const uint MessageHex218=536;
		public const uint MessageHex219=537;

		public const uint MessageHex220=544;
		public const uint MessageHex221=545;
		public const uint MessageHex222=546;
		public const uint MessageHex223=547;
		public const uint MessageHex224=548;
		public const uint MessageHex225=549;
		public const uint MessageHex226=550;
		public const uint MessageHex227=551;
		public const uint MessageHex228=552;
		public const uint MessageHex229=553;

		public const uint MessageHex230=560;
		public const uint MessageHex231=561;
		public const uint MessageHex232=562;
		public const uint MessageHex233=563;
		public const uint MessageHex234=564;
		public const uint MessageHex235=565;
		public const uint MessageHex236=566;
		public const uint MessageHex237=567;
		public const uint MessageHex238=568;
		public const uint MessageHex239=569;

		public const uint MessageHex240=576;
		public const uint MessageHex241=577;
		public const uint MessageHex242=578;

		public const uint MessageHex66=102;
	
		/// <summary>
		/// From here the MessageN names equal their decimal values, unlike MessageHex14, which
		/// equals 20.
		/// </summary>
		public const uint Message1=1;
		public const uint Message2=2;
		public const uint Message3=3;
		public const uint Message4=4;
		public const uint Message5=5;
		public const uint Message6=6;
		public const uint Message7=7;
		public const uint Message8=8;
		public const uint Message9=9;
		public const uint Message10=10;
		public const uint MessageHex14=20;
		public const uint MessageHex32=50;
		public const uint MessageHex33=51;
		public const uint MessageHex34=52;
		public const uint MessageHex35=53;
	}
}
