using System;
using System.IO;

namespace WelvoLio
{
    /// <summary>
    /// Folders, file names, route templates and ids that DorriDex works with. The folders and the
    /// vendor server come from settings and are read each time they are asked for.
    /// </summary>
    public static class DorriDexMetadata
    {
        /// <summary>
        /// The controller's configuration folder (DORRIDEX_CONFIG_DIR), holding both JSON files.
        /// </summary>
        private static string ConfigDirectory
        {
            get
            {
                var setting = Environment.GetEnvironmentVariable("DORRIDEX_CONFIG_DIR");
                return string.IsNullOrWhiteSpace(setting) ? Path.Combine(AppContext.BaseDirectory, "config") : setting;
            }
        }

        public static string LocationsJsonDirectory => ConfigDirectory;
        public const string LocationsJsonFilename = "locations.json";

        public static string DevicesJsonDirectory => ConfigDirectory;
        public const string DevicesJsonFilename = "devices.json";

        /// <summary>
        /// Route templates; the handlers read the {data} segment from RouteData.Values["data"].
        /// </summary>
        public const string InstanceDriverDetailEndpoint = "instances/{data}";
        public const string RoomsEndpoint = "rooms";
        public const string RoomDetailEndpoint = "rooms/{data}";

        public const string WebAppProductId = "LCDWebApp";

        /// <summary>
        /// Web app archive on the vendor server (VENDOR_SERVER_URL).
        /// </summary>
        public static string WebappDownloadUrl => LicenceTools.ServerUrl + "webapp/download";
    }
}
