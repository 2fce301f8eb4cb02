// Stand-in for the IDE (Visual Studio): a text view (IVsTextView) on a WinForms text box: caret and selection, a command chain that filters may join, and IVsTextViewEvents to advised sinks.
using System;
using Microsoft.VisualStudio;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;

namespace Ide
{
	public sealed class IdeTextView
	{
		private const uint ECMD_SHOWCONTEXTMENU = 102;
		private readonly Dictionary<uint, IVsTextViewEvents> sinks = new Dictionary<uint, IVsTextViewEvents>();
		private uint lastCookie;
		private readonly List<IOleCommandTarget> filters = new List<IOleCommandTarget>();
		private readonly IOleCommandTarget tail;
		private readonly TextBox box = new TextBox { Multiline = true, AcceptsTab = true, AcceptsReturn = true, WordWrap = false, ScrollBars = ScrollBars.Both, Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 9f) };
		private bool updating;
		private int caretLine;

		internal IdeTextView(IdeTextBuffer buffer)
		{
			tail = new IdeTextViewCommands(this);
			SetBuffer(buffer);
			box.TextChanged += delegate
			{
				if (updating)
					return;
				updating = true;
				try { Buffer.Text = box.Text.Replace("\r\n", "\n"); }
				finally { updating = false; }
			};
			box.GotFocus += delegate { foreach (IVsTextViewEvents sink in sinks.Values.ToList()) sink.OnSetFocus((IVsTextView)Com); };
			box.LostFocus += delegate { foreach (IVsTextViewEvents sink in sinks.Values.ToList()) sink.OnKillFocus((IVsTextView)Com); };
			box.KeyUp += delegate { CaretMoved(); };
			box.MouseUp += (s, e) =>
			{
				CaretMoved();
				if (e.Button == MouseButtons.Right)
				{
					Guid group = VSConstants.VSStd2K;
					Exec(ref group, ECMD_SHOWCONTEXTMENU, 0, IntPtr.Zero, IntPtr.Zero);
				}
			};
			box.ContextMenuStrip = new ContextMenuStrip();
		}

		public IdeTextBuffer Buffer { get; private set; }

		// The editing control of the view.
		public TextBox Control
		{
			get { return box; }
		}

		public object Com
		{
			get { return ComObject.Of(this, typeof(IVsTextView), typeof(IConnectionPointContainer), typeof(IConnectionPoint), typeof(IOleCommandTarget), typeof(IVsWindowPane)); }
		}

		internal void SetBuffer(IdeTextBuffer buffer)
		{
			if (Buffer != null)
				Buffer.Changed -= OnBufferChanged;
			Buffer = buffer;
			Buffer.Changed += OnBufferChanged;
			OnBufferChanged(buffer, EventArgs.Empty);
			foreach (IVsTextViewEvents sink in sinks.Values.ToList())
				sink.OnSetBuffer((IVsTextView)Com, (IVsTextLines)buffer.Com);
		}

		private void OnBufferChanged(object sender, EventArgs e)
		{
			box.ReadOnly = Buffer.ReadOnly;
			if (updating)
				return;
			updating = true;
			try { box.Text = Buffer.Text.Replace("\r\n", "\n").Replace("\n", "\r\n"); }
			finally { updating = false; }
		}

		// The text box shows line breaks as "\r\n" (typed ones as "\n"); line and index come from its text, as Mono's TextBox
		// counts lines from 1. Positions in the buffer count "\n" only where the buffer has no "\r".
		private int BufferPosition(int boxPosition)
		{
			string before = box.Text.Substring(0, Math.Min(boxPosition, box.TextLength));
			return Buffer.PositionOf(before.Count(c => c == '\n'), before.Length - before.LastIndexOf('\n') - 1);
		}

		private void CaretMoved()
		{
			int line, column;
			GetCaretPos(out line, out column);
			if (line == caretLine)
				return;
			int old = caretLine;
			caretLine = line;
			foreach (IVsTextViewEvents sink in sinks.Values.ToList())
				sink.OnChangeCaretLine((IVsTextView)Com, line, old);
		}

		// Members of IVsTextView the code calls.
		public int GetCaretPos(out int piLine, out int piColumn)
		{
			Buffer.LineOf(BufferPosition(box.SelectionStart + box.SelectionLength), out piLine, out piColumn);
			return 0;
		}

		public int GetSelectionSpan(TextSpan[] pSpan)
		{
			int startLine, startIndex, endLine, endIndex;
			Buffer.LineOf(BufferPosition(box.SelectionStart), out startLine, out startIndex);
			Buffer.LineOf(BufferPosition(box.SelectionStart + box.SelectionLength), out endLine, out endIndex);
			pSpan[0] = new TextSpan { iStartLine = startLine, iStartIndex = startIndex, iEndLine = endLine, iEndIndex = endIndex };
			return 0;
		}

