using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Caching;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using VELRAZO;
using WelvoLio;
using Xunit;

namespace Tests.DorriDexJobs
{
    /// <summary>
    /// Small helpers for the DorriDex tests: a driver made as the host makes it, requests to DorriDex's API,
    /// and edits of the controller's config files.
    /// </summary>
    internal static class Dx
    {
        public const string WebAppFolder = "/html/LCD";

        public static ZALNONEX NewDriver(string driverId = null)
        {
            TestEnvironment.NewSettingsFolder();
            var driver = new ZALNONEX();
            driver.Initialize();
            if (driverId != null)
                driver.SetUserAttribute(LcBaseExtension.DriverIdAttribute, driverId);
            return driver;
        }

        /// <summary>
        /// Sends a request to DorriDex's API (or to <paramref name="url"/>); gives the status and the JSON body (null when not JSON).
        /// </summary>
        public static (HttpStatusCode Code, JToken Body) Send(HttpMethod method, string route, string body = null,
            string token = null, string header = null, string value = null, string url = null)
        {
            using (var request = new HttpRequestMessage(method, url ?? TestEnvironment.Cws("LCDCore/" + route)))
            {
                request.Content = body == null ? null : new StringContent(body);
                if (token != null)
                    request.Headers.TryAddWithoutValidation(url == null ? "X-WELROFEN-Authorization" : "X-LC-Authorization", token);
                if (header != null && !request.Headers.TryAddWithoutValidation(header, value))
                    request.Content.Headers.TryAddWithoutValidation(header, value);

                using (var response = TestEnvironment.Http.Send(request))
                {
                    var text = response.Content.ReadAsStringAsync().Result.TrimStart('\uFEFF');
                    JToken json = null;
                    try { json = JToken.Parse(text); } catch (JsonReaderException) { }
                    return (response.StatusCode, json);
                }
            }
        }

        /// <summary>
        /// GET of a route that must succeed; gives its "data".
        /// </summary>
        public static JToken Get(string route)
        {
            var (code, body) = Send(HttpMethod.Get, route);
            Assert.Equal(HttpStatusCode.OK, code);
            Assert.Equal("success", (string)body["status"]);
            return body["data"];
        }

        public static string Login()
        {
            var (_, body) = Send(HttpMethod.Post, "auth/login", "{\"Username\":\"admin\",\"Password\":\"admin\"}");
            return (string)body["data"]["token"];
        }

        public static bool Eventually(Func<bool> condition, int milliseconds = 5000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds)
                    return false;
                Thread.Sleep(100);
            }
            return true;
        }

        /// <summary>
        /// Waits until no web-app install is running (DorriDex writes it on its own task) and <paramref name="condition"/> holds.
        /// </summary>
        public static bool WebAppSettled(Func<bool> condition, int milliseconds = 5000) =>
            Eventually(() => !(bool)typeof(DorriDex).GetField("Installing", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null) && condition(), milliseconds);

        public static string ConfigFile(string name) => Path.Combine(DorriDexMetadata.DevicesJsonDirectory, name);

        /// <summary>
        /// Rewrites a config file in place (a change the watcher sees).
        /// </summary>
        public static void WriteConfig(string name, string text) => File.WriteAllText(ConfigFile(name), text);

        /// <summary>
        /// Waits for DorriDex's reload after a file change. Its 500 ms debounce is a MemoryCache entry whose expiry
        /// the cache only notices on its ~20 s sweep or on a read, so the read here makes the expiry (and so the reload)
        /// come sooner. A late watcher event of the same write can add one more entry: it is drained too, so that it does
        /// not fire on the next write's first event and reload a half-written file.
        /// </summary>
        public static bool WaitReload(string name, Func<bool> reloaded)
        {
            var done = Eventually(() => { MemoryCache.Default.Get(name); return reloaded(); }, 30000);
            Thread.Sleep(700);
            MemoryCache.Default.Get(name);
            return done;
        }

        /// <summary>
        /// The driver's instance as DorriDex serves it, with the room its LC_DriverID has in the devices file.
        /// </summary>
        public static JToken InstanceInRoom(ZALNONEX driver, string driverId, int roomId)
        {
            Assert.True(DorriDex.LcDevicesFromConfig.ContainsKey(driverId));
            var instance = Get("instances/" + driver.InstanceId);
            Assert.Equal(roomId, (int)instance["CHRoomID"]);
            return instance;
        }

        public static string InstalledWebAppVersion()
        {
            try { return (string)JObject.Parse(File.ReadAllText(Path.Combine(WebAppFolder, "version.json")))["version"]; }
            catch (Exception e) when (e is IOException || e is JsonException) { return null; }
        }

        public static string CaptureConsole(Action action)
        {
            var original = Console.Out;
            var writer = new StringWriter();
            Console.SetOut(writer);
            try { action(); }
            finally { Console.SetOut(original); }
            return writer.ToString();
        }
    }
}
