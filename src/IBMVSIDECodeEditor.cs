/*
 * A widget manager that holds a code editor view and a public debugging switch, which starts on;
 * the empty constructor sets nothing else.
 */
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace IBM.Data.Tools.GUI.Designers
{
	/// <summary>
	/// Summary description for IBMVSIDECodeEditor.
	/// </summary> 
	/// Not changing guid
	[GuidAttribute("66417EAA-B9D2-4e79-AEC5-8D49F6F67954")]
	public class IBMVSIDECodeEditor : IBMVSWidgetManager
	{
		/// <summary>
		/// The constructor leaves this unset, so it is null until assigned.
		/// </summary>
		internal CodeView Editor;
		public bool EnableDebugging = true;
		public IBMVSIDECodeEditor()
		{			
		}
	}
}