		public int GetSelectedText(out string pbstrText)
		{
			pbstrText = box.SelectedText.Replace("\r\n", "\n");
			return 0;
		}

		public int GetPointOfLineColumn(int iLine, int iCol, POINT[] ppt)
		{
			int lines = box.Lines.Length;
			int line = Math.Max(0, Math.Min(iLine, Math.Max(0, lines - 1)));
			System.Drawing.Point p = box.GetPositionFromCharIndex(Math.Min(box.TextLength, box.GetFirstCharIndexFromLine(line) + iCol));
			ppt[0] = new POINT { x = p.X, y = p.Y + (iLine - line) * box.Font.Height };
			return 0;
		}

		public int GetLineHeight(out int piLineHeight)
		{
			piLineHeight = box.Font.Height;
			return 0;
		}

		// The head of the command chain: the last filter added, else the view's own commands.
		private IOleCommandTarget Head
		{
			get { return filters.Count == 0 ? tail : filters[filters.Count - 1]; }
		}

		// A filter joins at the head of the chain and is given the target that was there.
		public int AddCommandFilter(IOleCommandTarget pNewCmdTarg, out IOleCommandTarget ppNextCmdTarg)
		{
			ppNextCmdTarg = Head;
			filters.Add(pNewCmdTarg);
			return 0;
		}

		public int RemoveCommandFilter(IOleCommandTarget pCmdTarg)
		{
			filters.Remove(pCmdTarg);
			return 0;
		}

		// IOleCommandTarget: commands enter at the head of the chain.
		public int QueryStatus(ref Guid pguidCmdGroup, uint cCmds, OLECMD[] prgCmds, IntPtr pCmdText)
		{
			return Head.QueryStatus(ref pguidCmdGroup, cCmds, prgCmds, pCmdText);
		}

		public int Exec(ref Guid pguidCmdGroup, uint nCmdID, uint nCmdexecopt, IntPtr pvaIn, IntPtr pvaOut)
		{
			return Head.Exec(ref pguidCmdGroup, nCmdID, nCmdexecopt, pvaIn, pvaOut);
		}

		// IVsWindowPane: keys are handled by the text box itself.
		public int TranslateAccelerator(MSG[] lpmsg)
		{
			return 1;
		}

		// IConnectionPointContainer / IConnectionPoint for IVsTextViewEvents.
		public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
		{
			if (riid != typeof(IVsTextViewEvents).GUID)
				throw new System.Runtime.InteropServices.COMException("No such connection point.", unchecked((int)0x80040200));
			ppCP = (IConnectionPoint)Com;
		}

		public void Advise(object pUnkSink, out uint pdwCookie)
		{
			pdwCookie = ++lastCookie;
			sinks[pdwCookie] = (IVsTextViewEvents)pUnkSink;
		}

		public void Unadvise(uint dwCookie)
		{
			sinks.Remove(dwCookie);
		}

		// The view's own command handling, the tail of its chain: Cut, Copy and Paste on the text box.
		internal int StandardQueryStatus(Guid group, OLECMD[] prgCmds)
		{
			if (group != VSConstants.GUID_VSStandardCommandSet97)
				return VSConstants.OLECMDERR_E_NOTSUPPORTED;
			bool enabled;
			switch (prgCmds[0].cmdID)
			{
				case (uint)VSConstants.VSStd97CmdID.Copy: enabled = box.SelectionLength > 0; break;
				case (uint)VSConstants.VSStd97CmdID.Cut: enabled = box.SelectionLength > 0 && !box.ReadOnly; break;
				case (uint)VSConstants.VSStd97CmdID.Paste: enabled = !box.ReadOnly && Clipboard.ContainsText(); break;
				default: return VSConstants.OLECMDERR_E_NOTSUPPORTED;
			}
			prgCmds[0].cmdf = (uint)OLECMDF.OLECMDF_SUPPORTED | (enabled ? (uint)OLECMDF.OLECMDF_ENABLED : 0);
			return 0;
		}

		internal int StandardExec(Guid group, uint id)
		{
			if (group != VSConstants.GUID_VSStandardCommandSet97)
				return VSConstants.OLECMDERR_E_NOTSUPPORTED;
			switch (id)
			{
				case (uint)VSConstants.VSStd97CmdID.Copy: box.Copy(); return 0;
				case (uint)VSConstants.VSStd97CmdID.Cut: box.Cut(); return 0;
				case (uint)VSConstants.VSStd97CmdID.Paste: box.Paste(); return 0;
				default: return VSConstants.OLECMDERR_E_NOTSUPPORTED;
			}
		}
	}
}
