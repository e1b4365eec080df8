/*
 * Tests of how DorriDex takes in the controller's locations and devices files. Two tests check
 * values right after a driver is made; the others rewrite a file, wait until DorriDex's static
 * data shows the change, check the driver instance's room and device fields, and then write the
 * original text back. Every test works on static DorriDex state that the other tests also read, so
 * each rewrite is undone in a finally block.
 */
using System;
using System.Linq;
using WelvoLio;
using Xunit;

namespace Tests.DorriDexJobs
{
    /// <summary>
    /// C3: the controller's locations and devices files.
    /// </summary>
    public class ConfigFileTests
    {
        [Fact]
        public void Both_files_are_read_at_Init()
        {
            // The value read here is thrown away. Both lists are then nulled, so the assertions
            // inside the using block can pass only if they are filled again after this point.
            _ = DorriDex.ProductsCount;
            DorriDex.SystemLocations = null;
            DorriDex.SystemDevices = null;

            using (Dx.NewDriver())
            {
                Assert.Equal("Garage", DorriDex.SystemLocations.Rooms.Single(r => r.RegistryId == 3).Name);
                Assert.Contains(DorriDex.SystemDevices, d => d.Id == 1002 && d.RoomId == 3 && d.Make == "Inner Range");
            }
        }

        [Fact]
        public void Room_details_land_on_a_matching_instance_without_a_file_change()
        {
            _ = DorriDex.ProductsCount;
            // Once this map is emptied, the CHRoomID of 2 checked below cannot have come from an
            // earlier devices-file change.
            DorriDex.LcDevicesFromConfig.Clear();

            using (var driver = Dx.NewDriver("ZALNONEX-0001"))
            {
                Assert.Equal(2, (int)Dx.Get("instances/" + driver.InstanceId)["CHRoomID"]);
            }
        }

        [Theory]
        [InlineData(3, "Garage")]
        [InlineData(77, "Unknown")]
        public void A_devices_file_change_lands_device_details_on_the_matching_instance(int roomId, string roomName)
        {
            // A fresh id for each run and each theory case means the reload wait below can only be
            // satisfied by this write, not by one left over from another case.
            var driverId = "ZALNONEX-T" + Guid.NewGuid().ToString("N");
            var original = System.IO.File.ReadAllText(Dx.ConfigFile("devices.json"));
            using (var driver = Dx.NewDriver(driverId))
            {
                try
                {
                    // Both Replace calls change every match. With roomId 77 the text becomes
                    // "RoomId": 77, and that case expects the room name Unknown.
                    Dx.WriteConfig("devices.json", original.Replace("\"ZALNONEX-0002\"", "\"" + driverId + "\"").Replace("\"RoomId\": 3,", "\"RoomId\": " + roomId + ","));
                    Assert.True(Dx.WaitReload("devices.json", () => DorriDex.LcDevicesFromConfig.ContainsKey(driverId)));

                    var instance = Dx.Get("instances/" + driver.InstanceId);
                    Assert.Equal(roomId, (int)instance["CHRoomID"]);
                    Assert.Equal(roomName, (string)instance["CHRoomName"]);
                    Assert.Equal(1002, (int)instance["CHdriverID"]);
                    Assert.Equal("Garage Alarm Panel", (string)instance["CHInstanceName"]);
                    Assert.Equal("Inner Range", (string)instance["CHMake"]);
                    Assert.Equal("Inception", (string)instance["CHModel"]);
                }
                finally
                {
                    Dx.WriteConfig("devices.json", original);
                    // This waits until device 1002 is back in room 3 with the ZALNONEX-0002
                    // attribute, which shows the original text is loaded again. Its result is not
                    // asserted.
                    Dx.WaitReload("devices.json", () => DorriDex.SystemDevices?.Any(d => d.Id == 1002 && d.RoomId == 3 && d.UserAttributes.Any(a => a.DefaultValue == "ZALNONEX-0002")) == true);
                }
            }
        }

        [Fact]
        public void A_locations_file_change_renames_the_room_of_rooms_and_instances()
        {
            // A unique room name ensures the wait below is met only by this write's reload.
            var name = "Garage " + Guid.NewGuid().ToString("N");
            var original = System.IO.File.ReadAllText(Dx.ConfigFile("locations.json"));
            using (var driver = Dx.NewDriver("ZALNONEX-0002"))
            {
                Dx.InstanceInRoom(driver, "ZALNONEX-0002", 3);
                try
                {
                    Dx.WriteConfig("locations.json", original.Replace("\"Garage\"", "\"" + name + "\""));
                    Assert.True(Dx.WaitReload("locations.json", () => DorriDex.SystemLocations?.Rooms.Any(r => r.Name == name) == true));

                    Assert.Equal(name, (string)Dx.Get("instances/" + driver.InstanceId)["CHRoomName"]);
                    Assert.Equal(name, (string)Dx.Get("rooms").Single(r => (int)r["RegistryId"] == 3)["Name"]);
                }
                finally
                {
                    Dx.WriteConfig("locations.json", original);
                    // This waits for the name Garage to return, so later tests see the original
                    // locations.
                    Dx.WaitReload("locations.json", () => DorriDex.SystemLocations?.Rooms.Any(r => r.Name == "Garage") == true);
                }
            }
        }
    }
}
