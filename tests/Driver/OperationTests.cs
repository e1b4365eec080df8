/*
 * Checks two driver behaviours on a connected PanelDriver. With a refused licence key, every
 * programmable arm and disarm operation prints "not licensed" and leaves all area states as they
 * were. The private poll timer asks the panel for its areas, and Dispose stops that timer, the
 * panel connection and the driver's web API.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Timers;
using VELRAZO;
using WelvoLio;
using Xunit;
using static Tests.Driver.PanelDriver;

namespace Tests.Driver
{
    public class OperationTests
    {
        [Fact]
        public void Programmable_operations_stay_unlicensed_while_the_licence_server_refuses()
        {
            using var d = new PanelDriver().Connect();
            // The refused key leaves the driver unlicensed for every operation that follows.
            d.Driver.ChangePropertyValue(LcBaseExtension.LicenceKeyProperty, "REFUSED-KEY");
            // The states are snapshotted so the end of the test can show that no operation reached
            // the panel.
            var states = d.Panel.GetAreasSummary().Result.Areas.ToDictionary(a => a.Key, a => a.Value.CurrentState);
            var operations = new[] { ("Arm Away", ""), ("Arm Away Delay", ""), ("Arm Away with Pin", "123456"), ("Arm Stay", ""),
                ("Arm Stay Delay", ""), ("Arm Stay with Pin", "123456"), ("Arm Sleep", ""), ("Arm Sleep Delay", ""),
                ("Arm Sleep with Pin", "123456"), ("Disarm", ""), ("Disarm Delay", ""), ("Disarm with Pin", "123456") };

            // Console.Out is process-wide, so the original writer is restored in finally even if
            // an assertion fails.
            var console = Console.Out;
            try
            {
                foreach (var (name, pin) in operations)
                {
                    var output = new StringWriter();
                    Console.SetOut(output);
                    var area = name.StartsWith("Disarm") ? "3" : "1"; // armed / disarmed at the panel
                    // The parameters are the area, then the PIN for the "with Pin" variants.
                    d.Driver.RunProgrammableOperation(name, pin == "" ? new[] { area } : new[] { area, pin });
                    Assert.True(output.ToString().Contains("not licensed"), name + ": " + output);
                }
            }
            finally
            {
                Console.SetOut(console);
            }

            Assert.Equal(states, d.Panel.GetAreasSummary().Result.Areas.ToDictionary(a => a.Key, a => a.Value.CurrentState));
        }

        [Fact]
        public void The_poll_asks_the_panel_for_its_areas_and_dispose_stops_timer_panel_and_web_server()
        {
            var d = new PanelDriver().Connect();
            var panel = d.Panel;
            // pollTimer is private and read by reflection. It is a System.Timers.Timer, so Enabled
            // shows whether it is running.
            var poll = (Timer)typeof(ZALNONEX).GetField("pollTimer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(d.Driver);
            try
            {
                Assert.True(poll.Enabled);
                Assert.NotEqual(HttpStatusCode.NotFound, TestEnvironment.Http.GetAsync(d.Driver.DriverApiUri).Result.StatusCode); // its own server's answer

                // An area renamed at the panel reaches the driver's area list only when the panel is asked for it.
                d.EditPanel(data => data["areas"].First(a => (string)a["id"] == Ground)["name"] = "Hall");
                // A shorter interval makes the next poll come soon, well inside Until's five
                // seconds.
                poll.Interval = 100;
                Until(() => panel.HardwareAreas.Areas[Ground].EntityInfo.Name == "Hall", () => "the poll did not ask for the areas");
            }
            finally
            {
                // Disposed in finally so the timer and server stop even when the poll check fails;
                // the assertions below run after disposal.
                d.Dispose();
            }

            Assert.False(poll.Enabled);
            Assert.False(panel.SystemReady);
            HttpResponseMessage after = null;
            // After disposal the request may fail outright (an AggregateException from .Result) or
            // get a 404; both count as no server.
            try { after = TestEnvironment.Http.GetAsync(d.Driver.DriverApiUri).Result; } catch (AggregateException) { }
            Assert.Equal(HttpStatusCode.NotFound, after?.StatusCode ?? HttpStatusCode.NotFound); // none, or the port's own 404
        }
    }
}
