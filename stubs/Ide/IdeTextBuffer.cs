// Stand-in for the IDE (Visual Studio): a text buffer (VsTextBuffer: IVsTextLines, IVsTextBufferEx, IVsUserData, IObjectWithSite) holding text by lines, shown and edited in the text boxes of its views.
using System;
using Microsoft.VisualStudio;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.TextManager.Interop;

namespace Ide
{
	public sealed class IdeTextBuffer
	{
		private readonly Dictionary<Guid, object> userData = new Dictionary<Guid, object>();
		private string text = "";
		private object site;

		public IdeTextBuffer()
		{
		}

		// Raised after every change of the text.
		public event EventHandler Changed;

		public string Text
		{
			get { return text; }
			set
			{
				text = value ?? "";
				if (Changed != null)
					Changed(this, EventArgs.Empty);
			}
		}

		public Guid LanguageService { get; private set; }

		public bool ReadOnly
		{
			get { return (StateFlags & (uint)BUFFERSTATEFLAGS.BSF_USER_READONLY) != 0; }
		}

		public uint StateFlags { get; private set; }

		public object Com
		{
			get { return ComObject.Of(this, typeof(IVsTextLines), typeof(IVsTextBuffer), typeof(IVsTextBufferEx), typeof(IVsUserData), typeof(IObjectWithSite)); }
		}

		// Character offset of a line and index (both 0-based); lines end at "\n", a "\r" before it belonging to the line break.
		public int PositionOf(int line, int index)
		{
			int position = 0;
			for (int i = 0; i < line; i++)
			{
				int next = text.IndexOf('\n', position);
				if (next < 0)
					throw new ArgumentOutOfRangeException("line");
				position = next + 1;
			}
			return Math.Min(position + index, position + LineLength(position));
		}

		public void LineOf(int position, out int line, out int index)
		{
			position = Math.Max(0, Math.Min(position, text.Length));
			line = 0;
			int start = 0;
			for (int next = text.IndexOf('\n'); next >= 0 && next < position; next = text.IndexOf('\n', start))
			{
				line++;
				start = next + 1;
			}
			index = position - start;
		}

		private int LineLength(int start)
		{
			int end = text.IndexOf('\n', start);
			if (end < 0)
				return text.Length - start;
			return end > start && text[end - 1] == '\r' ? end - 1 - start : end - start;
		}

		internal void Replace(int start, int end, string value)
		{
			if (start > end)
			{
				int t = start;
				start = end;
				end = t;
			}
			Text = text.Substring(0, start) + (value ?? "") + text.Substring(end);
		}

		// Members of IVsTextLines / IVsTextBuffer the code calls.
		public int InitializeContent(string pszText, int iLength)
		{
			Text = pszText == null ? "" : pszText.Substring(0, Math.Min(iLength, pszText.Length));
			return 0;
		}

		public int SetLanguageServiceID(ref Guid guidLangService)
		{
			LanguageService = guidLangService;
			return 0;
		}

		public int GetStateFlags(out uint pdwReadOnlyFlags)
		{
			pdwReadOnlyFlags = StateFlags;
			return 0;
		}

		public int SetStateFlags(uint dwReadOnlyFlags)
		{
			StateFlags = dwReadOnlyFlags;
			Text = text;
			return 0;
		}

		/// <summary>
		/// Locks nothing in this stub and only reports success, unlike Visual Studio's buffer,
		/// which takes a lock here that UnlockBufferEx releases.
		/// </summary>
		public int LockBufferEx(uint dwFlags)
		{
			return 0;
		}

		public int GetLastLineIndex(out int piLine, out int piIndex)
		{
			LineOf(text.Length, out piLine, out piIndex);
			return 0;
		}

		public int GetLineIndexOfPosition(int iPosition, out int piLine, out int piColumn)
		{
			LineOf(iPosition, out piLine, out piColumn);
			return iPosition < 0 || iPosition > text.Length ? VSConstants.E_INVALIDARG : 0;
		}

		public int GetLineText(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, out string pbstrBuf)
		{
			int start = PositionOf(iStartLine, iStartIndex);
			int end = PositionOf(iEndLine, iEndIndex);
			pbstrBuf = text.Substring(start, end - start);
			return 0;
		}

		public int ReplaceLines(int iStartLine, int iStartIndex, int iEndLine, int iEndIndex, IntPtr pszText, int iNewLen, TextSpan[] pChangedSpan)
		{
			if (ReadOnly)
				return unchecked((int)0x80041004);
			string value = pszText == IntPtr.Zero ? "" : Marshal.PtrToStringUni(pszText, iNewLen);
			int start = PositionOf(iStartLine, iStartIndex);
			Replace(start, PositionOf(iEndLine, iEndIndex), value);
			if (pChangedSpan != null && pChangedSpan.Length > 0)
			{
				int line, index;
				LineOf(start + value.Length, out line, out index);
				pChangedSpan[0] = new TextSpan { iStartLine = iStartLine, iStartIndex = iStartIndex, iEndLine = line, iEndIndex = index };
			}
			return 0;
		}

		public int CreateEditPoint(int iLine, int iIndex, out object ppEditPoint)
		{
			ppEditPoint = ComObject.Of(new IdeEditPoint(this, PositionOf(iLine, iIndex)), typeof(EnvDTE.EditPoint), typeof(EnvDTE.TextPoint));
			return 0;
		}

		// IVsTextBufferEx: change tracking is not kept by this IDE.
		public int SetTrackChangesSuppression(int fSupress)
		{
			return 0;
		}

		// IVsUserData
		public int SetData(ref Guid riidKey, object vtData)
		{
			userData[riidKey] = vtData;
			return 0;
		}

		// IObjectWithSite
		public void SetSite(object pUnkSite)
		{
			site = pUnkSite;
		}
	}
}
