// Stand-in for the outside updater of the maker's core library (CommonShared...API.LCCoreUpdater):
// asks the vendor server stand-in (VENDOR_SERVER_URL) for the latest version of product "LCCore" and
// prints it. It downloads and installs nothing.
using System;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using VendorServerStandIn;

namespace CommonShared.BaseDrivers.ExtensionDevice.API
{
    public static class LCCoreUpdater
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };

        public static void Update()
        {
            var url = VendorServer.ResolveUrl(null) + "version/LCCore";
            try
            {
                var body = Client.GetStringAsync(url).GetAwaiter().GetResult();
                Console.WriteLine("LCCore updater (stand-in): latest LCCore version is {0}; nothing is installed.", (string)JObject.Parse(body)["version"]);
            }
            catch (Exception e)
            {
                Console.WriteLine("LCCore updater (stand-in): cannot get the latest LCCore version from {0}: {1}", url, e.Message);
            }
        }
    }
}
