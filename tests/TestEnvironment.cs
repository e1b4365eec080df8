using System;
using System.IO;
using System.Net.Http;
using System.Runtime.CompilerServices;
using VendorServerStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Points every setting at this test run before any class reads it, and starts the vendor server stand-in.
    /// </summary>
    public static class TestEnvironment
    {
        public const int CwsPort = 50180;
        public const string VendorUrl = "http://127.0.0.1:50199/";

        public static string Root { get; private set; }
        public static HttpClient Http { get; } = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

        [ModuleInitializer]
        internal static void Initialize()
        {
            Root = Path.Combine(Path.GetTempPath(), "welvolio-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Root);

            var config = Path.Combine(Root, "config");
            Directory.CreateDirectory(config);
            foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "config")))
                File.Copy(file, Path.Combine(config, Path.GetFileName(file)));

            Environment.SetEnvironmentVariable("WELVOLIO_CWS_PORT", CwsPort.ToString());
            Environment.SetEnvironmentVariable("VENDOR_SERVER_URL", VendorUrl);
            Environment.SetEnvironmentVariable("DORRIDEX_CONFIG_DIR", config);
            Environment.SetEnvironmentVariable("DORRIDEX_UPLOAD_DIR", Path.Combine(Root, "uploads"));
            Environment.SetEnvironmentVariable("CONTROLLER_ACCOUNTS", "admin:admin,installer:s3cret");
            Environment.SetEnvironmentVariable("INNERRANGE_EXIT_DELAY_MS", "200");
            NewSettingsFolder();
            NewPanelFile();

            VendorServer.Start(VendorUrl);
        }

        /// <summary>
        /// Gives the next driver an empty settings folder.
        /// </summary>
        public static string NewSettingsFolder()
        {
            var folder = Path.Combine(Root, "settings-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("WELVOLIO_SETTINGS_DIR", folder);
            return folder;
        }

        /// <summary>
        /// Gives the next panel connection a fresh copy of the sample panel data, and returns its path.
        /// </summary>
        public static string NewPanelFile()
        {
            var file = Path.Combine(Root, "panel-" + Guid.NewGuid().ToString("N") + ".json");
            File.Copy(Path.Combine(AppContext.BaseDirectory, "stubdata", "innerrange-panel.json"), file);
            Environment.SetEnvironmentVariable("INNERRANGE_PANEL_FILE", file);
            return file;
        }

        /// <summary>
        /// The base URL of a CWS server path on this test run's port.
        /// </summary>
        public static string Cws(string path) => "http://127.0.0.1:" + CwsPort + "/cws/" + path;
    }
}
