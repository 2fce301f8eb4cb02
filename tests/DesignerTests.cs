/*
 * Exercises the table designers inside PackageFixture's IDE window. Open starts the example
 * designer on a DB2INST1 table, Launch registers a given factory and launches its designer on a
 * one-column ExampleTable, and Close shuts frames without saving. Code that touches controls, the
 * designer manager or shell interfaces runs inside fixture.Ui or fixture.Post, because those
 * objects live on the fixture's UI thread. Most tests close their designer in finally, so the next
 * test in the shared collection starts without a leftover document.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Examples;
using IBM.Data.DB2;
using IBM.Data.Tools.GUI.Designers;
using IBM.Data.Tools.IBMObjects;
using IBM.Data.Tools.Provider.Common;
using IBM.Data.Tools.Utilities.Common;
using IBM.Data.Tools.VSCache;
using Microsoft.VisualStudio.CommandBars;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using Xunit;

namespace Tests
{
	[Collection("Package")]
	public class DesignerTests
	{
		/// <summary>
		/// Command group of the table designer commands; QueryCommand and ExecCommand address a
		/// command by this GUID together with a number.
		/// </summary>
		private static readonly Guid TableCommands = new Guid("570C069D-48A4-4192-BADE-901F0145CAA6");
		private readonly PackageFixture fixture;

		public DesignerTests(PackageFixture fixture)
		{
			this.fixture = fixture;
		}

		/// <summary>
		/// Counts each notification the designer passes on, so tests can assert exact numbers, such
		/// as a single deactivation when they switch designers.
		/// </summary>
		private class Listener : FenveRaListener
		{
			public int Activated, Deactivated, Closed;

			public override bool ActivateDesigner(object sender, FenveRaActivateEventArgs args) { Activated++; return true; }

			public override bool DeActivateDesigner(object sender, FenveRaActivateEventArgs args) { Deactivated++; return true; }

			public override void CloseDesigner(object sender, FenveRaCloseEventArgs args) { Closed++; }
		}

		// A designer author's factory for a designer class given by name.
		public class Factory : FenveRaFactory
		{
			/// <summary>
			/// GetDesignerInfo only hands back these strings, so a factory whose type name does not
			/// exist still registers, and the load-failure test expects it to fail at launch
			/// instead.
			/// </summary>
			private readonly string id, assembly, type;

			public Factory(string id, string assembly, string type)
			{
				this.id = id;
				this.assembly = assembly;
				this.type = type;
			}

			public override string FactoryID
			{
				get { return id; }
			}

			public override void GetDesignerInfo(out string designerAssemblyName, out string designerFullyQualifiedClassName)
			{
				designerAssemblyName = assembly;
				designerFullyQualifiedClassName = type;
			}
		}

		// A designer with no view of its own, only a toolbar item.
		public class ItemOnlyDesigner : ExampleTableDesigner
		{
			/// <summary>
			/// With an empty view list the designer has no view of its own, so its toolbar item is
			/// the thing left to check.
			/// </summary>
			protected override ArrayList GetDesignerViews()
			{
				return new ArrayList();
			}

			protected override ArrayList GetDesignerToolBarItems()
			{
				// The item's tooltip "Refresh" is the single entry
				// ADesignerWithoutViewsOpensWithItsOwnToolbarItem expects in ListOfToolBarItems.
				return new ArrayList { new FenveRaToolBarItem(null, "Refresh", "Refresh", this) };
			}
		}

		// The start's example designer on a table of the IDE's connection.
		private FenveRa Open(string table)
		{
			// Takes the first connection key the IDE holds, and First throws when the IDE has
			// none.
			return fixture.Ui(() => ExampleRunner.Run(fixture.Ide.Connections.Connections.Keys.First(), "DB2INST1", table));
		}

		// The factory registered and its designer launched on a table, as the example does.
		private FenveRa Launch(FenveRaFactory factory, string table)
		{
			return fixture.Ui(() =>
			{
				FenveRaManager.RegisterFactory(factory);
				string connectionName = fixture.Ide.Connections.Connections.Keys.First();
				// The connection string is looked up by the connection's name and opened through
				// the provider factory for IBM.Data.DB2; its DataConn becomes the table's parent
				// and its XML is passed to LaunchDesigner.
				VSConnection connection = new VSProviderFactory().CreateConnectionFromConnStr(Model.createMaster().GetVSConnStrFromConnName(connectionName), "IBM.Data.DB2");
				ExampleTable target = new ExampleTable("DB2INST1", table);
				target.Parent = connection.DataConn;
				target.Columns.Add("ID INTEGER NOT NULL");
				return FenveRaManager.LaunchDesigner(factory.FactoryID, "DB2INST1." + table, target, connection.GetXml(), null, "Table",
					IBMVSCodeGenerator.CodeGeneratorMode.CREATE, connectionName + "/DB2INST1." + table);
			});
		}

		private void Close(params FenveRa[] designers)
		{
			fixture.Ui(() =>
			{
				// Designers without a WindowFrame are skipped; FRAMECLOSE_NoSave closes without
				// saving, so no save prompt stops the UI thread.
				foreach (FenveRa designer in designers.Where(d => d.WindowFrame != null))
					designer.WindowFrame.CloseFrame((uint)__FRAMECLOSE.FRAMECLOSE_NoSave);
			});
		}

		[Fact]
		public void TheExampleOpensAsADocumentWithItsSectionsCodeViewAndToolbar()
		{
			FenveRa designer = Open("T_OPEN");
			try
			{
				fixture.Ui(() =>
				{
					// Opening makes the designer both the IDE's active document and the manager's
					// current designer, and shows its view inside a DesignView.
					Assert.Equal(designer.Moniker, fixture.Ide.ActiveDocument.Moniker);
					Assert.Same(designer, FenveRaManager.CurrentActiveDesigner);
					ExampleTableView view = Assert.IsType<ExampleTableView>(designer.CurrentActiveView);
					Assert.True(view.Visible && view.Parent is DesignView);
					// Only sections with a visible collapse button are counted, which leaves out
					// the toolbar's section; All walks depth first, so the order is Table, then
					// Columns.
					Assert.Equal(new[] { "Table", "Columns" }, PackageFixture.All(view).OfType<CollapsingControl>().Where(c => c.CollapseExpandButton.Visible).Select(c => ((Control)c).Text));
					Assert.Equal("ID INTEGER NOT NULL", view.GetCodeEditor(ExampleTableView.ColumnsEditorName).GetText());

					// The view's toolbar mirrors the IDE's table designer bar; the designer's item activates the view.
					ToolBar toolbar = (ToolBar)designer.ListOfTemporaryToolBars[0];
					// Tooltips are compared in order, so the view's toolbar must hold the IDE
					// bar's buttons in the same sequence.
					Assert.Equal(fixture.Ide.CommandBars["IBM Table Designer"].Items.Select(b => b.TooltipText), toolbar.Buttons.Cast<ToolBarButton>().Select(b => b.ToolTipText));
					FenveRaToolBarItem item = designer.ListOfToolBarItems.Cast<FenveRaToolBarItem>().Single();
					Assert.Equal(CNLS.loadString("TABLE_COLUMNS_VIEW_TITLE"), item.ToolBarItemToolTip);
					// The designers' toolbar the program adds to the IDE holds the show-script and view items.
					Assert.Equal(new[] { CNLS.loadString("TOOLBAR_SHOW_TOOL_TIP"), item.ToolBarItemToolTip }, fixture.Ide.CommandBars["Designer Toolbar"].Items.Select(b => b.TooltipText));
				});
			}
			finally
			{
				Close(designer);
			}
		}

		[Fact]
		public void ADesignerWithoutADesignerMenuLeavesTheMenusAndGetsItsToolbarAndSections()
		{
			// The XML schema repository's GUID has a toolbar, here with a button added, and no designer menu.
			CommandBarControl added = fixture.Ui(() => fixture.Ide.CommandBars["IBM XML Schema Repository"].Com.Controls.Add(MsoControlType.msoControlButton));
			// The example designer class is registered here under the repository's GUID as its
			// factory ID, so the designer takes that GUID's command bars.
			FenveRa designer = Launch(new Factory("{B555C92E-3889-4182-AFA3-C41821E8E356}", "Examples", typeof(ExampleTableDesigner).FullName), "T_NO_MENU");
			try
			{
				fixture.Ui(() =>
				{
					// &File still being the first menu shows that no designer menu was put in
					// front of the IDE's own menus.
					Assert.Equal("&File", fixture.Ide.CommandBars.MenuBar.Items[0].Caption);
					Assert.Single(((ToolBar)designer.ListOfTemporaryToolBars[0]).Buttons);
					Assert.Equal(new[] { "Table", "Columns" }, PackageFixture.All(designer.CurrentActiveView).OfType<CollapsingControl>().Where(c => c.CollapseExpandButton.Visible).Select(c => ((Control)c).Text));
				});
			}
			finally
			{
				Close(designer);
				// The added button is deleted only after the designer closes, which returns the
				// repository bar to its earlier state for other tests.
				fixture.Ui(() => added.Delete());
			}
		}

		[Fact]
		public void ADesignerThatCannotBeLoadedIsReportedAtEachLaunch()
		{
			string id = "{8C1F0E55-2D6A-4E0B-9A57-3B1E6C0D4F21}";
			fixture.Ui(() => FenveRaManager.RegisterFactory(new Factory(id, "Examples", "Examples.NoSuchDesigner")));
			// Two launches check that the failure is reported every time, not only on the first
			// attempt.
			for (int launch = 0; launch < 2; launch++)
			{
				// Post is used instead of Ui because the launch shows a modal message box, which
				// would block a waiting call until it timed out; a failing assertion goes to the
				// fixture's errors and fails the test afterwards.
				fixture.Post(() => Assert.Null(FenveRaManager.LaunchDesigner(id, "DB2INST1.T_NONE", null, null, null, "Table")));
				// CloseMessageBox waits for the box, returns its text and closes it, which lets
				// the posted launch finish.
				Assert.Contains(id, fixture.CloseMessageBox());
			}
		}

		[Fact]
		public void ADesignerWithoutViewsOpensWithItsOwnToolbarItem()
		{
			FenveRa designer = Launch(new Factory("{4E2B7C10-9F3A-4D66-B0C5-7A1D2E8F9B34}", "Tests", typeof(ItemOnlyDesigner).FullName), "T_ITEMS");
			try
			{
				fixture.Ui(() => Assert.Equal(new[] { "Refresh" }, designer.ListOfToolBarItems.Cast<FenveRaToolBarItem>().Select(i => i.ToolBarItemToolTip)));
			}
			finally
			{
				Close(designer);
			}
		}

		[Fact]
		public void TheDesignersPaneLeavesAKeyForItsOwnWindowToTheShell()
		{
			FenveRa designer = Open("T_KEYS");
			try
			{
				fixture.Ui(() =>
				{
					IVsWindowPane pane = fixture.Ide.ActiveDocument.Pane;
					// A message carrying the A key, sent to the pane's own window handle; a return
					// of 1 (S_FALSE) means the pane declined to translate it.
					MSG[] key = { new MSG { hwnd = ((Control)pane).Handle, message = 0x100, wParam = (IntPtr)Keys.A } };
					Assert.Equal(1, pane.TranslateAccelerator(key));
				});
			}
			finally
			{
				Close(designer);
			}
		}

		[Fact]
		public void TheXmlEditorsTextViewPassesOnACommandOfAnotherGroupWithTheRightClicksNumber()
		{
			string schema = DB2Connection.DefaultUserID.ToUpperInvariant();
			// The table is created if it is missing and then emptied, so it holds exactly one row,
			// the document <a/>, whatever an earlier run left behind.
			PackageFixture.OnServer("CREATE TABLE IF NOT EXISTS dt_docs (doc xml)");
			PackageFixture.OnServer("DELETE FROM dt_docs");
			PackageFixture.OnServer("INSERT INTO dt_docs VALUES (XMLPARSE(DOCUMENT '<a/>'))");
			try
			{
				ComplexToolWindow window = fixture.Ui(() => Ide.Program.ShowXmlColumnEditor(fixture.Package, DB2Connection.DefaultDatabase, schema, "DT_DOCS", "DOC", 1));
				fixture.Ui(() =>
				{
					IVsTextView view;
					window.CompositeControl.coreEditorControl.VsCodeWindow.GetPrimaryView(out view);
					Guid group = Microsoft.VisualStudio.VSConstants.GUID_VSStandardCommandSet97;
					// The command goes to the editor's primary text view, and the view has to
					// answer OLECMDERR_E_NOTSUPPORTED rather than handle it.
					Assert.Equal(Microsoft.VisualStudio.VSConstants.OLECMDERR_E_NOTSUPPORTED, ((IOleCommandTarget)view).Exec(ref group, 102, 0, IntPtr.Zero, IntPtr.Zero));
					// Cancel closes the editor inside the same UI call, so no dialog is still open
					// when the table is dropped.
					window.CompositeControl.dB2XSRControl1.btnCancel.PerformClick();
				});
			}
			finally
			{
				PackageFixture.OnServer("DROP TABLE dt_docs");
			}
		}

		[Fact]
		public void DesignerCommandsClickTheMatchingToolbarItemOrShowTheScript()
		{
			FenveRa designer = Open("T_ROUTE");
			try
			{
				fixture.Ui(() =>
				{
					// clicks counts the first toolbar item's click events, so the test can tell
					// whether a command reaches that item.
					int clicks = 0;
					FenveRaView tableView = designer.CurrentActiveView;
					((FenveRaToolBarItem)designer.ListOfToolBarItems[0]).OnToolBarItemClick += delegate { clicks++; };
					// Only the commands this designer has a toolbar item for are enabled.
					Assert.NotEqual(0u, fixture.Ide.QueryCommand(TableCommands, 513) & (uint)OLECMDF.OLECMDF_ENABLED);
					Assert.Equal(0u, fixture.Ide.QueryCommand(TableCommands, 514) & (uint)OLECMDF.OLECMDF_ENABLED);

					// Executing 520 switches the designer to a separate view with the generated
					// script and hides the table view.
					Assert.True(fixture.Ide.ExecCommand(TableCommands, 520));
					FenveRaView scriptView = designer.CurrentActiveView;
					Assert.NotSame(tableView, scriptView);
					Assert.True(scriptView.Visible && !tableView.Visible);
					// The script's CREATE statement has to list the single column on its own line,
					// with CRLF line breaks and a two-space indent.
					Assert.Contains("CREATE TABLE DB2INST1.T_ROUTE (\r\n  ID INTEGER NOT NULL\r\n)", ((IBMVSScriptDesigner)designer).Code);

					// Executing 513 fires the matching toolbar item once and also brings the table
					// view back.
					Assert.True(fixture.Ide.ExecCommand(TableCommands, 513));
					Assert.Equal(1, clicks);
					Assert.Same(tableView, designer.CurrentActiveView);
					Assert.True(tableView.Visible && !scriptView.Visible);
				});
			}
			finally
			{
				Close(designer);
			}
		}

		[Fact]
		public void SwitchingDesignersTellsTheListenersOfBoth()
		{
			// first listens on T_ONE before T_TWO opens, so opening the second designer has to
			// deactivate the first exactly once.
			Listener first = new Listener(), second = new Listener();
			FenveRa one = Open("T_ONE");
			fixture.Ui(() => one.AddDesignerListeners(first));
			FenveRa two = Open("T_TWO");
			try
			{
				fixture.Ui(() =>
				{
					// second is added while two is already active, so it has seen no activation;
					// only the switch back can deactivate it.
					two.AddDesignerListeners(second);
					Assert.Same(two, FenveRaManager.CurrentActiveDesigner);
					Assert.Equal(1, first.Deactivated);

					// Showing one's frame switches back: first gets one activation, second one
					// deactivation, and the table commands are enabled for one's view again.
					one.WindowFrame.Show();
					Assert.Same(one, FenveRaManager.CurrentActiveDesigner);
					Assert.True(one.CurrentActiveView.Visible);
					Assert.NotEqual(0u, fixture.Ide.QueryCommand(TableCommands, 513) & (uint)OLECMDF.OLECMDF_ENABLED);
					Assert.Equal(new[] { 1, 1 }, new[] { first.Activated, second.Deactivated });
				});
			}
			finally
			{
				Close(one, two);
			}
		}

		[Fact]
		public void SectionsCollapseAndExpandButLockedOnesStay()
		{
			FenveRa designer = Open("T_SECTIONS");
			try
			{
				fixture.Ui(() =>
				{
					FenveRaView view = designer.CurrentActiveView;
					// Single requires exactly one control named Table; its parent is the section
					// that collapses.
					Control table = PackageFixture.All(view).Single(c => c.Name == "Table");
					CollapsingControl section = (CollapsingControl)table.Parent;
					int expanded = section.Height;
					view.Collapse(table, true);
					// Collapsing shrinks the section to 22 pixels, and expanding restores the
					// height recorded before.
					Assert.Equal(22, section.Height);
					view.Collapse(table, false);
					Assert.Equal(expanded, section.Height);

					// The toolbar's section has no button and keeps its row.
					CollapsingControl toolbarSection = PackageFixture.All(view).OfType<CollapsingControl>().First();
					Assert.IsType<ToolBar>(PackageFixture.All(toolbarSection).OfType<ToolBar>().Single());
					Assert.False(toolbarSection.CollapseExpandButton.Visible);
					Assert.Equal(35, toolbarSection.Height);
				});
			}
			finally
			{
				Close(designer);
			}
		}

		[Fact]
		public void ClosingTellsTheListenersAndForgetsTheDesigner()
		{
			Listener listener = new Listener();
			FenveRa designer = Open("T_CLOSE");
			fixture.Ui(() =>
			{
				// The listener is added before the frame closes, so the close notification can be
				// counted.
				designer.AddDesignerListeners(listener);
				IVsHierarchy project = fixture.Ide.Solution.VirtualProjects.Single();
				string moniker = designer.Moniker;
				designer.WindowFrame.CloseFrame((uint)__FRAMECLOSE.FRAMECLOSE_NoSave);

				Assert.Equal(1, listener.Closed);
				Assert.DoesNotContain(fixture.Ide.Frames, f => f.Moniker == moniker);
				Assert.Null(FenveRaManager.FindDesigner(ExampleTableDesignerFactory.ID, "DB2INST1.T_CLOSE"));
				Assert.NotSame(designer, FenveRaManager.CurrentActiveDesigner);
				uint item;
				// A nonzero HRESULT from ParseCanonicalName shows that the virtual project no
				// longer has an item for the closed designer's moniker.
				Assert.NotEqual(0, project.ParseCanonicalName(moniker, out item));
			});
		}

		[Fact]
		public void TheVirtualProjectListsReopensAndClosesTheDesignersWithTheSolution()
		{
			// Closing and reopening the solution first puts the virtual project into a known state
			// before the two designers are added.
			fixture.Ui(() => { fixture.Ide.Solution.Close(); fixture.Ide.Solution.Open(); });
			Listener listener = new Listener();
			FenveRa a = Open("T_LIST_A"), b = Open("T_LIST_B");
			try
			{
				fixture.Ui(() =>
				{
					a.AddDesignerListeners(listener);
					IVsHierarchy project = fixture.Ide.Solution.VirtualProjects.Single();
					object first, next;
					project.GetProperty(Microsoft.VisualStudio.VSConstants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_FirstChild, out first);
					project.GetProperty((uint)first, (int)__VSHPROPID.VSHPROPID_NextSibling, out next);
					// The items come in the project's own order; take a's first.
					string name, nextName;
					project.GetCanonicalName((uint)first, out name);
					project.GetCanonicalName((uint)next, out nextName);
					// Both pairs are sorted before they are compared, so only which monikers
					// appear matters, not their order.
					Assert.Equal(new[] { a.Moniker, b.Moniker }.OrderBy(m => m), new[] { name, nextName }.OrderBy(m => m));
					// When the first item is b's, the sibling is a's, so first ends up holding a's
					// item ID.
					if (name != a.Moniker)
						first = next;

					Guid view = Guid.Empty;
					IVsWindowFrame frame;
					// OpenItem on the already open designer's item brings it forward as the
					// current designer and the active document.
					Assert.Equal(0, ((IVsProject)project).OpenItem((uint)first, ref view, IntPtr.Zero, out frame));
					Assert.Same(a, FenveRaManager.CurrentActiveDesigner);
					Assert.Equal(a.Moniker, fixture.Ide.ActiveDocument.Moniker);

					// The item is dirty while the designer differs from its table.
					// The caller's reference to the document data stays its own.
					int dirty, canceled;
					// The name box is found by its current text, T_LIST_A, and renamed, so the
					// designer differs from its table and the item counts as dirty.
					TextBox name1 = PackageFixture.All(a.CurrentActiveView).OfType<TextBox>().First(t => t.Text == "T_LIST_A");
					name1.Text = "T_LIST_C";
					// After GetIUnknownForObject the test holds one reference; AddRef returning 2
					// shows IsItemDirty kept none, Release returning 1 shows SaveItem kept none,
					// and the last Release gives back the test's own.
					IntPtr docData = Marshal.GetIUnknownForObject(fixture.Ide.ActiveDocument.DocData);
					((IVsPersistHierarchyItem)project).IsItemDirty((uint)first, docData, out dirty);
					Assert.Equal(1, dirty);
					Assert.Equal(2, Marshal.AddRef(docData));
					// Restoring the name before SaveItem makes the designer match its table again.
					name1.Text = "T_LIST_A";
					Assert.Equal(0, ((IVsPersistHierarchyItem)project).SaveItem(VSSAVEFLAGS.VSSAVE_Save, null, (uint)first, docData, out canceled));
					Assert.Equal(1, Marshal.Release(docData));
					Marshal.Release(docData);

					// Closing the solution closes its designers first; they leave the project.
					Assert.True(fixture.Ide.Solution.Close());
					Assert.Equal(1, listener.Closed);
					Assert.Empty(fixture.Ide.Frames.Where(f => f.IsDocument));
					fixture.Ide.Solution.Open();
					project.GetProperty(Microsoft.VisualStudio.VSConstants.VSITEMID_ROOT, (int)__VSHPROPID.VSHPROPID_FirstChild, out first);
					// uint.MaxValue (VSITEMID_NIL) as the root's first child shows that the
					// reopened project has no items.
					Assert.Equal(uint.MaxValue, (uint)first);
				});
			}
			finally
			{
				Close(a, b);
			}
		}

		[Fact]
		public void TheDesignersScriptRunsAgainWithErrorsOffAroundTheDrop()
		{
			FenveRa designer = Open("T_SCRIPT");
			try
			{
				fixture.Ui(() =>
				{
					// The mode is set before GenerateCode, so the script is produced for
					// ALWAYS_CREATE rather than the CREATE mode the designer opened in.
					designer.Mode = IBMVSCodeGenerator.CodeGeneratorMode.ALWAYS_CREATE;
					string script = designer.GenerateCode();
					DatabaseObject table = (DatabaseObject)designer.InputObject;
					Assert.Equal(1, table.a(script));
					Assert.Equal(1, table.a(script));
					Assert.ThrowsAny<Exception>(() => table.a("CREATE TABLE DB2INST1.T_SCRIPT (ID INTEGER)"));
					table.a("DROP TABLE DB2INST1.T_SCRIPT");
				});
			}
			finally
			{
				Close(designer);
			}
		}
	}
}
