/*
 * Exercises the driver's web API in two ways: through the running CWS server with Kit.Send against
 * DriverApiUri, and by building handlers directly and calling them with Kit.Call. Most tests take
 * their driver from a DriverScope that is disposed at the end. The Basic-auth test instead builds
 * its own driver and host after pointing settings at a fresh folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Crestron.SimplSharp.WebScripting;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WelvoLio;
using Xunit;

namespace Tests.Framework
{
    /// <summary>
    /// B1: the driver's own web API (route list, licence, home tile, update, version, features, auth routes).
    /// </summary>
    public class WebApiTests
    {
        /// <summary>
        /// A licence key that the vendor server refuses in these tests: check-in reports Failed and
        /// refresh reports licence refused.
        /// </summary>
        private const string Key = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

        /// <summary>
        /// Routes relative to the driver's API root, where the empty string is the root itself. One
        /// segment is kept in encoded form; it is the route that lists features.
        /// </summary>
        private static readonly string[] DriverRoutes =
        {
            "", "licence/key", "licence/status", "licence/refresh", "licence/checkin", "licence/checkinraw",
            "licence/hardwarekey", "hometile", "hometile/{state}", "update", "version",
            StringDecryptor.Decrypt("tssy062qShiwxSjAtqgW"), "Licencing/Driver/"
        };

        /// <summary>
        /// Sends Kit.MainMethod to the API root, requires 200, and cuts the root's absolute path
        /// off each link's RootBranch, so a branch ending in licence/key under that root becomes
        /// licence/key. Ordinal sorting makes the comparison independent of the order in which
        /// routes are served.
        /// </summary>
        private static string[] Routes(string api)
        {
            var (status, body) = Kit.Send(Kit.MainMethod, api);
            Assert.Equal(200, status);
            var root = new Uri(api).AbsolutePath;
            return Kit.Data(body).Select(link => ((string)link["RootBranch"]).Substring(root.Length)).OrderBy(r => r, StringComparer.Ordinal).ToArray();
        }

        [Fact]
        public void Driver_serves_its_route_list_at_its_root_without_auth_routes()
        {
            // The list must match exactly, so any extra route, such as an auth route, fails the
            // test.
            using (var scope = new DriverScope())
                Assert.Equal(DriverRoutes.OrderBy(r => r, StringComparer.Ordinal), Routes(scope.Driver.DriverApiUri));
        }

        [Fact]
        public void Plain_GET_on_every_route_gets_the_code_405()
        {
            using (var scope = new DriverScope())
            {
                foreach (var route in Routes(scope.Driver.DriverApiUri))
                {
                    var (status, body) = Kit.Send("GET", scope.Driver.DriverApiUri + route);
                    Assert.Equal(405, status);
                    // Every route answers with the same error page, built by Kit.ErrorPage with an
                    // empty detail.
                    Assert.Equal(Kit.ErrorPage(405, StringDecryptor.Decrypt("mMEo3aupRRC60HzUqKEKCbDA"), string.Empty), body);
                }
            }
        }

        [Fact]
        public void Main_method_routes_answer_with_their_envelopes()
        {
            using (var scope = new DriverScope())
            {
                var api = scope.Driver.DriverApiUri;
                // Before any key is set, the key route returns LicenceKey as JSON null rather than
                // an empty string.
                Assert.Equal(JTokenType.Null, Kit.Data(Kit.Send(Kit.MainMethod, api + "licence/key").Body)["LicenceKey"].Type);
                Assert.Equal(LCHelpers.GetHardwareID(), (string)Kit.Data(Kit.Send(Kit.MainMethod, api + "licence/hardwarekey").Body)["macaddress"]);
                Assert.False((bool)Kit.Data(Kit.Send(Kit.MainMethod, api + "hometile").Body)[StringDecryptor.Decrypt("ctti8+aR")]);

                // The version route must echo the version entry of versions.json under
                // stubdata/vendor beside the test assembly.
                var versions = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "stubdata", "vendor", "versions.json")));
                Assert.Equal((string)versions[StringDecryptor.Decrypt("mecf+paI")]["version"], (string)Kit.Data(Kit.Send(Kit.MainMethod, api + "version").Body));

                var features = api + StringDecryptor.Decrypt("tssy062qShiwxSjAtqgW");
                // The features route gives an empty object until Features.Create adds an entry,
                // which then appears under its SKU with its Name.
                Assert.Empty((JObject)Kit.Data(Kit.Send(Kit.MainMethod, features).Body));
                scope.Driver.Features.Create("fw-sku", "Feature one");
                Assert.Equal("Feature one", (string)Kit.Data(Kit.Send(Kit.MainMethod, features).Body)["fw-sku"]["Name"]);
            }
        }

        [Theory]
        [InlineData("licence/checkin")]
        [InlineData("licence/checkinraw")]
        public void Check_in_writes_its_result_into_the_response(string route)
        {
            using (var scope = new DriverScope())
            {
                var url = scope.Driver.DriverApiUri + route;
                // With no key set, Kit.Data read with the Failed status yields an empty string.
                Assert.Equal(string.Empty, (string)Kit.Data(Kit.Send(Kit.MainMethod, url).Body, "Failed"));

                // Once a key is set through the property, check-in runs and reports status Failed,
                // with a fixed message in data.
                scope.Driver.ChangePropertyValue(LcBaseExtension.LicenceKeyProperty, Key);
                var result = Kit.Data(Kit.Send(Kit.MainMethod, url).Body);
                Assert.Equal("Failed", (string)result["status"]);
                Assert.Equal(StringDecryptor.Decrypt("mc0/0KquAF6byyiVkqwJF7GECMe97SQdoc0q1LCkChD1wjPH5KAKDLCENduiog=="), (string)result["data"]);
            }
        }

        [Fact]
        public void Key_update_stores_the_refused_key_and_the_key_route_shows_it()
        {
            using (var scope = new DriverScope())
            {
                var d = scope.Driver;
                // Built directly on the same driver and licence as the served route, so the key it
                // stores shows up on the running server's key route.
                var handler = new LicenceKeyUpdateHandler(d, d.Licence, "licence/key", "key", scope.Host);
                var response = Kit.Call(handler, Kit.AltMethod, body: "{\"LicenceKey\":\"" + Key + "\"}");

                Assert.Equal(Key, (string)Kit.Data(response.Body)["LicenceKey"]);
                // The refused key is still stored, and the licence is in demo mode.
                Assert.True(d.Licence.DemoActive);
                Assert.Equal(Key, (string)Kit.Data(Kit.Send(Kit.MainMethod, d.DriverApiUri + "licence/key").Body)["LicenceKey"]);
            }
        }

        [Theory]
        [InlineData("key")]
        [InlineData("silver")]
        [InlineData("unlock")]
        [InlineData("unlink")]
        public void Malformed_JSON_body_takes_the_handler_error_paths(string kind)
        {
            using (var scope = new DriverScope())
            {
                var d = scope.Driver;
                d.Features.Create("fw-sku", "Feature one");
                var feature = d.Features.Features["fw-sku"];
                CwsHandlerBase handler = kind switch
                {
                    "key" => new LicenceKeyUpdateHandler(d, d.Licence, "licence/key", "key", scope.Host),
                    "silver" => new SilverUnlockHandler(d.Features, d, d.Licence, "Licencing/Driver/", "silver", scope.Host),
                    "unlock" => new FeatureUnlockHandler(feature, d, d.Licence, "unlock", "unlock", scope.Host),
                    _ => new LicenceUnlinkHandler(feature, d, d.Licence, "unlink", "unlink", scope.Host),
                };
                // Only the key handler reports the content type as its status description; the
                // others report the unhandled-error text.
                var description = kind == "key" ? "application/json" : LCExtensionErrorStrings.UnhandledError;
                // The reader's message is taken from Json.NET itself, so the expected page matches
                // the handler's text exactly.
                var readerError = Assert.Throws<JsonReaderException>(() => JsonConvert.DeserializeObject<LicenceKeyJson>("not json")).Message;

                var broken = Kit.Call(handler, Kit.AltMethod, body: "not json");
                // Unparseable input still answers 200 and carries the error inside an error page.
                Assert.Equal(200, broken.StatusCode);
                Assert.Equal(description, broken.StatusDescription);
                Assert.Equal(Kit.ErrorPage(200, description, readerError), broken.Body);

                // A lone brace fails differently: the answer is a JSON envelope with status Info
                // that names JsonSerializationException.
                var wrongShape = JObject.Parse(Kit.Call(handler, Kit.AltMethod, body: "{").Body);
                Assert.Equal("Info", (string)wrongShape["status"]);
                Assert.Contains(typeof(JsonSerializationException).FullName, (string)wrongShape["message"]);
                // Neither error path may store a key.
                Assert.Null(d.BaseDriverSettings.LicenceKey);
            }
        }

        // One handler serves its route: a key update still reading its body keeps its own answer while a read is served.
        [Fact]
        public void Requests_to_one_route_at_the_same_time_each_get_their_own_answer()
        {
            using (var scope = new DriverScope())
            {
                var handler = new LicenceKeyUpdateHandler(scope.Driver, scope.Driver.Licence, "licence/key", "key", scope.Host);
                // The second half of the body is held back until Release, which leaves the update
                // parked mid-read.
                var body = new HeldStream("{\"LicenceKey\":", "\"" + Key + "\"}");
                // The context is built by hand so the test keeps it and can read its response
                // after the thread ends.
                var update = new HttpCwsContext(new HttpCwsRequest(Kit.AltMethod, "/", body) { RouteData = new HttpCwsRouteData() }, new HttpCwsResponse());
                var updating = new Thread(() => handler.ProcessRequest(update));
                updating.Start();
                // Waits until the update asks for the held half, so the read below is served while
                // the update is unfinished. The timeout makes a hang fail the test instead of
                // blocking it.
                Assert.True(body.Reading.Wait(TimeSpan.FromSeconds(20)));

                // Taken while the update is blocked, this read must see no key yet.
                var read = Kit.Data(Kit.Call(handler, Kit.MainMethod).Body);
                body.Release();

                // A join with a timeout, so a handler stuck on the body fails the test.
                Assert.True(updating.Join(TimeSpan.FromSeconds(20)));
                Assert.Equal(JTokenType.Null, read["LicenceKey"].Type);
                Assert.Equal(Key, (string)Kit.Data(update.Response.Body)["LicenceKey"]);
            }
        }

        [Fact]
        public void Status_reports_and_refresh_asks_the_server()
        {
            using (var scope = new DriverScope())
            {
                var d = scope.Driver;
                var status = new LicenceStatusHandler(d, d.Licence, "licence/status", "status", scope.Host);
                var refresh = new LicenceRefreshHandler(d, d.Licence, "licence/refresh", "refresh", scope.Host);
                // Without a key, both handlers give an empty string through the Failed status.
                Assert.Equal(string.Empty, (string)Kit.Data(Kit.Call(status, Kit.AltMethod).Body, "Failed"));
                Assert.Equal(string.Empty, (string)Kit.Data(Kit.Call(refresh, Kit.AltMethod).Body, "Failed"));

                // Set on the settings directly, so the status handler sees a key that has not been
                // checked yet.
                d.BaseDriverSettings.LicenceKey = Key;
                var reported = Kit.Data(Kit.Call(status, Kit.AltMethod).Body);
                Assert.Equal(Key, (string)reported["LicenceKey"]);
                Assert.Contains("not been checked", (string)reported["Message"]);

                // Refresh asks the vendor server, which refuses the key: Iset stays false and demo
                // mode is on.
                var refreshed = Kit.Data(Kit.Call(refresh, Kit.AltMethod).Body);
                Assert.False((bool)refreshed["Iset"]);
                Assert.True((bool)refreshed["DemoActive"]);
                Assert.Equal("licence refused", (string)refreshed["Message"]);
            }
        }

        [Fact]
        public void Home_tile_set_hides_only_on_its_marker_and_update_answers()
        {
            using (var scope = new DriverScope())
            {
                var d = scope.Driver;
                var tile = new HomeTileHandler(d, "hometile/{state}", "tile", scope.Host);
                // The state comes from the path segment after hometile. Show turns the tile flag
                // on, both in the answer and in the settings.
                var shown = Kit.Data(Kit.Call(tile, Kit.AltMethod, "/hometile/show").Body);
                Assert.True((bool)shown[StringDecryptor.Decrypt("ctti8+aR")]);
                Assert.True(d.BaseDriverSettings.HomeTileEnable);

                // Only this encoded segment turns the tile off.
                Kit.Call(tile, Kit.AltMethod, "/hometile/" + StringDecryptor.Decrypt("vc040A=="));
                Assert.False(d.BaseDriverSettings.HomeTileEnable);

                var update = new UpdateHandler(d, "update", "update", scope.Host);
                Assert.Equal(StringDecryptor.Decrypt("juYqwKmLHKOD5BD1qPox37zcKPKv+pG+6nR93lUV7lQGxEuDpgc="), (string)Kit.Data(Kit.Call(update, Kit.AltMethod).Body));
            }
        }

        [Fact]
        public void Feature_handlers_refuse_an_unlicensed_driver()
        {
            using (var scope = new DriverScope())
            {
                var d = scope.Driver;
                // A key is set but the server refuses it, so the driver counts as unlicensed.
                d.ChangePropertyValue(LcBaseExtension.LicenceKeyProperty, Key);
                d.Features.Create("fw-sku", "Feature one");
                var feature = d.Features.Features["fw-sku"];
                var body = "{\"LicenceKey\":\"" + Key + "\"}";
                // Each of the three handlers answers the same body with the not-licensed error
                // under Failure.
                foreach (var handler in new CwsHandlerBase[]
                {
                    new SilverUnlockHandler(d.Features, d, d.Licence, "Licencing/Driver/", "silver", scope.Host),
                    new FeatureUnlockHandler(feature, d, d.Licence, "unlock", "unlock", scope.Host),
                    new LicenceUnlinkHandler(feature, d, d.Licence, "unlink", "unlink", scope.Host),
                })
                    Assert.Equal(LCExtensionErrorStrings.DeviceNotLicencedError, (string)Kit.Data(Kit.Call(handler, Kit.AltMethod, body: body).Body, "Failure"));

                Assert.False(feature.UnLocked);
                Assert.False(d.Features.SilverFeatureUnlockedBool);
            }
        }

        [Fact]
        public void Basic_auth_driver_gets_its_auth_route()
        {
            // This driver is built outside DriverScope, so it is given a fresh settings folder by
            // hand first.
            TestEnvironment.NewSettingsFolder();
            var driver = new BasicAuthDriver { Username = "installer", Password = "old" };
            try
            {
                driver.Initialize();
                // AuthRouteRegistrar hands the content type over as the route.
                var route = DriversCommonMetadata.appJsonMimeType;
                // The driver's route list includes the auth route, and a read of that route
                // returns the stored username.
                Assert.Contains(route, Routes(driver.DriverApiUri));
                Assert.Equal("installer", (string)Kit.Data(Kit.Send(Kit.MainMethod, driver.DriverApiUri + route).Body)["Username"]);

                // A separate host under a unique path, so these handlers do not clash with the
                // driver's own; the finally block stops it.
                var host = new CwsServerHost("fwtests/" + Guid.NewGuid().ToString("N"));
                try
                {
                    var handler = new AuthResponseHandler<IBasicAuth, BasicAuthResponse>(driver, route, StringDecryptor.Decrypt("l8Uv3KeMEAq9"), host);
                    // A body holding only Username changes the username and keeps the password,
                    // which the answer echoes.
                    var changed = Kit.Data(Kit.Call(handler, Kit.ThirdMethod, body: "{\"Username\":\"admin\"}").Body);
                    Assert.Equal("admin", driver.Username);
                    Assert.Equal("old", driver.Password);
                    Assert.Equal("old", (string)changed["Password"]);

                    // An unparseable body gives 500 here, unlike the 200 that the licence handlers
                    // answer with.
                    var broken = Kit.Call(handler, Kit.ThirdMethod, body: "{");
                    Assert.Equal(500, broken.StatusCode);
                    Assert.Equal(StringDecryptor.Decrypt("mMst1eArHD+c8Q=="), broken.StatusDescription);

                    // The plain Basic-auth handler sets both fields from one body.
                    Kit.Call(new BasicAuthHandler(driver, "basic", "basic", host), Kit.AltMethod, body: "{\"Username\":\"guard\",\"Password\":\"new\"}");
                    Assert.Equal(("guard", "new"), (driver.Username, driver.Password));
                }
                finally
                {
                    host.Stop();
                }
            }
            finally
            {
                driver.Dispose();
            }
        }

        /// <summary>
        /// A driver implementing IBasicAuth: the auth routes depend on the interfaces a driver implements.
        /// </summary>
        private sealed class BasicAuthDriver : LcBaseExtension, IBasicAuth
        {
            public BasicAuthDriver() : base("FwBasicAuthDriver", false, string.Empty)
            {
            }

            public AuthType Type => AuthType.BasicAuth;

            public string Username { get; set; }

            public string Password { get; set; }
        }
    }
}
