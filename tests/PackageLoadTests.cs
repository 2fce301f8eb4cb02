using System;
using System.ComponentModel.Design;
using System.Linq;
using IBM.Data.Tools.Designer.Common;
using IBM.Data.Tools.GUI.Designers;
using IServiceProvider = System.IServiceProvider;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Xunit;

namespace Tests
{
	[Collection("Package")]
	public class PackageLoadTests
	{
		private static readonly Guid[] Groups =
		{
			new Guid("755fbd54-184e-4372-839e-ca1118f8693f"), new Guid("9b5f5dd4-f4b3-4a55-a652-8bd5d080d62c"),
			new Guid("5da716bb-3626-4c3c-a7ad-d53005fdc6a7"), new Guid("570C069D-48A4-4192-BADE-901F0145CAA6"),
			new Guid("850806EF-F676-4775-AC12-70B2B0FAA3EF"), new Guid("A592F9EB-D22F-4441-8B7B-D12E6AF8A183"),
			new Guid("1F911288-1191-4459-A6B5-2C80422ECBF8"), new Guid("23222641-6F61-4c4e-B769-742D4C435AB0"),
			new Guid("C28B6CA2-852E-499b-999C-9A38AB38D675"), new Guid("31368678-08C9-44f4-8F04-E3F658AED765"),
			new Guid("06047FE3-F02B-4283-B84B-097C4FA2AAE3"), new Guid("5071AE81-F946-4b2b-9537-5AA0F25B4236"),
			new Guid("435523D2-DD85-41f6-B4A7-8943F3F6ECAC")
		};

		// The command numbers MireRio.Initialize registers, per group above.
		private static readonly int[][] Ids =
		{
			new[] { 2304 }, new[] { 361, 377 }, new[] { 4137, 4144 }, new[] { 513, 514, 515, 516, 517, 518, 519, 520 },
			new[] { 521, 528, 529, 530, 531, 532 }, new[] { 533, 534, 535, 536, 544 }, new[] { 550, 551, 552, 553 },
			new[] { 563, 564, 565, 567 }, new[] { 546, 547, 548 }, new[] { 549 }, new[] { 577 }, new[] { 560, 561, 562 },
			new[] { 568, 569, 576 }
		};

		private static readonly Type VirtualProjectHierarchy = typeof(MireRio).Assembly.GetType("IBM.Data.Tools.GUI.Designers.VirtualProjectHierarchy");
		private readonly PackageFixture fixture;

		public PackageLoadTests(PackageFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void InitializeLeavesCommandsServicesEditorFactoryAndDesignerMenus()
		{
			fixture.Ui(() =>
			{
				OleMenuCommandService commands = (OleMenuCommandService)((IServiceProvider)fixture.Package).GetService(typeof(IMenuCommandService));
				CommandID[] expected = Groups.SelectMany((g, i) => Ids[i].Select(id => new CommandID(g, id))).ToArray();
				Assert.Equal(43, expected.Length);
				Assert.All(expected, id => Assert.NotNull(commands.FindCommand(id)));
				Assert.Equal(43, commands.Commands.Count);

				// Both services are proffered to the IDE, so other packages get them from there.
				Assert.IsType<FenveRaManager>(Package.GetGlobalService(typeof(IDesignerManagerLoader)));
				Assert.IsType(VirtualProjectHierarchy, ((IServiceProvider)fixture.Package).GetService(VirtualProjectHierarchy));

				Assert.IsType<EditorFactory>(fixture.Ide.Editors.Find(new Guid("6ABE3BE6-9870-427e-843B-9B1F7DCD54CF")));

				// The table designer's menu on the IDE's menu bar was found and took its localized caption.
				Assert.Equal("IBM Table Designer", MireRio.getDesignerMenus("{660CCF19-FB6B-41ab-8EE3-65F76B3F31BF}").Name);
				// A designer the package does not know has no menu.
				Assert.Null(MireRio.getDesignerMenus(Guid.NewGuid().ToString()));
			});
		}

		[Fact]
		public void TheIdeAsksThePackageForCommandStatesThroughItsStatusHandlers()
		{
			fixture.Ui(() =>
			{
				// Open source form: EnableMenuCommand; placeholder: DisableMenuCommand; create XML schema: HideMenuCommand (unsupported).
				Assert.NotEqual(0u, fixture.Ide.QueryCommand(Groups[1], 377) & (uint)OLECMDF.OLECMDF_ENABLED);
				Assert.Equal((uint)(OLECMDF.OLECMDF_SUPPORTED | OLECMDF.OLECMDF_INVISIBLE), fixture.Ide.QueryCommand(Groups[1], 361));
				Assert.Equal(0u, fixture.Ide.QueryCommand(Groups[0], 2304));
				Assert.False(fixture.Ide.ExecCommand(Groups[0], 2304));
			});
		}

		[Fact]
		public void TheVirtualProjectLeavesWithTheSolutionAndComesBackWhenItOpens()
		{
			fixture.Ui(() =>
			{
				// Documents other tests left open are closed first, so that closing the solution asks nothing.
				foreach (Ide.IdeWindowFrame frame in fixture.Ide.Frames.Where(f => f.IsDocument).ToList())
					frame.CloseFrame(0);
				IVsHierarchy hierarchy = (IVsHierarchy)((IServiceProvider)fixture.Package).GetService(VirtualProjectHierarchy);
				Assert.Contains(hierarchy, fixture.Ide.Solution.VirtualProjects);
				Assert.True(fixture.Ide.Solution.Close());
				Assert.DoesNotContain(hierarchy, fixture.Ide.Solution.VirtualProjects);
				fixture.Ide.Solution.Open();
				Assert.Contains(hierarchy, fixture.Ide.Solution.VirtualProjects);
			});
		}
	}
}
