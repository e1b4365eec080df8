/*
 * Exercises the routes DorriDex serves under /cws/LCDCore/ over real HTTP through Dx.Send and
 * Dx.Get. Reading DorriDex.ProductsCount first runs DorriDex's type initializer, which registers
 * the routes, so tests that load no driver can still reach them. Answers use a JSON envelope:
 * "status" "success" with "data", or "status" "fail" with "message", and POST routes that need a
 * sign-in check a token header. Room and device answers are compared against the ids and
 * attributes the controller's config gives, such as device 1001 in room 2.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using Newtonsoft.Json.Linq;
using WelvoLio;
using WelvoLio.Auth;
using Xunit;

namespace Tests.DorriDexJobs
{
    /// <summary>
    /// C1: DorriDex's REST API under /cws/LCDCore/.
    /// </summary>
    public class RestApiTests
    {
        [Fact]
        public void Root_lists_every_route_with_its_link()
        {
            _ = DorriDex.ProductsCount; // DorriDex registers its routes in its type initializer
            var links = Dx.Get("");

            // Paths are compared as a subset, so routes added later don't fail the test; links are
            // expected as absolute CWS URLs, checked here on devices.
            var paths = new HashSet<string>(links.Select(l => (string)l["Path"]));
            Assert.Subset(paths, new HashSet<string> { "drivers", "instances", "instances/{data}", "rooms", "rooms/{data}", "devices",
                "ver", "auth/login", "webapp-update", "webapp-remove", "file/upload" });
            Assert.Contains(links, l => (string)l["href"] == TestEnvironment.Cws("LCDCore/devices"));
        }

        [Fact]
        public void Unknown_route_gets_a_404_fail_envelope()
        {
            _ = DorriDex.ProductsCount;
            var (code, body) = Dx.Send(HttpMethod.Get, "no/such/route");

            Assert.Equal(HttpStatusCode.NotFound, code);
            Assert.Equal("fail", (string)body["status"]);
            // The message echoes the full request path, including the /cws prefix.
            Assert.Equal("No route for /cws/LCDCore/no/such/route", (string)body["message"]);
        }

        [Fact]
        public void Drivers_and_instances_list_a_loaded_driver()
        {
            // A driver id is given so the drivers listing has a DriverId to compare.
            using (var driver = Dx.NewDriver("ZALNONEX-0001"))
            {
                var drivers = Dx.Get("drivers");
                Assert.Equal("CrestronHome", (string)drivers["Platform"]);
                var product = drivers["Products"].Single(p => (string)p["ProductID"] == driver.ProductId);
                Assert.Contains(product["Instances"], i => (string)i["InstanceID"] == driver.InstanceId && (string)i["DriverId"] == "ZALNONEX-0001");

                // The instances route gives one flat list across all products, each item naming
                // its driver's root API URI.
                Assert.Contains(Dx.Get("instances"), i => (string)i["InstanceID"] == driver.InstanceId && (string)i["DriverRootApi"] == driver.DriverApiUri);
            }
        }

        [Fact]
        public void Instance_detail_by_instance_id_by_product_id_and_unknown_id()
        {
            using (var driver = Dx.NewDriver())
            {
                Assert.Equal(driver.InstanceId, (string)Dx.Get("instances/" + driver.InstanceId)["InstanceID"]);

                // An id that matches a product rather than an instance gives an array of that
                // product's instances instead of a single object.
                var ofProduct = Dx.Get("instances/" + driver.ProductId);
                Assert.All(ofProduct, i => Assert.Equal(driver.ProductId, (string)i["ProductId"]));
                Assert.Contains(ofProduct, i => (string)i["InstanceID"] == driver.InstanceId);

                var (code, body) = Dx.Send(HttpMethod.Get, "instances/no-such-id");
                Assert.Equal(HttpStatusCode.NotFound, code);
                Assert.Equal("fail", (string)body["status"]);
                // Both kinds of id share one lookup, so an id that is neither gets this one
                // message.
                Assert.Equal("Room or Product not found", (string)body["message"]);
            }
        }

        [Fact]
        public void Rooms_carry_the_drivers_of_their_room_and_an_unknown_room_gets_404()
        {
            using (var driver = Dx.NewDriver("ZALNONEX-0002"))
            {
                // InstanceInRoom asserts the devices file maps ZALNONEX-0002 to room 3 before the
                // room listings are read.
                Dx.InstanceInRoom(driver, "ZALNONEX-0002", 3);

                var rooms = Dx.Get("rooms");
                // Picks the room with the given RegistryId and lists the instance ids in its
                // _instances; Single fails if that room is missing or appears twice.
                Func<int, IEnumerable<string>> instancesOf = id => rooms.Single(r => (int)r["RegistryId"] == id)["_instances"].Select(i => (string)i["InstanceID"]);
                Assert.Contains(driver.InstanceId, instancesOf(3));
                // Room 2 is checked as well, to show the instance is listed only under its own
                // room.
                Assert.DoesNotContain(driver.InstanceId, instancesOf(2));
                Assert.Contains(Dx.Get("rooms/3"), i => (string)i["InstanceID"] == driver.InstanceId);

                var (code, body) = Dx.Send(HttpMethod.Get, "rooms/99");
                Assert.Equal(HttpStatusCode.NotFound, code);
                Assert.Equal("Room not found", (string)body["message"]);
            }
        }

        [Fact]
        public void Devices_lists_the_controller_devices()
        {
            using (Dx.NewDriver())
            {
                var devices = Dx.Get("devices");

                // Ids are sorted before comparing so the order of the answer doesn't matter, but
                // exactly these three devices must appear.
                Assert.Equal(new[] { 1001, 1002, 1003 }, devices.Select(d => (int)d["Id"]).OrderBy(id => id));
                var panel = devices.Single(d => (int)d["Id"] == 1001);
                Assert.Equal(2, (int)panel["RoomId"]);
                // The LC_DriverID attribute's default value is the driver id that links this
                // device to a driver.
                Assert.Contains(panel["UserAttributes"], a => (string)a["AttributeId"] == "LC_DriverID" && (string)a["DefaultValue"] == "ZALNONEX-0001");
            }
        }

        [Fact]
        public void Ver_gives_the_assembly_version()
        {
            _ = DorriDex.ProductsCount;
            // The expected version is read from the assembly DorriDex is loaded from, so the test
            // needs no update when the version changes.
            Assert.Equal(typeof(DorriDex).Assembly.GetName().Version.ToString(), (string)Dx.Get("ver")["version"]);
        }

        [Fact]
        public void Login_gives_a_token_for_an_account_a_message_for_wrong_ones_and_fails_a_malformed_body()
        {
            _ = DorriDex.ProductsCount;
            // Signs in as installer, a different account from the admin one that Dx.Login uses.
            var (_, ok) = Dx.Send(HttpMethod.Post, "auth/login", "{\"Username\":\"installer\",\"Password\":\"s3cret\"}");
            Assert.True(TokenHandler.VerifyToken((string)ok["data"]["token"]));

            // Wrong credentials still get a data object holding a msg and no token, rather than a
            // fail envelope.
            var (_, wrong) = Dx.Send(HttpMethod.Post, "auth/login", "{\"Username\":\"installer\",\"Password\":\"admin\"}");
            Assert.Equal("Credentials are not valid.", (string)wrong["data"]["msg"]);
            Assert.Null(wrong["data"]["token"]);

            var (code, malformed) = Dx.Send(HttpMethod.Post, "auth/login", "{\"Username\":");
            // A body that is not valid JSON keeps HTTP 200 but switches the envelope to fail.
            Assert.Equal(HttpStatusCode.OK, code);
            Assert.Equal("fail", (string)malformed["status"]);
            Assert.StartsWith("Error in Data Submitted", (string)malformed["message"]);
        }

        // One handler serves its route: a sign-in still reading its body keeps its own answer while a GET is served.
        [Fact]
        public void Requests_to_one_route_at_the_same_time_each_get_their_own_answer()
        {
            _ = DorriDex.ProductsCount;
            // The body is given in two parts, and the second part is held back until Release is
            // called, which keeps the sign-in unfinished.
            var body = new HeldStream("{\"Username\":\"installer\",", "\"Password\":\"s3cret\"}");
            var login = TestEnvironment.Http.SendAsync(new HttpRequestMessage(HttpMethod.Post, TestEnvironment.Cws("LCDCore/auth/login")) { Content = new StreamContent(body) });
            Thread.Sleep(300); // the sign-in's handler is reading the body

            // A GET on the same route while the POST is pending must get its own fail answer
            // without disturbing the sign-in.
            var (_, get) = Dx.Send(HttpMethod.Get, "auth/login");
            body.Release();

            Assert.Equal("fail", (string)get["status"]);
            // After Release the sign-in finishes and must still yield a token that verifies.
            var token = (string)JObject.Parse(login.Result.Content.ReadAsStringAsync().Result)["data"]["token"];
            Assert.True(TokenHandler.VerifyToken(token));
        }

        [Theory]
        [InlineData("webapp-update", null)]
        [InlineData("webapp-remove", null)]
        [InlineData("file/upload", "not-a-token")]
        public void Post_routes_refuse_a_missing_or_unknown_token(string route, string token)
        {
            _ = DorriDex.ProductsCount;
            // An empty body is sent; with no token or a token that is not known, each route must
            // refuse with 401.
            var (code, _) = Dx.Send(HttpMethod.Post, route, "", token);

            Assert.Equal(HttpStatusCode.Unauthorized, code);
        }

        [Fact]
        public void File_upload_with_a_token_saves_the_body_inside_the_upload_folder()
        {
            _ = DorriDex.ProductsCount;
            // A Guid makes the name unique, so a file from an earlier run cannot satisfy the
            // check.
            var name = "api-" + Guid.NewGuid().ToString("N") + ".pkg";

            // The name starts with ../../, yet the file is expected directly in the upload folder
            // under the bare name, so the leading path parts are dropped.
            var (code, body) = Dx.Send(HttpMethod.Post, "file/upload", "package bytes", Dx.Login(), "X-File-Name", "../../" + name);

            Assert.Equal(HttpStatusCode.OK, code);
            Assert.Equal("File successfully uploaded.", (string)body["data"]);
            Assert.Equal("package bytes", File.ReadAllText(Path.Combine(FileManager.UploadDirectory, name)));
        }
    }
}
