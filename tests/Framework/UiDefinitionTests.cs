/*
 * Parses the XML that the UI definition classes produce and checks its layouts, controls, tile
 * flags and alerts. It covers the connected driver's full UI, the area tile loading UI with and
 * without settings, and the language page that LCMainUI adds when translations are present.
 * Layouts are found by title or id, and their controls are read as child elements and attributes.
 */
using System.Linq;
using System.Xml.Linq;
using ModePairedArea;
using WelvoLio;
using WelvoLio.UiDefinitions;
using Xunit;

namespace Tests.Framework
{
    /// <summary>
    /// B4: the UI definition classes serialize to the XML the host reads.
    /// </summary>
    public class UiDefinitionTests
    {
        /// <summary>
        /// Expected id of the main-page layout, compared as the literal itself.
        /// </summary>
        private static readonly string MainPage = "mMU125SsAhs=";

        /// <summary>
        /// Single throws when no layout or more than one layout has the title, so a duplicate title
        /// fails the test here.
        /// </summary>
        private static XElement Layout(XDocument ui, string title) =>
            ui.Root.Element("layouts").Elements("layout").Single(l => (string)l.Attribute("title") == title);

        [Fact]
        public void Driver_UI_has_main_page_settings_pages_and_alerts()
        {
            using (var scope = new DriverScope())
            {
                scope.Driver.Connect();
                var ui = XDocument.Parse(scope.Driver.ReadUiDefinition());

                Assert.Equal("uidefinition", ui.Root.Name.LocalName);
                Assert.Equal("false", (string)ui.Root.Element("tile").Attribute("showinhomepage"));
                Assert.Equal("true", (string)ui.Root.Element("tile").Attribute("showinroompage"));
                var layouts = ui.Root.Element("layouts").Elements("layout").ToList();
                // Layouts come in this order, with the untitled main page last.
                Assert.Equal(new[] { "Settings & Hardware", "Enter password", "Driver hardware", "Licencing", "" }, layouts.Select(l => (string)l.Attribute("title")));

                var main = layouts.Last();
                Assert.Equal(MainPage, (string)main.Attribute("id"));
                Assert.Equal("9tAuwKE=", (string)main.Attribute("isdefaultlayout"));
                var controls = main.Element("controls").Elements().ToList();
                Assert.Contains(controls, c => c.Name == "textdisplay" && (string)c.Attribute("title") == "Panel not reachable");
                // The main page ends with a subheader and two buttons, and the subheader is the
                // one labelled Driver interface.
                Assert.Equal(new[] { "subheader", "button", "button" }, controls.Skip(controls.Count - 3).Select(c => c.Name.LocalName));
                Assert.Equal("Driver interface", (string)controls[controls.Count - 3].Attribute("label"));

                Assert.Equal("Validate", (string)Layout(ui, "Licencing").Element("controls").Elements("button").First().Attribute("label"));
                Assert.Equal("removelic_yesno", (string)ui.Root.Element("alerts").Element("confirmation").Attribute("id"));
            }
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void Area_tile_loading_UI_has_only_its_main_page(bool noSettingUI)
        {
            var area = new AreaTileLoadingUI();
            // Both the no-settings wrapper and the area's own interface must yield the same
            // single-page UI.
            var ui = XDocument.Parse((noSettingUI ? new LCNoSettingUI(area) : area.UserInterface).GetXml());

            var layout = Assert.Single(ui.Root.Element("layouts").Elements("layout"));
            Assert.Equal(MainPage, (string)layout.Attribute("id"));
            var button = Assert.Single(layout.Element("controls").Elements());
            Assert.Equal("button", button.Name.LocalName);
            Assert.Equal(LCExtensionErrorStrings.areatileName, (string)button.Attribute("label"));
            Assert.Equal(StringDecryptor.Decrypt("vMcPxa2jCxun"), (string)button.Attribute("icon"));
            Assert.Equal("true", (string)ui.Root.Element("tile").Attribute("showinroompage"));
            // The alerts element must exist and hold nothing.
            Assert.Empty(ui.Root.Element("alerts").Elements());
        }

        [Theory]
        [InlineData(1, "button")]
        [InlineData(2, "controlgroup")]
        public void Settings_offer_a_language_page_for_the_driver_translations(int count, string holder)
        {
            var area = new AreaTileLoadingUI();
            // Each entry gives one language button whose action is translationselected/ plus its
            // Command, so a count of 2 gives translationselected/fw0 and translationselected/fw1.
            for (var i = 0; i < count; i++)
                area._translations.Add(new LCTranslations { Command = "fw" + i, Label = "Language " + i });
            var ui = XDocument.Parse(new LCMainUI(area).GetXml());

            var page = ui.Root.Element("layouts").Elements("layout").Single(l => (string)l.Attribute("id") == "driverlanguageselect");
            var controls = page.Element("controls").Elements().ToList();
            Assert.Equal("close", (string)controls[0].Attribute("action"));
            // With one language the button follows the close button directly; with two, the
            // buttons are wrapped in a controlgroup.
            Assert.Equal(holder, controls[1].Name.LocalName);
            var choices = holder == "button" ? new[] { controls[1] } : controls[1].Elements("button").ToArray();
            Assert.Equal(Enumerable.Range(0, count).Select(i => "translationselected/fw" + i), choices.Select(b => (string)b.Attribute("action")));
            // The settings page reaches the language page through a navigation of # plus that
            // page's id.
            Assert.Contains(Layout(ui, "Settings & Hardware").Element("controls").Elements("button"), b => (string)b.Attribute("navigation") == "#driverlanguageselect");
        }
    }
}
