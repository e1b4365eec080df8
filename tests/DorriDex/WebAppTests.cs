/*
 * Checks the web app DorriDex installs into /html/LCD from the vendor server's archive, version
 * 2.1.0, through the webapp-remove and webapp-update routes with an admin token. The install runs
 * on DorriDex's own task, so each test first waits in Dx.WebAppSettled for any running install to
 * end, and after an update waits again for the expected files. All tests share the one web app
 * folder, so each brings it to a known state before its own checks.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using System.Net;
using System.Net.Http;
using WelvoLio;
using Xunit;

namespace Tests.DorriDexJobs
{
    /// <summary>
    /// C6: the web app in /html/LCD from the vendor server stand-in's archive (version 2.1.0).
    /// </summary>
    public class WebAppTests
    {
        /// <summary>
        /// Only the 200 reply is checked here; the install that an update starts is waited for
        /// separately.
        /// </summary>
        private static void Post(string route, string token)
        {
            Assert.Equal(HttpStatusCode.OK, Dx.Send(HttpMethod.Post, route, "", token).Code);
        }

        [Fact]
        public void Remove_deletes_the_web_app_and_update_installs_it_when_missing()
        {
            _ = DorriDex.ProductsCount;
            // An install started at startup or by another test could recreate the folder after the
            // removal below, so it is waited out first.
            Assert.True(Dx.WebAppSettled(() => true));
            var token = Dx.Login();

            Post("webapp-remove", token);
            // The folder must already be gone when the reply arrives, with no wait.
            Assert.False(Directory.Exists(Dx.WebAppFolder));

            Post("webapp-update", token);
            Assert.True(Dx.WebAppSettled(() => Dx.InstalledWebAppVersion() == "2.1.0" && File.Exists(Path.Combine(Dx.WebAppFolder, "index.html"))));
        }

        [Theory]
        [InlineData("1.0.0", true)]
        [InlineData("9.0.0", false)]
        public void Update_reinstalls_only_an_older_web_app(string installed, bool reinstalled)
        {
            _ = DorriDex.ProductsCount;
            Assert.True(Dx.WebAppSettled(() => true));
            var token = Dx.Login();
            // Starts from a fresh 2.1.0 install when an earlier test left another version or none.
            if (Dx.InstalledWebAppVersion() != "2.1.0")
            {
                Post("webapp-remove", token);
                Post("webapp-update", token);
                Assert.True(Dx.WebAppSettled(() => Dx.InstalledWebAppVersion() == "2.1.0"));
            }
            // Overwriting version.json sets the version the update compares against; stale.txt
            // then shows whether the update replaced the folder.
            File.WriteAllText(Path.Combine(Dx.WebAppFolder, "version.json"), "{\"version\":\"" + installed + "\"}");
            var stale = Path.Combine(Dx.WebAppFolder, "stale.txt");
            File.WriteAllText(stale, "from the old version");

            Post("webapp-update", token);

            // Example: 1.0.0 is older than 2.1.0, so stale.txt vanishes and 2.1.0 appears within 3
            // s; with 9.0.0 the condition never holds and WebAppSettled returns false after 3000
            // ms.
            Assert.Equal(reinstalled, Dx.WebAppSettled(() => !File.Exists(stale) && Dx.InstalledWebAppVersion() == "2.1.0", 3000));
            if (!reinstalled)
                Assert.Equal(installed, Dx.InstalledWebAppVersion());
        }

        [Fact]
        public void Archive_entries_outside_the_web_app_folder_are_skipped()
        {
            _ = DorriDex.ProductsCount;
            Assert.True(Dx.WebAppSettled(() => true));
            var token = Dx.Login();
            // The archive holds index.html and an entry named ../escaped.txt, which resolves to
            // the folder above the web app.
            var archive = new MemoryStream();
            using (var zip = new ZipArchive(archive, ZipArchiveMode.Create, true))
            {
                foreach (var name in new[] { "index.html", "../escaped.txt" })
                    using (var writer = new StreamWriter(zip.CreateEntry(name).Open()))
                        writer.Write(name);
            }

            // A vendor server whose download holds an entry that climbs out of the folder
            var url = "http://127.0.0.1:" + (TestEnvironment.CwsPort + 7) + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            // Answers every request with the same archive bytes while the listener runs.
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    var context = listener.GetContext();
                    context.Response.OutputStream.Write(archive.ToArray());
                    context.Response.Close();
                }
            });
            try
            {
                // DorriDex takes the vendor URL from this variable, so the update below downloads
                // from the local listener.
                Environment.SetEnvironmentVariable("VENDOR_SERVER_URL", url);
                Post("webapp-remove", token);
                Post("webapp-update", token);

                Assert.True(Dx.WebAppSettled(() => File.Exists(Path.Combine(Dx.WebAppFolder, "index.html"))));
                // The escaped entry would land in /html, the parent of the web app folder.
                Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(Dx.WebAppFolder), "escaped.txt")));
            }
            finally
            {
                // Restores the shared variable, stops the listener and removes this install, so
                // later tests reinstall the 2.1.0 archive.
                Environment.SetEnvironmentVariable("VENDOR_SERVER_URL", TestEnvironment.VendorUrl);
                listener.Close();
                Post("webapp-remove", token);
            }
        }
    }
}
