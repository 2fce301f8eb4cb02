// Stand-in for the IDE (Visual Studio): its automation object (EnvDTE _DTE/DTE): command bars, version, solution, windows, named commands, debugger breakpoints.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using EnvDTE;

namespace Ide
{
	public sealed class IdeDte
	{
		private readonly IdeWindow ide;
		private readonly IdeDteWindow mainWindow;
		private readonly Dictionary<IdeWindowFrame, IdeDteWindow> windows = new Dictionary<IdeWindowFrame, IdeDteWindow>();
		private readonly object globals = new object();

		internal IdeDte(IdeWindow ide)
		{
			this.ide = ide;
			mainWindow = new IdeDteWindow(ide, null);
			Output = new IdeOutputWindow(ide);
		}

		public object Com
		{
			get { return ComObject.Of(this, typeof(_DTE), typeof(DTE)); }
		}

		// The IDE's Output window (a tool window holding a text box).
		public IdeOutputWindow Output { get; private set; }

		// The frame last shown or activated: the DTE's active window.
		public IdeWindowFrame ActiveFrame { get; internal set; }

		internal Window WindowOf(IdeWindowFrame frame)
		{
			IdeDteWindow window;
			if (!windows.TryGetValue(frame, out window))
				windows[frame] = window = new IdeDteWindow(ide, frame);
			return window.Com;
		}

		// Members of EnvDTE _DTE the code calls.
		public string get_Version()
		{
			return "9.0";
		}

		public object get_CommandBars()
		{
			return ide.CommandBars.Com;
		}

		public Solution get_Solution()
		{
			return (Solution)ide.Solution.Com;
		}

		public Window get_MainWindow()
		{
			return mainWindow.Com;
		}

		public Window get_ActiveWindow()
		{
			return ActiveFrame == null ? mainWindow.Com : WindowOf(ActiveFrame);
		}

		public Document get_ActiveDocument()
		{
			IdeWindowFrame active = ide.ActiveDocument;
			return active == null || active.Document == null ? null : active.Document.Com;
		}

		public Windows get_Windows()
		{
			return ComObject.Of<Windows>(this);
		}

		public Globals get_Globals()
		{
			return ComObject.Of<Globals>(globals);
		}

		public Debugger get_Debugger()
		{
			return ComObject.Of<Debugger>(this);
		}

		public Commands get_Commands()
		{
			return ComObject.Of<Commands>(this);
		}

		// This IDE has no named commands a package may run.
		public void ExecuteCommand(string CommandName, string CommandArgs)
		{
			throw new COMException("Command \"" + CommandName + "\" is not available.", unchecked((int)0x80004005));
		}

		// Members of EnvDTE Windows (served by this object) the code calls: the Output window by its kind.
		public Window Item(object index)
		{
			if (Constants.vsWindowKindOutput.Equals(index as string, StringComparison.OrdinalIgnoreCase))
				return WindowOf(Output.Frame);
			throw new ArgumentException("No window " + index + ".");
		}

		// Members of EnvDTE Debugger (served by this object): no breakpoints are set in this IDE.
		public Breakpoints get_Breakpoints()
		{
			return null;
		}

		// Members of EnvDTE Commands (served by this object): runs a command by its group GUID string and number.
		public void Raise(string Guid, int ID, ref object CustomIn, ref object CustomOut)
		{
			if (!ide.ExecCommand(new Guid(Guid), (uint)ID))
				throw new COMException("The command is not available.", unchecked((int)0x80040100));
		}
	}
}
