// Stand-in for the vendor's servers that the driver framework and DorriDex call (licence server,
// product version server, web-app download): one HttpListener on 127.0.0.1 (VENDOR_SERVER_URL,
// default http://127.0.0.1:50099/) serving from a data folder (VENDOR_SERVER_DATA, default
// <AppContext.BaseDirectory>/stubdata/vendor). Every licence request is refused: no key passes.
//   GET licence?code=&licence_key=&sku=&hardware_id=  -> {"status":"error","message":"licence refused","licence_status":"invalid"}
//   GET version/{productId}                          -> the product's entry in versions.json ({"version","last_updated"}), 404 if unknown
//   GET webapp/download                              -> a zip of the webapp/ folder, built per request
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace VendorServerStandIn
{
    public sealed class VendorServer : IDisposable
    {
        public const string DefaultUrl = "http://127.0.0.1:50099/";

        private readonly HttpListener listener = new HttpListener();
        private readonly string basePath;
        private readonly string dataFolder;

        private VendorServer(string url, string dataFolder)
        {
            this.dataFolder = dataFolder;
            basePath = new Uri(url).AbsolutePath;
            listener.Prefixes.Add(url);
            listener.Start();
            Task.Run(AcceptLoop);
        }

        /// <summary>
        /// Starts the server. The address must be http://127.0.0.1:<port>/...
        /// </summary>
        public static VendorServer Start(string url = null, string dataFolder = null)
        {
            url = ResolveUrl(url);
            var uri = new Uri(url);
            if (uri.Host != "127.0.0.1" || uri.Scheme != Uri.UriSchemeHttp)
                throw new ArgumentException("The vendor server stand-in only listens on http://127.0.0.1.", nameof(url));

            if (string.IsNullOrWhiteSpace(dataFolder))
                dataFolder = Environment.GetEnvironmentVariable("VENDOR_SERVER_DATA");
            if (string.IsNullOrWhiteSpace(dataFolder))
                dataFolder = Path.Combine(AppContext.BaseDirectory, "stubdata", "vendor");

            return new VendorServer(url, Path.GetFullPath(dataFolder));
        }

        public void Dispose()
        {
            listener.Close();
        }

        /// <summary>The given address, else VENDOR_SERVER_URL, else the default; always ending in '/'.</summary>
        internal static string ResolveUrl(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
                url = Environment.GetEnvironmentVariable("VENDOR_SERVER_URL");
            if (string.IsNullOrWhiteSpace(url))
                url = DefaultUrl;
            return url.EndsWith("/") ? url : url + "/";
        }

        private async Task AcceptLoop()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return; // stopped
                }
                _ = Task.Run(() => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var response = context.Response;
            try
            {
                var path = context.Request.RawUrl ?? "/";
                var query = path.IndexOf('?');
                if (query >= 0)
                    path = path.Substring(0, query);
                path = path.StartsWith(basePath, StringComparison.Ordinal) ? path.Substring(basePath.Length) : path.TrimStart('/');

                if (context.Request.HttpMethod != "GET")
                    WriteJson(response, 405, new { status = "error", message = "only GET is served" });
                else if (path == "licence")
                    WriteJson(response, 200, new { status = "error", message = "licence refused", licence_status = "invalid" });
                else if (path.StartsWith("version/", StringComparison.Ordinal))
                    WriteVersion(response, Uri.UnescapeDataString(path.Substring("version/".Length)));
                else if (path == "webapp/download")
                    WriteWebApp(response);
                else
                    WriteJson(response, 404, new { status = "error", message = "not found" });
            }
            catch (Exception e)
            {
                try
                {
                    WriteJson(response, 500, new { status = "error", message = e.Message });
                }
                catch (Exception)
                {
                    // the client went away
                }
            }
            finally
            {
                response.Close();
            }
        }

        private void WriteVersion(HttpListenerResponse response, string productId)
        {
            // Dates are kept as written (no DateTime parsing, so no culture-dependent text).
            var versions = JsonConvert.DeserializeObject<JObject>(File.ReadAllText(Path.Combine(dataFolder, "versions.json")),
                new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
            if (productId.Length > 0 && versions[productId] is JObject entry)
                WriteJson(response, 200, new { version = (string)entry["version"], last_updated = (string)entry["last_updated"] });
            else
                WriteJson(response, 404, new { status = "error", message = "unknown product " + productId });
        }

        private void WriteWebApp(HttpListenerResponse response)
        {
            var folder = Path.Combine(dataFolder, "webapp");
            if (!Directory.Exists(folder))
            {
                WriteJson(response, 404, new { status = "error", message = "no web app" });
                return;
            }

            using (var zip = new MemoryStream())
            {
                ZipFile.CreateFromDirectory(folder, zip, CompressionLevel.Optimal, false);
                Write(response, 200, "application/zip", zip.ToArray());
            }
        }

        private static void WriteJson(HttpListenerResponse response, int statusCode, object body)
        {
            Write(response, statusCode, "application/json", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body)));
        }

        private static void Write(HttpListenerResponse response, int statusCode, string contentType, byte[] body)
        {
            response.StatusCode = statusCode;
            response.ContentType = contentType;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }
    }
}
