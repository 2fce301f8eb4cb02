using System.Xml;
using IBM.Data.Tools.GUI.Designers;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The widget framework as a designer author uses it: a manager with a child manager made while it initializes, the
	/// manager's XML model, and the XML text of a widget.
	/// </summary>
	[Collection("Package")]
	public class WidgetTests
	{
		private readonly PackageFixture fixture;

		public WidgetTests(PackageFixture fixture)
		{
			this.fixture = fixture;
		}

		// A manager that counts its PostInitialize calls; the parent makes a child manager when its children are initialized.
		private class CountingManager : IBMVSWidgetManager
		{
			internal CountingManager Child;
			internal int PostInitialized;

			protected override void InitializeTheChildren(IBMVSWidgetManager manager, string xPath)
			{
				if (XMLManagerRootTagName != "PARENT")
					return;
				Child = new CountingManager { XMLManagerRootTagName = "CHILD" };
				Child.Initialize(this, null);
			}

			protected override void PostInitialize()
			{
				PostInitialized++;
			}
		}

		// A widget whose XML leaves its element for the writer's close to end.
		private class OptionsWidget : IBMVSWidgetCore
		{
			public override void WriteXML(XmlTextWriter writer)
			{
				writer.WriteStartElement("OPTIONS");
				writer.WriteElementString("MODE", "NEW");
			}
		}

		[Fact]
		public void AManagerPostInitializesItsChildAndKeepsItsConnectionInTheModel()
		{
			fixture.Ui(() =>
			{
				CountingManager manager = new CountingManager();
				manager.Initialize("PARENT", "<DATACONNECTION DBCONNNAME=\"sample\"/>", "ID");
				Assert.Equal(1, manager.PostInitialized);
				Assert.Equal(1, manager.Child.PostInitialized);

				// A state with an XML declaration: its connection is read, and put back into the model after being taken out.
				manager.SetXML("<?xml version=\"1.0\"?>" + manager.GetXML().Replace("\"sample\"", "\"other\""));
				Assert.Contains("\"other\"", manager.DataConnectionXML);
				manager.IncludeConnectionXML = false;
				Assert.Null(manager.GetXmlNodeRelative("DATACONNECTION"));
				manager.IncludeConnectionXML = true;
				Assert.Equal("other", manager.GetXmlNodeRelative("DATACONNECTION/@DBCONNNAME").Value);

				XmlDocument options = new XmlDocument();
				options.LoadXml(new OptionsWidget().GetXML());
				Assert.Equal("NEW", options.SelectSingleNode("OPTIONS/MODE").InnerText);
			});
		}
	}
}
