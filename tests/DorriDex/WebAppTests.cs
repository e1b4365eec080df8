using System.IO;
using System.Net;
using System.Net.Http;
using WelvoLio;
using Xunit;

namespace Tests.DorriDexJobs
{
    /// <summary>
    /// C6: the web app in /html/LCD from the vendor server stand-in's archive (version 2.1.0).
    /// Not tested: skipping archive entries that resolve outside the folder (see the report: the stand-in
    /// builds its archive from a folder, so it cannot serve such an entry).
    /// </summary>
    public class WebAppTests
    {
        private static void Post(string route, string token)
        {
            Assert.Equal(HttpStatusCode.OK, Dx.Send(HttpMethod.Post, route, "", token).Code);
        }

        [Fact]
        public void Remove_deletes_the_web_app_and_update_installs_it_when_missing()
        {
            _ = DorriDex.ProductsCount;
            var token = Dx.Login();

            Post("webapp-remove", token);
            Assert.False(Directory.Exists(Dx.WebAppFolder));

            Post("webapp-update", token);
            Assert.True(Dx.Eventually(() => Dx.InstalledWebAppVersion() == "2.1.0" && File.Exists(Path.Combine(Dx.WebAppFolder, "index.html"))));
        }

        [Theory]
        [InlineData("1.0.0", true)]
        [InlineData("9.0.0", false)]
        public void Update_reinstalls_only_an_older_web_app(string installed, bool reinstalled)
        {
            _ = DorriDex.ProductsCount;
            var token = Dx.Login();
            if (Dx.InstalledWebAppVersion() != "2.1.0")
            {
                Post("webapp-remove", token);
                Post("webapp-update", token);
                Assert.True(Dx.Eventually(() => Dx.InstalledWebAppVersion() == "2.1.0"));
            }
            File.WriteAllText(Path.Combine(Dx.WebAppFolder, "version.json"), "{\"version\":\"" + installed + "\"}");
            var stale = Path.Combine(Dx.WebAppFolder, "stale.txt");
            File.WriteAllText(stale, "from the old version");

            Post("webapp-update", token);

            Assert.Equal(reinstalled, Dx.Eventually(() => !File.Exists(stale) && Dx.InstalledWebAppVersion() == "2.1.0", 3000));
            if (!reinstalled)
                Assert.Equal(installed, Dx.InstalledWebAppVersion());
        }
    }
}
