/*
 * Runs the panel driver against a connected panel through PanelDriver, covering area selection,
 * arming and disarming with and without a PIN, and the keypad. Each test connects a fresh driver
 * and selects an area, then sends commands and waits for the area's reported states and the
 * driver's UI properties to reach the expected values. Commands and expected texts in the test
 * data are decrypted with StringDecryptor before use.
 */
using System.Linq;
using System.Threading;
using InnerRangeHardware.DTO;
using VELRAZO;
using WelvoLio;
using Xunit;
using static Tests.Driver.PanelDriver;

namespace Tests.Driver
{
    public class AreaTests
    {
        [Fact]
        public void Select_shows_the_panel_area_and_an_unknown_id_changes_nothing()
        {
            using var d = new PanelDriver().Connect();
            d.SelectArea(First);

            Assert.Equal(string.Format(StringDecryptor.Decrypt("icsM5LqsBwy8y2jEq4Q="), 3), d[UITags.TEXTLINE11]);
            Assert.Equal(ArmedText, d[UITags.TEXTLINE2]);
            Assert.Equal((true, false), (d[UITags.VIS_DISARMED], d[UITags.VIS_INFO_TEXT]));
            d.Saved(s => s.IROption.AreaID == First && s.IROption.AreaName == "First Floor" && s.IROption.ReportingID == 3);

            Thread.Sleep(500); // the select command's last refresh
            var before = d.Driver.PropertyValues.ToDictionary(p => p.Key, p => p.Value);
            // An unknown id is still saved as given, but every property must stay as it was
            // before.
            d.Command(Select, "no-such-area");
            d.Saved(s => s.IROption.AreaID == "no-such-area");
            Thread.Sleep(500); // the refresh after the save
            Assert.Equal(before, d.Driver.PropertyValues.ToDictionary(p => p.Key, p => p.Value));
        }

        // states: what the panel reports for the area, in order (32 = exit delay); text: the line the driver then shows
        [Theory]
        [InlineData("gck/4ZmoJkGVxg==", Garage, new[] { 1 }, "kc0v1LagQx26yirc+poU")]
        [InlineData("gck/4ZmoJkGVxmahMg==", Garage, new[] { 32, 1 }, "kc0v1LagQx26yirc+poU")]
        [InlineData("lNYx5aG/CD26yTHUqqk=", Garage, new[] { 129 }, "kNw/0LS5DBHQzzHLsKE=")]
        [InlineData("gck44ZSLFw==", Garage, new[] { 32, 129 }, "kNw/0LS5DBHQzzHLsKE=")]
        [InlineData("lNYx5qioAA6WyzHYpaMB", Garage, new[] { 65 }, "l8EzxayiCxGwsQASOKk=")]
        [InlineData("gckq4ZmoJkGVxmahMg==", Garage, new[] { 32, 65 }, "l8EzxayiCxGwsQASOKk=")]
        [InlineData("", Garage, new[] { 1 }, "kc0v1LagQx26yirc+poU")]
        [InlineData("gckm4qCkCxGq16bf6abhG7DL", First, new[] { 12 }, "lement7JA0B")]
        public void Arm_and_disarm_without_pin_change_the_area_and_the_properties_follow(string command, string area, int[] states, string text)
        {
            using var d = new PanelDriver().Connect();
            d.SelectArea(area);
            // Recording starts before the command, so an early state such as the exit delay is not
            // missed.
            var seen = d.Watch(area);

            d.Command(StringDecryptor.Decrypt(command));

            // States must arrive in the given order, for example 32 then 1: the exit delay, then
            // the final state.
            WaitStates(seen, states);
            // No PIN is required in this case, so the PIN keypad must stay hidden.
            d.WaitFor((UITags.TEXTLINE2, StringDecryptor.Decrypt(text)), (UITags.VIS_PIN, false));
        }

        [Theory]
        [InlineData(UITags.QUARM_PIN_REQ, "", Garage, AreaControlTypes.QuickDisarm, new[] { 1 })]
        [InlineData(UITags.DISARM_PIN_REQ, "gckm4qCkCxGq16bf6abhG7DL", First, AreaControlTypes.Disarmed, new[] { 12 })]
        [InlineData(UITags.ADARM_PIN_REQ, "gck/4ZmoJkGVxmahMg==", Garage, AreaControlTypes.ArmAway, new[] { 32, 1 })]
        [InlineData(UITags.ADARM_PIN_REQ, "gck44ZSLFw==", Garage, AreaControlTypes.ArmStay, new[] { 32, 129 })]
        [InlineData(UITags.ADARM_PIN_REQ, "lNYx5qioAA6WyzHYpaMB", Garage, AreaControlTypes.ArmSleep, new[] { 65 })]
        public void With_a_pin_required_the_keypad_shows_and_a_valid_pin_performs_the_stored_action(string setting, string command, string area, AreaControlTypes stored, int[] states)
        {
            using var d = new PanelDriver().Connect();
            d.SelectArea(area);
            // Turning on the PIN setting for this action makes the command open the keypad instead
            // of acting.
            d.Driver.ChangePropertyValue(setting, true);
            var seen = d.Watch(area);

            d.Command(StringDecryptor.Decrypt(command));
            d.WaitFor((UITags.VIS_PIN, true));
            // The requested action waits in CommandSet until a PIN is entered, and no state change
            // reaches the area meanwhile.
            Assert.Equal((int)stored, d.Driver.CommandSet);
            Assert.Empty(seen);

            d.TypePin("123456");
            WaitStates(seen, states);
            // After a valid PIN the stored action runs, the keypad hides and the typed entry is
            // cleared.
            d.WaitFor((UITags.VIS_PIN, false), (UITags.KEYPAD_PIN, string.Empty));
        }

        [Fact]
        public void The_clear_key_clears_and_an_invalid_pin_leaves_the_area_as_it_is()
        {
            using var d = new PanelDriver().Connect();
            d.SelectArea(First);
            d.Driver.ChangePropertyValue(UITags.DISARM_PIN_REQ, true);
            d.Command(Disarm);
            d.WaitFor((UITags.VIS_PIN, true));

            d.TypePin("12");
            d.WaitFor((UITags.KEYPAD_PIN, "12"));
            // The clear key empties the partial entry.
            d.Command(Key, ClearKey);
            d.WaitFor((UITags.KEYPAD_PIN, string.Empty));

            d.TypePin("999999");
            d.WaitFor((UITags.KEYPAD_PIN, "999999"));
            // A wrong PIN leaves the area's state at 1, and the keypad stays shown.
            Assert.Equal(1, d.State(First));
            Assert.Equal((true, ArmedText), (d[UITags.VIS_PIN], d[UITags.TEXTLINE2]));
        }
    }
}
