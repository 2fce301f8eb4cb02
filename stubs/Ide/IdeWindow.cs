// Stand-in for the IDE (Visual Studio): its main window and services. Menus and tool strips show the command bars, a list shows the commands the loaded packages registered (double-click runs one), documents open as tabs, tool windows in a panel below them.
using System;
using Microsoft.VisualStudio;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Ide
{
	public sealed class IdeWindow : Form
	{
		private readonly ToolStripPanel toolStrips = new ToolStripPanel { Dock = DockStyle.Top };
		private readonly ListView commandList = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false };
		private readonly TabControl documents = new TabControl { Dock = DockStyle.Fill };
		private readonly TabControl toolWindows = new TabControl { Dock = DockStyle.Fill };
		private readonly SplitContainer documentSplit = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
		private readonly List<IdeWindowFrame> frames = new List<IdeWindowFrame>();
		private readonly Dictionary<Guid, Package> packages = new Dictionary<Guid, Package>();
		private readonly ToolStripMenuItem toolsMenu = new ToolStripMenuItem("&Start");

		public IdeWindow(string solutionDirectory)
		{
			Text = "Visual Studio (stand-in)";
			// Far enough from the screen's left edge for the XML column editor, which the package places 250 pixels left of this window.
			StartPosition = FormStartPosition.Manual;
			Bounds = new Rectangle(260, 0, 1000, 800);
			MainMenuStrip = new MenuStrip { Dock = DockStyle.Top };

			SplitContainer main = new SplitContainer { Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel1 };
			commandList.Columns.Add("Command", 190);
			commandList.Columns.Add("Group", 80);
			commandList.Columns.Add("ID", 50);
			commandList.ItemActivate += delegate { RunSelectedCommand(); };
			main.Panel1.Controls.Add(commandList);
			main.Panel1.Controls.Add(new Label { Text = "Package commands (double-click runs one)", Dock = DockStyle.Top });
			documentSplit.Panel1.Controls.Add(documents);
			documentSplit.Panel2.Controls.Add(toolWindows);
			documentSplit.Panel2Collapsed = true;
			main.Panel2.Controls.Add(documentSplit);
			Controls.Add(main);
			Controls.Add(toolStrips);
			Controls.Add(MainMenuStrip);
			main.SplitterDistance = 340;
			documentSplit.SplitterDistance = 480;
			documents.SelectedIndexChanged += delegate { OnActiveDocumentChanged(); };

			Services = new IdeServices();
			CommandBars = new IdeCommandBars(this);
			Solution = new IdeSolution(this, solutionDirectory);
			Dte = new IdeDte(this);
			Connections = new Microsoft.VisualStudio.Data.DataExplorerConnectionManager();
			RunningDocuments = new IdeRunningDocumentTable(this);
			UIShell = new IdeUIShell(this);
			ToolStripMenuItem solutionMenu = new ToolStripMenuItem("S&olution");
			solutionMenu.DropDownItems.Add("&Open", null, delegate { Solution.Open(); });
			solutionMenu.DropDownItems.Add("&Close", null, delegate { Solution.Close(); });
			MainMenuStrip.Items.Add(solutionMenu);
			MainMenuStrip.Items.Add(toolsMenu);

			Editors = new IdeRegisterEditors(this);
			TrackSelection = new IdeTrackSelection();
			TrackProjectDocuments = new IdeTrackProjectDocuments();
			Services.Add(Services, typeof(SProfferService), typeof(IProfferService));
			Services.Add(Dte.Com, typeof(EnvDTE._DTE), typeof(EnvDTE.DTE));
			Services.Add(ComObject.Of<IVsShell>(new IdeShell(this)), typeof(SVsShell), typeof(IVsShell));
			Services.Add(ComObject.Of<IVsUIShell>(UIShell), typeof(SVsUIShell), typeof(IVsUIShell));
			Services.Add(ComObject.Of<IVsUIShellOpenDocument>(new IdeOpenDocument(this)), typeof(SVsUIShellOpenDocument), typeof(IVsUIShellOpenDocument));
			Services.Add(Solution.Com, typeof(SVsSolution), typeof(IVsSolution));
			Services.Add(RunningDocuments.Com, typeof(SVsRunningDocumentTable), typeof(IVsRunningDocumentTable));
			Services.Add(Editors, typeof(SVsRegisterEditors), typeof(IVsRegisterEditors));
			Services.Add(ComObject.Of<ILocalRegistry>(new IdeLocalRegistry()), typeof(SLocalRegistry), typeof(ILocalRegistry));
			Services.Add(ComObject.Of<IVsResourceManager>(new IdeResourceManager(this)), typeof(SVsResourceManager), typeof(IVsResourceManager));
			Services.Add(ComObject.Of<IVsMonitorUserContext>(new IdeMonitorUserContext()), typeof(SVsMonitorUserContext), typeof(IVsMonitorUserContext));
			Services.Add(ComObject.Of<IVsTrackSelectionEx>(TrackSelection), typeof(SVsTrackSelectionEx), typeof(IVsTrackSelectionEx));
			Services.Add(ComObject.Of<IVsTrackProjectDocuments2>(TrackProjectDocuments), typeof(SVsTrackProjectDocuments), typeof(IVsTrackProjectDocuments2));
			Services.Add(ComObject.Of<IVsOutputWindow>(Dte.Output), typeof(SVsOutputWindow), typeof(IVsOutputWindow));
			Services.Add(Connections, typeof(Microsoft.VisualStudio.Data.DataExplorerConnectionManager));
			Services.Add(new Microsoft.VisualStudio.Data.DataProviderManager(), typeof(Microsoft.VisualStudio.Data.DataProviderManager));
			Services.Add(new Microsoft.VisualStudio.Data.DataConnectionFactory(), typeof(Microsoft.VisualStudio.Data.DataConnectionFactory));
		}

		public IdeServices Services { get; private set; }

		public IdeCommandBars CommandBars { get; private set; }

		public IdeSolution Solution { get; private set; }

		public IdeDte Dte { get; private set; }

		public IdeUIShell UIShell { get; private set; }

		public IdeRunningDocumentTable RunningDocuments { get; private set; }

		public IdeRegisterEditors Editors { get; private set; }

		public IdeTrackSelection TrackSelection { get; private set; }

		public IdeTrackProjectDocuments TrackProjectDocuments { get; private set; }

		// The Server Explorer's connections.
		public Microsoft.VisualStudio.Data.DataExplorerConnectionManager Connections { get; private set; }

		public IList<IdeWindowFrame> Frames
		{
			get { return frames.AsReadOnly(); }
		}

		// The document frame whose tab is selected, or null.
		public IdeWindowFrame ActiveDocument
		{
			get { return frames.FirstOrDefault(f => f.IsDocument && f.Page == documents.SelectedTab); }
		}

		public Package FindPackage(Guid guid)
		{
			Package package;
			return packages.TryGetValue(guid, out package) ? package : null;
		}

		// Sites the package (IVsPackage.SetSite runs its Initialize), adds its command table to the command bars and lists its commands.
		public void LoadPackage(Package package)
		{
			Type type = package.GetType();
			packages[type.GUID] = package;
			ErrorCheck(((IVsPackage)package).SetSite(Services));
			ProvideMenuResourceAttribute menu = (ProvideMenuResourceAttribute)Attribute.GetCustomAttribute(type, typeof(ProvideMenuResourceAttribute));
			if (menu != null)
			{
				// Reads the command table as an XML string resource named by the attribute's
				// resource ID, unlike Visual Studio, which reads the package's compiled binary
				// command table; a missing resource adds no commands, but its commands are still
				// listed.
				string table = new ResourceManager(type).GetString(menu.ResourceID.ToString());
				if (table != null)
				{
					XmlDocument document = new XmlDocument();
					document.LoadXml(table);
					CommandBars.Load(document);
				}
			}
			ListCommands();
		}

		// Closing the IDE closes the solution and then the packages (IVsPackage.Close disposes them).
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (!Solution.Close())
			{
				e.Cancel = true;
				return;
			}
			// Packages are closed without first calling IVsPackage.QueryClose, which Visual Studio
			// calls so a package can refuse the shutdown; here only the solution's Close can
			// cancel it.
			foreach (Package package in packages.Values.ToList())
				((IVsPackage)package).Close();
			packages.Clear();
			base.OnFormClosing(e);
		}

		// An entry of the Start menu (the examples, the XML column editor).
		public void AddStartItem(string text, Action action)
		{
			toolsMenu.DropDownItems.Add(text, null, delegate { action(); });
		}

		// State of a command as the IDE's menus ask it: the active document first, then the packages (OLECMDF flags, 0 when nobody supports it).
		public uint QueryCommand(Guid group, uint id)
		{
			IOleCommandTarget target;
			return QueryCommand(group, id, out target);
		}

		// A click on a menu item or button: runs the command where QueryCommand found it, if it is enabled.
		public bool ExecCommand(Guid group, uint id)
		{
			IOleCommandTarget target;
			uint state = QueryCommand(group, id, out target);
			if ((state & (uint)OLECMDF.OLECMDF_ENABLED) == 0)
				return false;
			// The command runs with no input or output arguments and the default execution option,
			// so a command that needs an argument gets none here.
			ErrorCheck(target.Exec(ref group, id, 0, IntPtr.Zero, IntPtr.Zero));
			return true;
		}

		private uint QueryCommand(Guid group, uint id, out IOleCommandTarget target)
		{
			// Only the active document's view and then the loaded packages are asked, and the
			// first that reports the command as supported wins, even when it does not enable it;
			// Visual Studio's routing also asks the active tool window and the current project
			// hierarchy, which this stub never does.
			List<IOleCommandTarget> targets = new List<IOleCommandTarget>();
			IdeWindowFrame active = ActiveDocument;
			if (active != null && active.DocView is IOleCommandTarget)
				targets.Add((IOleCommandTarget)active.DocView);
			targets.AddRange(packages.Values.OfType<IOleCommandTarget>());
			foreach (IOleCommandTarget candidate in targets)
			{
				OLECMD[] commands = { new OLECMD { cmdID = id } };
				int hr = candidate.QueryStatus(ref group, 1, commands, IntPtr.Zero);
				if (hr < 0 || (commands[0].cmdf & (uint)OLECMDF.OLECMDF_SUPPORTED) == 0)
					continue;
				target = candidate;
				return commands[0].cmdf;
			}
			target = null;
			return 0;
		}

		// Opens a text file in the IDE's text editor (or shows it when it is open).
		public IdeDteDocument OpenTextDocument(string path)
		{
			path = System.IO.Path.GetFullPath(path.Replace('\\', System.IO.Path.DirectorySeparatorChar));
			IdeWindowFrame open = frames.FirstOrDefault(f => f.Document != null && f.Document.FullName == path);
			IdeDteDocument document = open != null ? open.Document : new IdeDteDocument(this, path);
			document.Frame.Show();
			return document;
		}

		internal void SaveActiveDocument()
		{
			IdeWindowFrame active = ActiveDocument;
			if (active != null)
				active.Save();
		}

		internal void AddToolStrip(ToolStrip strip)
		{
			toolStrips.Join(strip, toolStrips.Rows.Length);
			// Mono's panel places a strip only when it lays itself out: again when a strip is shown or grows.
			EventHandler layout = delegate { strip.Size = strip.GetPreferredSize(Size.Empty); toolStrips.PerformLayout(); };
			strip.VisibleChanged += layout;
			strip.ItemAdded += delegate { layout(strip, EventArgs.Empty); };
		}

		internal void AddFrame(IdeWindowFrame frame)
		{
			frames.Add(frame);
		}

		internal void ShowFrame(IdeWindowFrame frame)
		{
			TabControl tabs = frame.IsDocument ? documents : toolWindows;
			if (!tabs.TabPages.Contains(frame.Page))
				tabs.TabPages.Add(frame.Page);
			if (!frame.IsDocument)
				documentSplit.Panel2Collapsed = false;
			tabs.SelectedTab = frame.Page;
			Dte.ActiveFrame = frame;
			OnActiveDocumentChanged();
		}

		internal void HideFrame(IdeWindowFrame frame)
		{
			TabControl tabs = frame.IsDocument ? documents : toolWindows;
			tabs.TabPages.Remove(frame.Page);
			if (toolWindows.TabCount == 0)
				documentSplit.Panel2Collapsed = true;
		}

		internal void RemoveFrame(IdeWindowFrame frame)
		{
			HideFrame(frame);
			frames.Remove(frame);
		}

		internal IdeWindowFrame FrameOfPage(TabPage page)
		{
			return frames.FirstOrDefault(f => f.Page == page);
		}

		internal static void ErrorCheck(int hr)
		{
			Microsoft.VisualStudio.ErrorHandler.ThrowOnFailure(hr);
		}

		private IdeWindowFrame shownDocument;

		private void OnActiveDocumentChanged()
		{
			IdeWindowFrame active = ActiveDocument;
			if (active == shownDocument)
				return;
			shownDocument = active;
			if (active != null)
				active.NotifyShow(__FRAMESHOW.FRAMESHOW_WinShown);
			Guid context = Guid.Empty;
			if (active != null)
				active.GetGuidProperty((int)__VSFPROPID.VSFPROPID_CmdUIGuid, out context);
			CommandBars.ShowContext(context);
			RefreshCommandStates();
		}

		private void ListCommands()
		{
			commandList.Items.Clear();
			foreach (Package package in packages.Values)
			{
				OleMenuCommandService service = ((System.IServiceProvider)package).GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
				if (service == null)
					continue;
				foreach (MenuCommand command in service.Commands)
				{
					IdeCommandBarControl control = CommandBars.AllControls.FirstOrDefault(c => c.Group == command.CommandID.Guid && c.Id == command.CommandID.ID);
					string text = control != null ? control.Caption.Replace("&", "") : command.CommandID.ToString();
					ListViewItem item = new ListViewItem(new[] { text, command.CommandID.Guid.ToString().Substring(0, 8), command.CommandID.ID.ToString() });
					item.Tag = command.CommandID;
					commandList.Items.Add(item);
				}
			}
			RefreshCommandStates();
		}

		// Greys the commands the IDE would not let the user click now.
		internal void RefreshCommandStates()
		{
			foreach (ListViewItem item in commandList.Items)
			{
				CommandID id = (CommandID)item.Tag;
				item.ForeColor = (QueryCommand(id.Guid, (uint)id.ID) & (uint)OLECMDF.OLECMDF_ENABLED) != 0 ? SystemColors.WindowText : SystemColors.GrayText;
			}
		}

		private void RunSelectedCommand()
		{
			if (commandList.SelectedItems.Count == 0)
				return;
			CommandID id = (CommandID)commandList.SelectedItems[0].Tag;
			try
			{
				if (!ExecCommand(id.Guid, (uint)id.ID))
					MessageBox.Show(this, "The command is not enabled now.", Text);
			}
			catch (Exception e)
			{
				MessageBox.Show(this, e.Message, Text);
			}
			RefreshCommandStates();
		}
	}
}
