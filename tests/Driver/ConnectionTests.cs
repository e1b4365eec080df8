/*
 * Tests drive the panel driver through PanelDriver against a fresh copy of the sample panel data:
 * a normal login, a login refused by the driver itself, the bindings and actions in its UI
 * definition, property changes before and after connecting, a slow panel login, and the refresh
 * and reconnect commands. Each test builds a PanelDriver, which points the settings environment
 * variable at its folder before the driver is made, and usually calls Connect. The driver updates
 * properties and writes its settings file on other tasks, so results are read through WaitFor and
 * Saved, which poll for up to five seconds. Persistence tests keep the settings folder, dispose
 * the first driver, then start a second PanelDriver on the same folder.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using Crestron.RAD.Common.Interfaces.ExtensionDevice;
using InnerRangeHardware;
using Newtonsoft.Json.Linq;
using VELRAZO;
using WelvoLio;
using Xunit;
using static Tests.Driver.PanelDriver;

namespace Tests.Driver
{
    public class ConnectionTests
    {
        [Fact]
        public void Connect_logs_in_lists_the_areas_and_keeps_the_settings_for_the_next_start()
        {
            // Declared outside the using block so the second driver, started after the first is
            // disposed, can reuse the folder and compare the id.
            string folder, id;
            using (var d = new PanelDriver().Connect())
            {
                // A successful login sets IROK and clears IRERR, and the connection type shows the
                // Online text.
                Assert.Equal(true, d[UITags.IROK]);
                Assert.Equal(false, d[UITags.IRERR]);
                Assert.Equal(Online, d[UITags.CONNECTIONTYPE]);
                Assert.Equal(StringDecryptor.Decrypt("KcE3zKugERCwvTbMoKIEAdg="), d[UITags.TEXTLINE1]);
                Assert.Equal(StringDecryptor.Decrypt("eskswqijCxam1Sg="), d[UITags.TEXTLINE2]);
                // A successful login swaps in the online user interface; the refused-login test
                // expects ZalnonexuiOffline instead.
                Assert.IsType<ZALNONEXUI>(d.Driver.UserInterface);
                // One zone per sample area, in panel order, with the area id as the entry's action
                // parameter; the UI test expects the same ids as Select parameters.
                Assert.Equal(new[] { Ground, Garage, First, Warehouse }, d.Driver.Zones.Select(z => z.Entry.Actionparameters));
                // Saved polls the settings file until it holds the address and credentials that
                // Connect passes by default.
                var saved = d.Saved(s => (s.Device.IpAddress, s.Device.UserName, s.Device.Password) == ("127.0.0.1", "installer", "panel-pass"));
                // The saved UniqueID must parse as a GUID, and it is kept so the next start can be
                // checked to reuse it rather than make a new one.
                Assert.True(Guid.TryParse(saved.UniqueID, out _));
                (folder, id) = (d.SettingsFolder, saved.UniqueID);
            }

            // The PanelDriver constructor sets the settings folder variable before the driver is
            // made, so this driver loads the file written above.
            using (var next = new PanelDriver(folder).Connect())
                Assert.Equal(id, next.Driver.BaseDriverSettings.UniqueID);
        }

        // The sentinel rows: the panel has that user, so only the driver's blanking of those credentials refuses it.
        [Theory]
        [InlineData(null)]
        [InlineData("user name")]
        [InlineData("password")]
        public void A_refused_login_leaves_the_panel_not_ready_with_the_offline_ui(string sentinelIn)
        {
            // Compared as the decrypted value only; the test relies on the panel accepting it, not
            // on what it is.
            string sentinel = StringDecryptor.Decrypt("+Ik=");
            // Row null: an ordinary user "guard" who is then sent the password "wrong", so the
            // panel itself refuses. The other rows make the user name or the password the
            // sentinel.
            string user = sentinelIn == "user name" ? sentinel : "guard", password = sentinelIn == "password" ? sentinel : "guard-pass";
            // The panel callback runs inside the constructor, before the driver starts, so the
            // panel already knows the added user at login.
            using var d = new PanelDriver(panel: data => ((JArray)data["users"]).Add(new JObject { ["name"] = user, ["password"] = password }));
            d.Connect(user: user, password: sentinelIn == null ? "wrong" : password);

            // A refused login is the reverse of the successful case: IROK false and IRERR true.
            Assert.Equal(false, d[UITags.IROK]);
            Assert.Equal(true, d[UITags.IRERR]);
            Assert.IsType<ZalnonexuiOffline>(d.Driver.UserInterface);
            // Select is matched as a substring of the whole offline UI definition, so no control
            // in it may carry the area-select action.
            Assert.DoesNotContain(Select, d.Driver.ReadUiDefinition());
        }

        [Fact]
        public void The_ui_definition_binds_every_property_and_reaches_every_command()
        {
            using var d = new PanelDriver().Connect();
            var ui = XDocument.Parse(d.Driver.ReadUiDefinition());
            // The root must hold a tile element; tiles are then left out of the action pairs.
            Assert.NotNull(ui.Root.Element("tile"));
            // Single fails if no layout, or more than one, has a listbutton with the Select
            // action; that layout is taken as the main one.
            var main = ui.Root.Element("layouts").Elements("layout").Single(l => l.Descendants("listbutton").Any(b => (string)b.Attribute("action") == Select));
            // Attribute values from every element, so a key counts as bound wherever in the
            // document it appears.
            var values = ui.Descendants().SelectMany(e => e.Attributes()).Select(a => a.Value).ToHashSet();
            var keys = new[] { UITags.HOSTNAME, UITags.USERNAME, UITags.PASS, UITags.KEYPAD_PIN, UITags.DISARM_PIN_REQ, UITags.QUARM_PIN_REQ,
                UITags.ADARM_PIN_REQ, UITags.CONNECTIONTYPE, UITags.TEXTLINE1, UITags.TEXTLINE2, UITags.TEXTLINE3, UITags.TEXTLINE11,
                UITags.TEXTLINE15, UITags.ArmIcon, UITags.MESSAGE, UITags.IROK, UITags.IRERR, UITags.VIS_PIN, UITags.VIS_DISARMED,
                UITags.VIS_INFO_TEXT, UITags.VIS_MESSAGE_LINE, UITags.VIS_ALARM_FEEDBACK, UITags.VIS_ARM_MESSAGES, UITags.ArmMessageLine(10) };
            // Reports each property key that no attribute value names. ArmMessageLine(10) checks
            // the tenth message line's key.
            Assert.Empty(keys.Where(k => !values.Contains(k)));

            // (command, parameter) pairs of the controls: every command DoCommandCallback compares with
            var actions = ui.Descendants().Where(e => e.Name != "tile" && (e.Attribute("action") ?? e.Attribute("buttonaction")) != null)
                .Select(e => ((string)e.Attribute("action") ?? (string)e.Attribute("buttonaction")) + "|" + (string)e.Attribute("actionparameters")).ToHashSet();
            // Each decrypted command becomes "command|". A control without actionparameters yields
            // the same form, because casting a missing attribute to string gives null, which
            // concatenates as nothing.
            var commands = new[] { "gcUu24+WBxKuwDjBuw==", "gcUu2aivCxSgxjfBs6Q=", "gck/4ZmoJkGVxg==", "gck/4ZmoJkGVxmahMg==", "gck44ZSLFw==",
                "lNYx5aG/CD26yTHUqqk=", "lNYx5qioAA6WyzHYpaMB", "gckq4ZmoJkGVxmahMg==", "gckm4qCkCxGq16bf6abhG7DL" }
                .Select(c => StringDecryptor.Decrypt(c) + "|")
                .Concat(new[] { Ground, Garage, First, Warehouse }.Select(a => Select + "|" + a))
                .Concat("0123456789".Select(k => Key + "|" + k)).Append(Key + "|" + ClearKey);
            // Only missing pairs fail; controls may carry extra actions.
            Assert.Empty(commands.Where(c => !actions.Contains(c)));
            Assert.Contains(main.Descendants("button"), b => (string)b.Attribute("action") == string.Empty); // quick arm
        }

        [Fact]
        public void Settings_from_the_ui_are_stored_shown_and_kept_for_the_next_start()
        {
            string folder;
            using (var d = new PanelDriver().Connect())
            {
                folder = d.SettingsFolder;
                // Saved reads the stored value back; KEYPAD_PIN has none and is checked only as a
                // shown property.
                var changes = new (string Key, object Value, Func<InnerExtDriverSettings, object> Saved)[]
                {
                    (UITags.HOSTNAME, "10.1.2.3", s => s.Device.IpAddress), (UITags.USERNAME, "other", s => s.Device.UserName),
                    (UITags.PASS, "secret", s => s.Device.Password), (UITags.KEYPAD_PIN, "12", null),
                    (UITags.DISARM_PIN_REQ, true, s => s.IROption.DisarmPinRequired), (UITags.QUARM_PIN_REQ, true, s => s.IROption.QuickArmPinRequired),
                    (UITags.ADARM_PIN_REQ, true, s => s.IROption.AdvancedArmPinRequired)
                };
                foreach (var change in changes)
                {
                    // Booleans take the bool overload of ChangePropertyValue and everything else
                    // the string one, matching how the properties are typed.
                    if (change.Value is bool on)
                        d.Driver.ChangePropertyValue(change.Key, on);
                    else
                        d.Driver.ChangePropertyValue(change.Key, (string)change.Value);
                    // The shown value is checked straight away without waiting, so the change must
                    // reach PropertyValues before the call returns.
                    Assert.Equal(change.Value, d[change.Key]);
                    // The file may be written later on another task, so Saved polls until the
                    // stored field equals the new value.
                    if (change.Saved != null)
                        d.Saved(s => Equals(change.Value, change.Saved(s)));
                }
            }

            using var next = new PanelDriver(folder).Connect();
            // On the next start only the three PIN-required flags are checked; all three were set
            // true above.
            Assert.Equal(new object[] { true, true, true }, new[] { UITags.DISARM_PIN_REQ, UITags.QUARM_PIN_REQ, UITags.ADARM_PIN_REQ }.Select(k => next[k]));
        }

        [Fact]
        public void A_setting_changed_before_connect_is_stored_and_shown_not_ready()
        {
            using var d = new PanelDriver();
            // Before Connect there is no login, yet the change still returns Success.
            Assert.Equal(OperationResultCode.Success, d.Driver.ChangePropertyValue(UITags.HOSTNAME, "10.1.2.3").ResultCode);
            // The new host is shown while the driver reports not ready: IROK false, IRERR true.
            Assert.Equal(("10.1.2.3", false, true), (d[UITags.HOSTNAME], d[UITags.IROK], d[UITags.IRERR]));
            d.Saved(s => s.Device.IpAddress == "10.1.2.3");
        }

        // A panel answering a login after the driver's three-second pause: connect and reconnect wait for its answer.
        [Fact]
        public void Connect_and_reconnect_wait_for_a_slow_panel_login()
        {
            // Makes the panel answer a login only after 3500 ms, which is longer than the driver's
            // three-second pause.
            Environment.SetEnvironmentVariable(Hardware.LoginDelaySetting, "3500");
            try
            {
                using var d = new PanelDriver().Connect();
                Assert.Equal(true, d[UITags.IROK]);
                Assert.IsType<ZALNONEXUI>(d.Driver.UserInterface);

                Environment.SetEnvironmentVariable(Hardware.LoginDelaySetting, "500");
                // The reconnect command, the same one as the second theory row below; its result
                // is discarded, so the outcome is read from the properties.
                d.Command(StringDecryptor.Decrypt("gcUu2aivCxSgxjfBs6Q="));
                d.WaitFor((UITags.TEXTLINE1, StringDecryptor.Decrypt("kszYyZimHhGo2y3o2q9M")), (UITags.CONNECTIONTYPE, Online), (UITags.IROK, true));
            }
            finally
            {
                // Cleared in finally because environment variables are process-wide and would slow
                // every later login.
                Environment.SetEnvironmentVariable(Hardware.LoginDelaySetting, null);
            }
        }

        // Command results are discarded (DoCommand's Task.Run): the text lines and ConnectionType tell the outcome.
        [Theory]
        [InlineData("gcUu24+WBxKuwDjBuw==", null, "cMg9x6mRAVXGw3Cgg7U0", "")]
        [InlineData("gcUu2aivCxSgxjfBs6Q=", null, "kszYyZimHhGo2y3o2q9M", "")]
        [InlineData("gcUu2aivCxSgxjfBs6Q=", "", "", "")]
        [InlineData("gcUu2aivCxSgxjfBs6Q=", "wrong", "", "lssy26GuERe6ynzzpaQJG7E=")]
        public void Refresh_and_reconnect_log_in_again_with_the_stored_settings(string command, string password, string line1, string line2)
        {
            using var d = new PanelDriver().Connect();
            // Null keeps the stored password. "" or "wrong" replaces PASS before the command, so
            // the new login uses it.
            if (password != null)
                d.Driver.ChangePropertyValue(UITags.PASS, password);
            d.Command(StringDecryptor.Decrypt(command));

            bool ok = password == null;
            d.WaitFor((UITags.TEXTLINE1, StringDecryptor.Decrypt(line1)), (UITags.TEXTLINE2, StringDecryptor.Decrypt(line2)),
                (UITags.CONNECTIONTYPE, ok ? Online : Offline), (UITags.IROK, password != "wrong"));
        }
    }
}
