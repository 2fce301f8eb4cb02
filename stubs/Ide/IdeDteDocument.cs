// Stand-in for the IDE (Visual Studio): a text file open in the IDE's text editor (EnvDTE Document): a document frame with a code window on a buffer read from the file.
using System.IO;
using System.Collections.Generic;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace Ide
{
	public sealed class IdeDteDocument
	{
		private readonly IdeWindow ide;
		private readonly IdeTextBuffer buffer = new IdeTextBuffer();
		private string savedText;

		internal IdeDteDocument(IdeWindow ide, string path)
		{
			this.ide = ide;
			FullName = path;
			savedText = File.ReadAllText(path);
			buffer.InitializeContent(savedText, savedText.Length);
			IdeCodeWindow codeWindow = new IdeCodeWindow();
			codeWindow.SetBuffer((IVsTextLines)buffer.Com);
			Frame = new IdeWindowFrame(ide, true, (IVsWindowPane)codeWindow.Com, Path.GetFileName(path));
			Frame.Document = this;
			Frame.SetProperties(new Dictionary<__VSFPROPID, object>
			{
				{ __VSFPROPID.VSFPROPID_pszMkDocument, path },
				{ __VSFPROPID.VSFPROPID_DocData, buffer.Com },
				{ __VSFPROPID.VSFPROPID_EditorCaption, Path.GetFileName(path) }
			});
			ide.RunningDocuments.Register(Frame, path);
			IdeWindow.ErrorCheck(Frame.Pane.SetSite((IOleServiceProvider)Frame.COM));
			Frame.CreatePaneWindow();
		}

		public IdeWindowFrame Frame { get; private set; }

		public string FullName { get; private set; }

		public string Text
		{
			get { return buffer.Text; }
		}

		public EnvDTE.Document Com
		{
			get { return ComObject.Of<EnvDTE.Document>(this); }
		}

		// Members of EnvDTE Document the code calls.
		public bool get_Saved()
		{
			return buffer.Text == savedText;
		}

		// Saves to FileName, or to the document's own file when it is empty.
		public EnvDTE.vsSaveStatus Save(string FileName)
		{
			string path = string.IsNullOrEmpty(FileName) ? FullName : FileName.Replace('\\', Path.DirectorySeparatorChar);
			File.WriteAllText(path, buffer.Text);
			if (path == FullName)
				savedText = buffer.Text;
			return EnvDTE.vsSaveStatus.vsSaveSucceeded;
		}

		public EnvDTE.Window get_ActiveWindow()
		{
			return ide.Dte.WindowOf(Frame);
		}
	}
}
