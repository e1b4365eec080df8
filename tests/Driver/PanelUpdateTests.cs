using System;
using System.Collections.Generic;
using System.Linq;
using VELRAZO;
using WelvoLio;
using Xunit;
using static Tests.Driver.PanelDriver;

namespace Tests.Driver
{
    public class PanelUpdateTests
    {
        [Fact]
        public void A_change_in_the_panel_file_updates_the_selected_area_and_its_activity_lines()
        {
            using var d = new PanelDriver().Connect();
            var raised = new List<string>();
            d.Driver.SubscribeProgrammableEvents(name => { lock (raised) raised.Add(name); });
            d.SelectArea(Ground);

            d.EditPanel(data =>
            {
                SetState(data, Ground, 3); // armed, alarm
                AddActivity(data, Garage, "Garage door open");
                AddActivity(data, Ground, "Alarm in zone 4");
            });

            d.WaitFor((UITags.TEXTLINE2, ArmedText), (UITags.TEXTLINE3, AlarmText), (UITags.VIS_ALARM_FEEDBACK, true),
                (UITags.ArmIcon, "icAlertRegular"), (UITags.ArmMessageLine(1), "Alarm in zone 4"), (UITags.VIS_ARM_MESSAGES, true));
            Assert.Equal(string.Empty, d[UITags.ArmMessageLine(2)]);
            // The event-name pattern TriggerEvent matches with is a hidden value; as it stands it matches no event.
            Assert.Empty(raised);
            // TriggerEvent finds an area's event by the number in the event's name.
            Assert.All(Enumerable.Range(1, 20), n => Assert.NotNull(typeof(ZALNONEX).GetEvent("AreaStayArm" + n)));
        }

        // FlagChanged: a flag set before and after is no change; set -> unset and unset -> set are.
        [Fact]
        public void Walk_test_and_alarm_feedback_follow_the_flag_transitions()
        {
            using var d = new PanelDriver().Connect();
            d.SelectArea(Ground);

            d.EditPanel(data => SetState(data, Ground, 256 | 12)); // walk test on
            d.WaitFor((UITags.VIS_MESSAGE_LINE, true), (UITags.ArmIcon, "icDoorUnkownDisabled"));

            d.EditPanel(data => SetState(data, Ground, 256 | 1)); // walk test stays on: its line is left alone
            d.WaitFor((UITags.TEXTLINE2, ArmedText), (UITags.TEXTLINE3, string.Empty));
            Assert.Equal((true, "icSecurityOn"), (d[UITags.VIS_MESSAGE_LINE], d[UITags.ArmIcon]));

            d.EditPanel(data => SetState(data, Ground, 3)); // walk test off, alarm on
            d.WaitFor((UITags.VIS_MESSAGE_LINE, false), (UITags.VIS_ALARM_FEEDBACK, true), (UITags.TEXTLINE3, AlarmText));

            d.EditPanel(data => SetState(data, Ground, 12)); // alarm off
            d.WaitFor((UITags.VIS_ALARM_FEEDBACK, false), (UITags.TEXTLINE2, DisarmedText), (UITags.TEXTLINE3, string.Empty), (UITags.ArmIcon, "icSecurityOff"));
        }

        [Fact]
        public void Updates_of_an_area_over_reporting_id_20_are_ignored()
        {
            using var d = new PanelDriver().Connect();
            d.SelectArea(Warehouse);
            Assert.Equal(DisarmedText, d[UITags.TEXTLINE2]);

            d.EditPanel(data =>
            {
                SetState(data, Warehouse, 3);
                AddActivity(data, Warehouse, "Warehouse alarm"); // raised after the state change: tells it was handled
            });

            d.WaitFor((UITags.ArmMessageLine(1), "Warehouse alarm"));
            Assert.Equal((DisarmedText, (object)null), (d[UITags.TEXTLINE2], d[UITags.VIS_ALARM_FEEDBACK]));
        }

        // Mended slip: TotalHours, not the hours part of the time span
        [Fact]
        public void Hours_since_load_counts_whole_hours()
        {
            using var d = new PanelDriver();
            d.Driver.Loaded = DateTime.Now.AddHours(-26);
            Assert.Equal(26, d.Driver.HoursSinceLoad);
        }
    }
}
