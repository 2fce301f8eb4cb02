/*
 * Tests that build each control, host it in a shown form through Show, and drive it the way a user
 * would: typing through PackageFixture.Type, clicking context-menu items found by their localized
 * text, and calling non-public handlers by reflection through Raise. They then check text, layout,
 * grid rows or bound positions. All control work goes through the shared fixture's Ui; the one
 * form that returns a value (the sample test) passes the delegate's result back out. The sample
 * test also writes a schema into the fixture's SolutionFolder, has DB2XSRControl generate a sample
 * for it, and loads that sample through a validating XmlReader against the same schema.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using IBM.Data.Tools.GUI.Designers;
using IBM.Data.Tools.Utilities.Common;
using RenbeVio.XML;
using Xunit;

namespace Tests
{
	// The program's controls that stand on the third-party controls: the SQL editor widget, the
	// collapsible sections, the schema grid of the XML tool window and its sample generation.
	[Collection("Package")]
	public class ControlsTests
	{
		/// <summary>
		/// Shared by every class in the "Package" collection, so state it holds lasts across tests;
		/// it supplies Ui and SolutionFolder.
		/// </summary>
		private readonly PackageFixture fixture;

		public ControlsTests(PackageFixture fixture)
		{
			this.fixture = fixture;
		}

		/// <summary>
		/// Docking to Fill makes the control take the whole client area, so the sizes asserted
		/// later come from width and height. DoEvents pumps the pending messages so handles, layout
		/// and a first paint exist before the caller looks. The caller owns the form and disposes
		/// it with using.
		/// </summary>
		private static Form Show(Control control, int width, int height)
		{
			Form form = new Form();
			form.ClientSize = new Size(width, height);
			control.Dock = DockStyle.Fill;
			form.Controls.Add(control);
			form.Show();
			Application.DoEvents();
			return form;
		}

		/// <summary>
		/// An item matches only when its text equals the localized string for the key, and only
		/// top-level items of the context menu are searched. When nothing matches, it throws rather
		/// than returning quietly, so a renamed or missing command fails the test at the click.
		/// </summary>
		private static void Click(Control editor, string key)
		{
			foreach (MenuItem item in editor.ContextMenu.MenuItems)
				if (item.Text == CNLS.loadString(key))
				{
					item.PerformClick();
					return;
				}
			throw new InvalidOperationException("No menu item " + key);
		}

		/// <summary>
		/// Reflection reaches protected and private handlers that a test can't call directly. A
		/// name that does not exist makes GetMethod return null and the call fail. An overloaded
		/// name raises AmbiguousMatchException. An exception thrown inside the method arrives
		/// wrapped in TargetInvocationException.
		/// </summary>
		private static void Raise(Control control, string method, params object[] args)
		{
			control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, args);
		}

		[Fact]
		public void SqlEditorEditsUndoesRedoesAndCopies()
		{
			fixture.Ui(() =>
			{
				IBMIntellisenseEditor editor = new IBMIntellisenseEditor();
				using (Form form = Show(editor, 500, 300))
				{
					// The widget's first child is the RichTextBox that takes keystrokes and
					// selections below.
					RichTextBox box = (RichTextBox)editor.db2IntellisenseEditorWidget.Controls[0];
					string reported = null;
					editor.OnDB2EditorTextChanged += (s, text) => reported = text;
					// A subscriber that fails leaves the editor taking text.
					bool failed = false;
					// This handler throws only on its first call. The first assignment absorbs the
					// failure, and every later change reaches both handlers, which the asserts on
					// Text and reported then check.
					editor.OnDB2EditorTextChanged += (s, text) => { if (!failed) { failed = true; throw new InvalidOperationException("subscriber failed"); } };
					editor.Text = "SELECT 0";
					editor.Text = "SELECT 1";
					Assert.Equal("SELECT 1", editor.Text);
					// Offset 8 is the end of "SELECT 1", so the typed " FROM T" is appended to
					// give "SELECT 1 FROM T".
					box.Select(8, 0);
					PackageFixture.Type(box, " FROM T");
					Assert.Equal("SELECT 1 FROM T", editor.Text);
					Assert.Equal("SELECT 1 FROM T", reported);

					Click(editor, "UNDO");
					Assert.Equal("SELECT 1", editor.Text);
					Click(editor, "REDO");
					Assert.Equal("SELECT 1 FROM T", editor.Text);

					// Copy "SELECT" (0 to 6) and paste it at the end: "SELECT 1 FROM T" becomes
					// "SELECT 1 FROM TSELECT".
					box.Select(0, 6);
					Click(editor, "COPY");
					box.Select(editor.Text.Length, 0);
					Click(editor, "EDIT_PASTE");
					Assert.Equal("SELECT 1 FROM TSELECT", editor.Text);
					// Seven characters are "SELECT " with its blank, so the cut leaves "1 FROM
					// TSELECT", and the undo after it brings the full text back.
					box.Select(0, 7);
					Click(editor, "CUT");
					Assert.Equal("1 FROM TSELECT", editor.Text);
					Click(editor, "UNDO");
					Assert.Equal("SELECT 1 FROM TSELECT", editor.Text);

					// Read-only: paste and undo leave the text alone.
					editor.ReadOnly = true;
					Click(editor, "EDIT_PASTE");
					// The undo goes straight to the widget's document undo stack rather than the
					// menu, so read-only has to hold at that level too.
					editor.db2IntellisenseEditorWidget.Document.UndoRedo.Undo();
					Assert.Equal("SELECT 1 FROM TSELECT", editor.Text);
				}
			});
		}

		// The member-list trigger: typing '.' after a name lexed by the SQL language file hands the
		// qualified name before the caret to the lookup, quoted names with their blanks included.
		[Theory]
		[InlineData("SELECT * FROM SYSCAT", "SYSCAT")]
		[InlineData("SELECT * FROM S1.T1", "S1.T1")]
		[InlineData("SELECT * FROM \"My Schema\"", "\"My Schema\"")]
		[InlineData("SELECT 'a.b' FROM X", "X")]
		public void TypingADotTriggersTheMemberListForTheNameBeforeIt(string text, string name)
		{
			fixture.Ui(() =>
			{
				IBMIntellisenseEditor editor = new IBMIntellisenseEditor();
				using (Form form = Show(editor, 500, 300))
				{
					RichTextBox box = (RichTextBox)editor.db2IntellisenseEditorWidget.Controls[0];
					string trigger = null;
					editor.db2IntellisenseEditorWidget.Trigger += (s, e) => trigger = e.Trigger.Key;
					editor.Text = text;
					// The caret is put at the end so the dot is typed right after the name. For
					// "SELECT * FROM S1.T1", typing "." gives "S1.T1" before the caret.
					box.Select(text.Length, 0);
					PackageFixture.Type(box, ".");
					Assert.Equal("MemberListTrigger", trigger);
					int offset;
					// The offset is not checked; only the name is compared. With "SELECT 'a.b'
					// FROM X", the dot inside the literal is not part of the name, so "X" is
					// expected.
					Assert.Equal(name, editor.GetTheSQLIdentifier(out offset));

					// Inside a string literal the dot is text: no trigger.
					trigger = null;
					editor.Text = "SELECT 'x";
					// "SELECT 'x" is 9 characters long, so offset 9 is inside a string literal
					// that is still open.
					box.Select(9, 0);
					PackageFixture.Type(box, ".");
					Assert.Null(trigger);
				}
			});
		}

		// The members the lookup found are added and shown as the editor's list does it; typing
		// then moves the selection to the matching member and Enter inserts it.
		[Fact]
		public void MemberListShowsTheFoundMembersAndInsertsTheChosenOne()
		{
			fixture.Ui(() =>
			{
				IBMIntellisenseEditor editor = new IBMIntellisenseEditor();
				using (Form form = Show(editor, 500, 300))
				{
					RichTextBox box = (RichTextBox)editor.db2IntellisenseEditorWidget.Controls[0];
					editor.Text = "SELECT * FROM SYSCAT";
					// Offset 20 is the end of "SELECT * FROM SYSCAT", so the dot follows the name
					// the members belong to.
					box.Select(20, 0);
					PackageFixture.Type(box, ".");
					int changes = 0;
					editor.db2IntellisenseEditorWidget.IntelliPromptMemberListSelectedItemChanged += delegate { changes++; };
					// SetTextAlert is called before any member has been added, and the next check
					// requires that no ListBox appears on the form.
					Raise(editor, "SetTextAlert");
					ListBox list = null;
					// Only the form's own controls are searched, and the last ListBox found wins,
					// so the list is expected directly on the form.
					foreach (Control c in form.Controls)
						if (c is ListBox)
							list = (ListBox)c;
					Assert.Null(list);

					// Three members are added through the non-public add method, so the next
					// SetTextAlert has something to show and the list holds exactly three.
					foreach (string member in new string[] { "COLUMNS", "TABLES", "VIEWS" })
						Raise(editor, "DB2_AddMemberList", new ActiproSoftware.SyntaxEditor.IntelliPromptMemberListItem(member, 0, member + " of the catalog"));
					Raise(editor, "SetTextAlert");
					foreach (Control c in form.Controls)
						if (c is ListBox)
							list = (ListBox)c;
					Assert.True(list.Visible);
					Assert.Equal(3, list.Items.Count);

					// Typing "TA" must move the selection to TABLES. The changes counter requires
					// at least two selection-changed events over the typing.
					PackageFixture.Type(box, "TA");
					Assert.Equal("TABLES", list.SelectedItem.ToString());
					Assert.True(changes >= 2);
					// 0x100 is the Win32 WM_KEYDOWN message. Passing Enter through
					// PreProcessMessage is the path a key takes before normal dispatch. The typed
					// "TA" is replaced by the chosen member, which gives "SYSCAT.TABLES", and the
					// list closes.
					Message enter = Message.Create(box.Handle, 0x100, (IntPtr)Keys.Enter, IntPtr.Zero);
					box.PreProcessMessage(ref enter);
					Assert.Equal("SELECT * FROM SYSCAT.TABLES", editor.Text);
					Assert.False(list.Visible);
				}
			});
		}

		[Fact]
		public void CollapsibleSectionsStackCollapseAndFollowTheSplitter()
		{
			fixture.Ui(() =>
			{
				IBMVSCollapsingControlUIManager manager = new IBMVSCollapsingControlUIManager();
				using (Form form = Show(manager, 400, 600))
				{
					string k1, k2, k3;
					manager.AddSection("One", new Panel { Height = 100, Width = 200 }, out k1);
					manager.AddSection("Two", new Panel { Height = 80, Width = 200 }, out k2);
					manager.AddSection("Three", new Panel { Height = 60, Width = 200 }, out k3);
					Application.DoEvents();
					// The manager's first child is the sizer, and it holds the sections in the
					// order they were added.
					Control sizer = manager.Controls[0];
					Control one = sizer.Controls[0], two = sizer.Controls[1], three = sizer.Controls[2];
					// Each section is its content's height plus the caption; the last one fills the rest.
					Assert.Equal(130, one.Height);
					Assert.Equal(110, two.Height);
					Assert.True(two.Top > one.Bottom && three.Top > two.Bottom);
					// The last section ends within 20 pixels of the sizer's bottom, which checks
					// that it fills the rest.
					Assert.True(three.Bottom > sizer.Height - 20);

					((CollapsingControl)one).CollapseExpandButton.PerformClick();
					// Collapsed, section one is 22 high, and section two moves up under it (its
					// top is below 40).
					Assert.Equal(22, one.Height);
					Assert.True(two.Top < 40);
					((CollapsingControl)one).CollapseExpandButton.PerformClick();
					Assert.Equal(130, one.Height);

					// Dragging the splitter below section two far up: the section keeps at least 25.
					int y = two.Bottom + 1;
					Raise(sizer, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, y, 0));
					// Moving 200 pixels up would leave section two with a negative height, so 25
					// is the clamped minimum. Section three then starts 4 pixels below it, the gap
					// between sections.
					Raise(sizer, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 10, y - 200, 0));
					Raise(sizer, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 10, y - 200, 0));
					Assert.Equal(25, two.Height);
					Assert.Equal(two.Bottom + 4, three.Top);
				}
			});
		}

		// Each section keeps its own grid row: among twelve, after the first is removed, after all are cleared.
		[Fact]
		public void SectionsKeepTheirOwnRowsWhenManyRemovedOrCleared()
		{
			fixture.Ui(() =>
			{
				IBMVSCollapsingControlUIManager manager = new IBMVSCollapsingControlUIManager();
				using (Form form = Show(manager, 400, 900))
				{
					Control sizer = manager.Controls[0];
					string[] keys = new string[12];
					for (int i = 0; i < keys.Length; i++)
						manager.AddSection("S" + i, new Panel { Height = 20, Width = 200 }, out keys[i]);
					// Controls.Find matches on Name, so the key that AddSection returns is the
					// section control's Name. A false second argument keeps the search to the
					// sizer's direct children.
					CollapsingControl eleventh = (CollapsingControl)sizer.Controls.Find(keys[10], false)[0];
					eleventh.CollapseExpandButton.PerformClick();
					Assert.Equal(22, eleventh.Height);

					// A section removed from the middle is no longer painted as one in the sizer; a section added after it comes last.
					string key;
					// Section five is removed while section ten is collapsed. The new section must
					// still get a row below every other control in the sizer.
					manager.RemoveSection(keys[5]);
					Application.DoEvents();
					manager.AddSection("New", new Panel { Height = 20, Width = 200 }, out key);
					Control added = sizer.Controls.Find(key, false)[0];
					Assert.All(sizer.Controls.Cast<Control>(), c => Assert.True(c == added || c.Top < added.Top));

					// After clearing, the scroll width is that of the one section added.
					Raise(manager, "ClearSections");
					manager.AddSection("Only", new Panel { Height = 20, Width = 100 }, out key);
					// All the earlier panels were 200 wide. A scroll width of 100 shows that
					// clearing dropped them from the width calculation.
					Assert.Equal(100, manager.AutoScrollMinSize.Width);
					Application.DoEvents();

					// A section that was never read or toggled paints its header as an expanded one.
					CollapsingControl fresh = new CollapsingControl();
					// Index is set by reflection and the section is added to the sizer without
					// going through AddSection. No assert follows: the DoEvents after it only runs
					// a paint of that state.
					typeof(CollapsingControl).GetProperty("Index", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(fresh, 1);
					sizer.Controls.Add(fresh);
					Application.DoEvents();
				}
			});
		}

		[Fact]
		public void SchemaGridShowsTheObjectsFiltersAndSelects()
		{
			fixture.Ui(() =>
			{
				DB2XSRControl xsr = new DB2XSRControl();
				using (Form form = Show(xsr, 600, 400))
				{
					DataTable objects = new DataTable();
					foreach (string column in new string[] { "XSROBJECTSCHEMA", "XSROBJECTNAME", "XSROBJECTID", "TARGETNAMESPACE" })
						objects.Columns.Add(column, typeof(string));
					objects.Columns.Add("COMPONENT", typeof(byte[]));
					objects.Rows.Add("S1", "PO", "12", "urn:po", new byte[] { 60, 97, 47, 62 });
					objects.Rows.Add("S1", "INV", "13", "urn:inv", new byte[] { 60, 98, 47, 62 });
					objects.Rows.Add("T2", "ORD", "14", "urn:ord", new byte[] { 60, 99, 47, 62 });
					xsr.c1FlexGrid1.DataSource = objects;
					// The grid's Tag carries the FilterRow object built over the same grid.
					xsr.c1FlexGrid1.Tag = new FilterRow(xsr.c1FlexGrid1);
					xsr.c1FlexGrid1.Cols["COMPONENT"].Visible = false;
					// Five rows are row 0 above the filter row, filter row 1, and data rows 2 to
					// 4. The cell [3, 2] is the second data row in the name column.
					Assert.Equal(5, xsr.c1FlexGrid1.Rows.Count);
					Assert.Equal("INV", xsr.c1FlexGrid1[3, 2]);

					// Row 1 is the filter row: no generate; a data row selects its object.
					xsr.c1FlexGrid1.Row = 1;
					Assert.False(xsr.btnGen.Enabled);
					// Grid row 3 maps to data row 1 (row minus 2), so the currency manager's
					// current row is INV.
					xsr.c1FlexGrid1.Row = 3;
					Assert.True(xsr.btnGen.Enabled);
					CurrencyManager cm = (CurrencyManager)xsr.BindingContext[objects, ""];
					Assert.Equal("INV", ((DataRowView)cm.Current)["XSROBJECTNAME"]);
					// Rows run from 0 to 4, so setting row 5 is out of range.
					Assert.Throws<ArgumentOutOfRangeException>(() => xsr.c1FlexGrid1.Row = 5);

					DataGridView view = (DataGridView)xsr.c1FlexGrid1.Controls[0];
					// The inner DataGridView's row 0 is the filter row. Of the schemas S1, S1 and
					// T2, only T2 matches "T", which leaves one data row under the two fixed rows,
					// so the count is 3 and ORD is at [2, 2].
					view.Rows[0].Cells[0].Value = "T";
					Assert.Equal(3, xsr.c1FlexGrid1.Rows.Count);
					Assert.Equal("ORD", xsr.c1FlexGrid1[2, 2]);
				}
			});
		}

		[Fact]
		public void SampleDocumentOfASchemaIsValidAgainstIt()
		{
			string xsd = Path.Combine(fixture.SolutionFolder, "controls-order.xsd");
			// The schema is built to hold the cases a valid sample has to meet: an enumeration, a
			// minInclusive of 5 on an optional int, an exact length of 8, a list type, a group
			// reference that repeats up to 3 times, a required attribute, and a choice. The file
			// is written fresh in the solution folder on every run.
			File.WriteAllText(xsd,
				"<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema' targetNamespace='urn:order' xmlns='urn:order' elementFormDefault='qualified'>" +
				"<xs:element name='order'><xs:complexType><xs:sequence>" +
				"<xs:element name='id' type='xs:positiveInteger'/>" +
				"<xs:element name='item' maxOccurs='unbounded'><xs:complexType><xs:sequence>" +
				"<xs:element name='sku'><xs:simpleType><xs:restriction base='xs:string'><xs:enumeration value='A-1'/></xs:restriction></xs:simpleType></xs:element>" +
				"<xs:element name='qty' minOccurs='0'><xs:simpleType><xs:restriction base='xs:int'><xs:minInclusive value='5'/></xs:restriction></xs:simpleType></xs:element>" +
				"<xs:element name='code'><xs:simpleType><xs:restriction base='xs:string'><xs:length value='8'/></xs:restriction></xs:simpleType></xs:element>" +
				"<xs:element name='tags'><xs:simpleType><xs:list itemType='xs:token'/></xs:simpleType></xs:element>" +
				"<xs:group ref='notes'/></xs:sequence><xs:attribute name='kind' type='xs:string' use='required'/></xs:complexType></xs:element>" +
				"<xs:choice><xs:element name='due' type='xs:date'/><xs:element name='open' type='xs:boolean'/></xs:choice>" +
				"</xs:sequence></xs:complexType></xs:element>" +
				"<xs:group name='notes'><xs:sequence><xs:element name='note' type='xs:string' maxOccurs='3'/></xs:sequence></xs:group></xs:schema>");
			// The generation runs through Ui, and its string result is handed back to the test
			// thread.
			string sample = fixture.Ui(() => DB2XSRControl.GenerateSampleXml(xsd));
			Assert.True(sample.Length > 0, "no sample written");

			XmlSchemaSet schemas = new XmlSchemaSet();
			schemas.Add(null, xsd);
			XmlReaderSettings settings = new XmlReaderSettings { ValidationType = ValidationType.Schema, Schemas = schemas };
			XmlDocument doc = new XmlDocument();
			// XmlReader.Create with a string treats that string as a URI. The sample is therefore
			// the location of the written document, not its text. With no ValidationEventHandler
			// set, any validation error is thrown from Load.
			using (XmlReader reader = XmlReader.Create(sample, settings))
				doc.Load(reader);
			Assert.Equal("order", doc.DocumentElement.LocalName);
			// The item element allows unbounded repeats, but the test requires exactly one item in
			// the sample.
			Assert.Equal(1, doc.GetElementsByTagName("item").Count);
		}
	}
}
