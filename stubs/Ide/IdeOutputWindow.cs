// Stand-in for the IDE (Visual Studio): the Output window (SVsOutputWindow): named panes of text, shown one at a time in a tool window.
using System;
using Microsoft.VisualStudio;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio.Shell.Interop;

namespace Ide
{
	public sealed class IdeOutputWindow
	{
		private readonly IdeWindow ide;
		private readonly Dictionary<Guid, IdeOutputPane> panes = new Dictionary<Guid, IdeOutputPane>();
		private readonly ComboBox paneList = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
		private readonly TextBox text = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false };
		private IdeWindowFrame frame;

		internal IdeOutputWindow(IdeWindow ide)
		{
			this.ide = ide;
			paneList.SelectedIndexChanged += delegate { ShowPane(); };
		}

		// The tool window frame, made when first asked for.
		public IdeWindowFrame Frame
		{
			get
			{
				if (frame == null)
				{
					frame = new IdeWindowFrame(ide, false, null, "Output");
					frame.Host.Controls.Add(text);
					frame.Host.Controls.Add(paneList);
				}
				return frame;
			}
		}

		// Text written to each pane, by pane name.
		public IDictionary<string, string> Text
		{
			get { return panes.Values.ToDictionary(p => p.Name, p => p.Text); }
		}

		internal void Append(IdeOutputPane pane, string value)
		{
			if (ide.InvokeRequired)
			{
				ide.BeginInvoke((Action)(() => Append(pane, value)));
				return;
			}
			pane.Text += value;
			if (paneList.SelectedItem == pane)
				text.AppendText(value.Replace("\r\n", "\n").Replace("\n", Environment.NewLine));
		}

		private void ShowPane()
		{
			IdeOutputPane pane = paneList.SelectedItem as IdeOutputPane;
			text.Text = pane == null ? "" : pane.Text.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
		}

		// Members of IVsOutputWindow the code calls.
		public int CreatePane(ref Guid rguidPane, string pszPaneName, int fInitVisible, int fClearWithSolution)
		{
			// fClearWithSolution is ignored in this stub, unlike Visual Studio, which clears such
			// a pane when the solution closes; a nonzero fInitVisible here also selects the pane
			// and shows the Output window.
			if (!panes.ContainsKey(rguidPane))
			{
				IdeOutputPane pane = new IdeOutputPane(this, pszPaneName);
				panes[rguidPane] = pane;
				paneList.Items.Add(pane);
				if (fInitVisible != 0)
				{
					paneList.SelectedItem = pane;
					Frame.Show();
				}
			}
			return 0;
		}

		public int GetPane(ref Guid rguidPane, out IVsOutputWindowPane ppPane)
		{
			IdeOutputPane pane;
			ppPane = panes.TryGetValue(rguidPane, out pane) ? ComObject.Of<IVsOutputWindowPane>(pane) : null;
			return ppPane == null ? VSConstants.E_INVALIDARG : 0;
		}
	}
}
