/*
 * Tracks loaded driver instances grouped by product and exposes them through an API controller
 * whose routes are registered in the static constructor. The same constructor starts a background
 * HttpListener on port 2999 that accepts authenticated file uploads one request at a time. Init
 * installs or upgrades the web app under /html/LCD, loads the locations and devices JSON files,
 * and watches both files. Changes to either file are debounced through MemoryCache entries whose
 * expiry callbacks reload the data. Drivers register through UpdateKey and unregister through
 * Remove, and UpdateCHInfo copies room and device details plus version metadata onto each
 * instance.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.Caching;
using System.Threading.Tasks;
using Crestron.SimplSharp;
using Newtonsoft.Json;
using WelvoLio.API;
using WelvoLio.Auth;

namespace WelvoLio
{

    public static class DorriDex
    {
        /// <summary>
        /// Created once in the static constructor; every API handler registered there gets this
        /// same instance.
        /// </summary>
        internal static Controller controller;

        /// <summary>
        /// Every registered instance keyed by its instance ID; UpdateKey and Remove keep it in step
        /// with each product's _instancebacker.
        /// </summary>
        private static readonly ConcurrentDictionary<string, LCdriver> _drivers;
        /// <summary>
        /// Products keyed by product ID; each holds its own instances, and Remove drops a product
        /// once its last instance goes.
        /// </summary>
        private static readonly ConcurrentDictionary<string, LCProducts> _products;

        /// <summary>
        /// Returns a copy, so callers can enumerate or change the result without affecting or
        /// racing the live concurrent store.
        /// </summary>
        public static Dictionary<string, LCdriver> drivers { get { return new Dictionary<string, LCdriver>(_drivers); } }
        public static Dictionary<string, LCProducts> products { get { return new Dictionary<string, LCProducts>(_products); } }
        public static Locations SystemLocations { get; set; }
        public static List<Device> SystemDevices { get; set; }

        /// <summary>
        /// Maps each LC_DriverID attribute value to the first device found with it; entries are
        /// added but never replaced or removed.
        /// </summary>
        public static ConcurrentDictionary<string, Device> LcDevicesFromConfig = new ConcurrentDictionary<string, Device>();
        private static Version LoadedVersion;
        private static Version LatestVersion;

        public static event EventHandler<LicenceUpdateEventargs> LicensingChanged;

        /// <summary>
        /// Set while InstallWebapp runs so a second call returns at once instead of extracting over
        /// the same folder.
        /// </summary>
        private static bool Installing;
        private static FileSystemWatcher filewatcher;
        private static FileSystemWatcher devicesfilewatcher;
        /// <summary>
        /// The default MemoryCache is used only to debounce watcher events, keyed by the changed
        /// file's name.
        /// </summary>
        private static MemoryCache memCache;
        private static CacheItemPolicy cacheItemPolicyForLocationsFile;
        private static CacheItemPolicy cacheItemPolicyForDeviceFile;

        public static int ProductsCount { get { return _products.Count; } }
        /// <summary>
        /// Becomes "CrestronHome" in Init when the locations directory exists; the device reload
        /// callback checks it before running UpdateCHInfo.
        /// </summary>
        public static string Platform { get; set; } = "Unknown";

        /// <summary>
        /// Runs on first use of the class, so the routes, the console command and the upload
        /// listener all start then, before Init is called.
        /// </summary>
        static DorriDex()
        {
            _drivers = new ConcurrentDictionary<string, LCdriver>();
            _products = new ConcurrentDictionary<string, LCProducts>();

            controller = new Controller("LCDCore");

            controller.RegisterHandler(new ApiRootHandler("", "lists the DorriDex API routes", controller));
            controller.RegisterHandler(new CoreApiBaseHandler("drivers", "lists all products in a system", controller));
            controller.RegisterHandler(new AllInstancesHandler("instances", "lists all instances in a system", controller));
            controller.RegisterHandler(new AuthApiBaseHandler("auth/login", "authenticate the user", controller));
            controller.RegisterHandler(new DetailApiBaseHandler(DorriDexMetadata.InstanceDriverDetailEndpoint, "get single instance details", controller));
            controller.RegisterHandler(new RoomsApiBaseHandler(DorriDexMetadata.RoomsEndpoint, "get System rooms", controller));
            controller.RegisterHandler(new FileUploadApiHandler("file/upload", "pkg file upload", controller, new AuthenticationPolicy() { Post = true }));
            controller.RegisterHandler(new VersionApiBaseHandler("ver", "DorriDex version", controller));
            controller.RegisterHandler(new UpgradeWebApiBaseHandler("webapp-update", "checks if web app requires to be updated", controller, new AuthenticationPolicy() { Post = true }));
            controller.RegisterHandler(new RemoveWebApiBaseHandler("webapp-remove", "Removes the Webapp from the System", controller, new AuthenticationPolicy() { Post = true }));
            controller.RegisterHandler(new RoomDetailApiBaseHandler(DorriDexMetadata.RoomDetailEndpoint, "get single room details", controller));
            controller.RegisterHandler(new DevicesApiBaseHandler("devices", "get System devices", controller));

            // Each policy carries the callback that reloads one file when its debounce entry
            // expires.
            memCache = MemoryCache.Default; //initialize memory cache
            cacheItemPolicyForLocationsFile = new CacheItemPolicy
            {
                RemovedCallback = RemovedCallbackLocations
            };
            cacheItemPolicyForDeviceFile = new CacheItemPolicy
            {
                RemovedCallback = RemovedCallbackDevice
            };

            // Adds the "DorriDex" console command, handled by Console below, for programmer access
            // level only.
            CrestronConsole.AddNewConsoleCommand(Console, "DorriDex", "LC Debug for LCD Drivers", ConsoleAccessLevelEnum.AccessProgrammer);

            // Runs the blocking listener loop off the calling thread so the static constructor can
            // return.
            Task.Run(SpinUp);
        }

        private static HttpListener listener;

        /// <summary>
        /// Builds the listener only if none exists, then serves requests one at a time until it
        /// stops listening. On any exception it closes the listener, clears it, and schedules a
        /// fresh SpinUp, so failures to start, such as the port being in use, are retried without
        /// end.
        /// </summary>
        private static void SpinUp()
        {
            try
            {
                if (listener == null)
                {
                    listener = new HttpListener();
                    // Add the prefixes.
                    listener.Prefixes.Add("http://*:2999/");
                    listener.Start();

                    // Each UploaderHandler call blocks in GetContext until a request arrives, so
                    // uploads are handled strictly in sequence.
                    while (listener.IsListening)
                        UploaderHandler();
                }
            }
            catch (Exception e)
            {
                ErrorLog.Error($"[LCD] Exception Starting Sideloader: {e}");
                listener?.Close();
                listener = null;
                Task.Run(SpinUp);
            }
        }

        /// <summary>
        /// Answers CORS preflight requests without authentication, rejects other requests that lack
        /// a valid token, and saves the body of accepted ones. The HTTP method is not checked here,
        /// so any authorised non-OPTIONS request is handed to the file saver.
        /// </summary>
        private static void UploaderHandler()
        {
            HttpListenerContext context = null;
            try
            {
                // GetContext blocks; the null-conditional covers the listener having been cleared
                // by SpinUp after a failure.
                context = listener?.GetContext();
                if (context == null) return;

                // Check for OPTIONS method
                if (context.Request.HttpMethod == "OPTIONS")
                {
                    context.Response.AppendHeader("Access-Control-Allow-Origin", "*");
                    context.Response.AddHeader("Access-Control-Allow-Headers", "Content-Type, Accept, X-Requested-With");
                    context.Response.AddHeader("Access-Control-Allow-Methods", "GET, POST");
                    context.Response.AddHeader("Access-Control-Max-Age", "1728000");
                    // Allow-Headers already got a value from AddHeader above; this second add
                    // carries the longer list, including X-LC-Authorization.
                    context.Response.Headers.Add("Access-Control-Allow-Headers", "headers,body,authorization,Set-Cookie,Content-Type,Access-Control-Allow-Origin,Access-Control-Allow-Methods,Access-Control-Allow-Headers,X-Frame-Options,X-Content-Type-Options,X-XSS-Protection,Cache-Control,Pragma,Strict-Transport-Security,Content-Security-Policy,Date,Server, X-LC-Authorization");
                    context.Response.Headers.Add("Access-Control-Expose-Headers", "headers,Set-Cookie, Content-Type, Access-Control-Allow-Origin, Access-Control-Allow-Methods, Access-Control-Allow-Headers, X-Frame-Options, X-Content-Type-Options, X-XSS-Protection, Cache-Control, Pragma, Strict-Transport-Security, Content-Security-Policy, Date, Server, X-LC-Authorization");
                    context.Response.StatusCode = (int)HttpStatusCode.OK;
                    using (var sw = new StreamWriter(context.Response.OutputStream, System.Text.Encoding.UTF8))
                    {
                        sw.WriteLine("CORS Accepted.");
                    }
                    return;
                }

                // CORS headers are set before the auth check so that a 401 reply also reaches a
                // browser script.
                context.Response.AppendHeader("Access-Control-Allow-Origin", "*");
                context.Response.AddHeader("Access-Control-Allow-Methods", "GET, POST");

                // On failure ValidateAuthentication has already written and closed the 401 reply.
                if (!ValidateAuthentication(context))
                    return;

                context.Response.StatusCode = 200;
                // Saves the request body before the success reply is written; if saving throws,
                // the catch below logs it and answers 500 with no success body.
                FileManager.SaveFile(context.Request);
                using (var sw = new StreamWriter(context.Response.OutputStream, System.Text.Encoding.UTF8))
                {
                    sw.WriteLine(JsonConvert.SerializeObject(new JsendResponse()
                    {
                        Status = Apistatus.success,
                        Data = "File upload Success"
                    }, Formatting.Indented));
                }

                // Close sends the reply and frees the connection; without it the client would wait
                // on an open response.
                context.Response.Close();
            }
            catch (Exception e)
            {
                ErrorLog.Error("[LCD] File Upload : Exception: " + e.Message);
                // context stays null when GetContext itself threw, and then there is no reply to
                // send.
                if (context != null)
                {
                    try
                    {
                        context.Response.StatusCode = 500;
                        context.Response.Close();
                    }
                    catch (InvalidOperationException)
                    {
                        // The reply had already gone out: end the connection instead.
                        context.Response.Abort();
                    }
                }
            }
        }

        /// <summary>
        /// Takes the token from the X-LC-Authorization header with surrounding spaces trimmed; a
        /// missing, blank or unverified token gets 401 and a closed response, and false tells the
        /// caller to stop.
        /// </summary>
        private static bool ValidateAuthentication(HttpListenerContext context)
        {
            string token = context.Request.Headers["X-LC-Authorization"]?.Trim();
            // Logs only whether a token came, never the token itself.
            CrestronConsole.PrintLine("Authorization header present: " + !string.IsNullOrWhiteSpace(token));

            if (string.IsNullOrWhiteSpace(token) || !TokenHandler.VerifyToken(token))
            {
                context.Response.StatusCode = 401;
                context.Response.Close();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Console handler: prints each product and the DriverId of each of its instances; the
        /// parameters are ignored.
        /// </summary>
        private static void Console(string cmdparameters)
        {
            CrestronConsole.PrintLine("|---- LCD Core ----|");

            // ToList takes a snapshot so drivers registering or leaving during printing do not
            // disturb the loop.
            foreach (var product in _products.Select(kvp => kvp.Value).ToList())
            {
                CrestronConsole.PrintLine("|---- Product Loaded {0}", product.ProductId);

                foreach (var driver in product.Instances.Values)
                {
                    CrestronConsole.PrintLine("|---- ---- Instance LC{0}", driver.DriverId);
                }

                CrestronConsole.PrintLine("|---- End Product ----|");
            }

            CrestronConsole.PrintLine("|---- LCD Core end ----|");
        }


        /// <summary>
        /// The order matters: GatherLcDevicesFromConfig reads SystemDevices, which UpdateDevices
        /// fills first. VerifyWebapp is async void, so Init carries on once it reaches its first
        /// await. A missing directory leaves that file unwatched.
        /// </summary>
        public static void Init()
        {
            VerifyWebapp();
            UpdateLocations();
            UpdateDevices();
            GatherLcDevicesFromConfig();

            if (Directory.Exists(DorriDexMetadata.LocationsJsonDirectory))
            {
                // Finding the locations directory is what marks this system as Crestron Home for
                // the device reload path.
                Platform = "CrestronHome";
                if (filewatcher == null)
                {
                    filewatcher = new FileSystemWatcher(DorriDexMetadata.LocationsJsonDirectory);
                }

                filewatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Attributes
                                           | NotifyFilters.Size | NotifyFilters.LastWrite | NotifyFilters.LastAccess
                                           | NotifyFilters.CreationTime | NotifyFilters.Security;
                
                filewatcher.Changed += WatcherOnChanged;
                filewatcher.Created += WatcherOnChanged;
                filewatcher.Deleted += WatcherOnChanged;
                // The filter narrows events to the one locations file, though the watcher sits on
                // its whole directory.
                filewatcher.Filter = DorriDexMetadata.LocationsJsonFilename;
                filewatcher.EnableRaisingEvents = true;
                // Watcher errors are only printed; the watcher is not recreated.
                filewatcher.Error += FilewatcherOnError;
            }

            if (Directory.Exists(DorriDexMetadata.DevicesJsonDirectory))
            {
                if (devicesfilewatcher == null)
                {
                    devicesfilewatcher = new FileSystemWatcher(DorriDexMetadata.DevicesJsonDirectory);
                }

                devicesfilewatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Attributes
                    | NotifyFilters.Size | NotifyFilters.LastWrite | NotifyFilters.LastAccess
                    | NotifyFilters.CreationTime | NotifyFilters.Security;
                
                devicesfilewatcher.Changed += devicesWatcherOnChanged;
                devicesfilewatcher.Created += devicesWatcherOnChanged;
                devicesfilewatcher.Deleted += devicesWatcherOnChanged;
                devicesfilewatcher.Filter = DorriDexMetadata.DevicesJsonFilename;
                devicesfilewatcher.EnableRaisingEvents = true;
                devicesfilewatcher.Error += FilewatcherOnError;

            }
        }

        private static void FilewatcherOnError(object sender, ErrorEventArgs e)
        {
            CrestronConsole.PrintLine($"Filewatcher error: {e.GetException()}");
        }

        /// <summary>
        /// Debounces locations-file events. Only the first event of a burst adds a cache entry that
        /// expires 500 ms later; events with the same name while that entry lives find it already
        /// present and are dropped. Its expiry fires RemovedCallbackLocations once, so ten quick
        /// writes give one reload.
        /// </summary>
        private static void WatcherOnChanged(object sender, FileSystemEventArgs e)
        {
            // The policy object is shared, so its expiry is reset on each event, but
            // AddOrGetExisting uses it only when it adds a new entry.
            cacheItemPolicyForLocationsFile.AbsoluteExpiration = DateTimeOffset.Now.AddMilliseconds(500.0);

            memCache.AddOrGetExisting(e.Name, e, cacheItemPolicyForLocationsFile);
        }

        /// <summary>
        /// Same debounce as WatcherOnChanged, with the device policy, so expiry runs
        /// RemovedCallbackDevice instead.
        /// </summary>
        private static void devicesWatcherOnChanged(object sender, FileSystemEventArgs e)
        {
            cacheItemPolicyForDeviceFile.AbsoluteExpiration = DateTimeOffset.Now.AddMilliseconds(500.0);

            memCache.AddOrGetExisting(e.Name, e, cacheItemPolicyForDeviceFile);
        }

        /// <summary>
        /// Reloads only on expiry; removal for any other reason, such as a cache trim, is ignored.
        /// Devices are parsed before the driver-ID map is rebuilt from them, and instance details
        /// are refreshed only on Crestron Home.
        /// </summary>
        private static void RemovedCallbackDevice(CacheEntryRemovedArguments arguments)
        {
            if (arguments.RemovedReason != CacheEntryRemovedReason.Expired)
                return;

            UpdateDevices();
            GatherLcDevicesFromConfig();

            if (Platform == "CrestronHome")
                UpdateCHInfo();
        }

        private static void RemovedCallbackLocations(CacheEntryRemovedArguments arguments)
        {
            if (arguments.RemovedReason != CacheEntryRemovedReason.Expired)
                return;

            UpdateLocations();
        }

        /// <summary>
        /// Finds every device with an LC_DriverID user attribute and maps each such value to the
        /// device. The outer query yields a device once per matching attribute, so a device with
        /// two matching attributes is visited twice; the ContainsKey check stops a second add.
        /// Existing keys are kept, so a device moved to another driver ID keeps its old entry as
        /// well. Any exception is printed and the map stays as far as it got.
        /// </summary>
        public static void GatherLcDevicesFromConfig()
        {
            try
            {
                if (SystemDevices != null)
                {
                    foreach (var lcDevice in from device in SystemDevices
                                             from attribute in device.UserAttributes
                                             where attribute.AttributeId == "LC_DriverID"
                                             select device)
                    {
                        foreach (var driverid in from attribute in lcDevice.UserAttributes
                                                 where attribute.AttributeId == "LC_DriverID"
                                                 select attribute.DefaultValue) 
                        {
                            if (!LcDevicesFromConfig.ContainsKey(driverid))
                            {
                                LcDevicesFromConfig.TryAdd(driverid, lcDevice);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                CrestronConsole.PrintLine("Error {0}", e);
            }
        }

        /// <summary>
        /// For each instance whose DriverId is in LcDevicesFromConfig, copies the room, device ID,
        /// room name, name, make and model from that device. Version info is then fetched when
        /// absent, or when last_updated plus 10 days is already past: stamped on the 1st and
        /// checked on the 12th gives 11 days, so it refetches. Each fetch blocks this thread until
        /// the web call returns.
        /// </summary>
        public static void UpdateCHInfo()
        {
            foreach (var product in _products)
            {
                foreach (var instance in product.Value.Instances)
                {
                    if (LcDevicesFromConfig.ContainsKey(instance.Value.DriverId))
                    {
                        instance.Value.CHRoomID = LcDevicesFromConfig[instance.Value.DriverId].RoomId;
                        instance.Value.CHdriverID = LcDevicesFromConfig[instance.Value.DriverId].Id;
                        instance.Value.CHRoomName = getRoomName(LcDevicesFromConfig[instance.Value.DriverId].RoomId);
                        instance.Value.CHInstanceName = LcDevicesFromConfig[instance.Value.DriverId].Name;
                        instance.Value.CHMake = LcDevicesFromConfig[instance.Value.DriverId].Make;
                        instance.Value.CHModel = LcDevicesFromConfig[instance.Value.DriverId].Model;
                    }

                    if (instance.Value.VersionInfo == null)
                    {
                        UpdateVersionData(instance.Value);
                    }
                    else
                    {
                        // last_updated is written with the round-trip "O" format in
                        // UpdateVersionData, which is why it is parsed back with "O" here.
                        var lastUpdated = DateTime.ParseExact(instance.Value.VersionInfo.last_updated, "O", System.Globalization.CultureInfo.InvariantCulture);
                        if (lastUpdated.AddDays(10) < DateTime.Now)
                        {
                            UpdateVersionData(instance.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Blocks on the async fetch. The time stamp is only set when version info came back, so a
        /// null result leaves VersionInfo null and the next UpdateCHInfo tries again.
        /// </summary>
        private static void UpdateVersionData(LCdriver instance)
        {
            UpdateDriverWebMetaData(instance).GetAwaiter().GetResult();

            if (instance.VersionInfo != null)
            {
                instance.VersionInfo.last_updated = DateTime.Now.ToString("O");
            }
        }

        private static async Task UpdateDriverWebMetaData(LCdriver driver)
        {
           driver.VersionInfo = await LicenceTools.GetAllVersionInfo(driver.ProductId);
        }

        /// <summary>
        /// Linear search of the loaded rooms by RegistryId; returns "Unknown" when locations are
        /// not loaded or no room matches.
        /// </summary>
        private static string getRoomName(int roomId)
        {
            if (SystemLocations != null)
            {
                foreach (var room in SystemLocations.Rooms)
                {
                    if (roomId == room.RegistryId)
                    {
                        return room.Name;
                    }
                }
            }
            return "Unknown";
        }

        #region Context Builders

        /// <summary>
        /// Replaces SystemLocations only when the file exists, so a deleted file leaves the last
        /// parsed locations in place.
        /// </summary>
        private static void UpdateLocations()
        {
            if (File.Exists(Path.Combine(DorriDexMetadata.LocationsJsonDirectory, DorriDexMetadata.LocationsJsonFilename)))
            {
                SystemLocations = Parsers.ParseLocations(FileControl.readFile(Path.Combine(DorriDexMetadata.LocationsJsonDirectory, DorriDexMetadata.LocationsJsonFilename)));
            }
        }

        /// <summary>
        /// Parses the devices file into a dynamic object first and lets Parsers.ParseDevices walk
        /// it; as with locations, a missing file keeps the previous list.
        /// </summary>
        private static void UpdateDevices()
        {
            if (File.Exists(Path.Combine(DorriDexMetadata.DevicesJsonDirectory, DorriDexMetadata.DevicesJsonFilename)))
            {
                dynamic devicesJson = JsonConvert.DeserializeObject<object>(FileControl.readFile(Path.Combine(DorriDexMetadata.DevicesJsonDirectory, DorriDexMetadata.DevicesJsonFilename)));
                SystemDevices = Parsers.ParseDevices(devicesJson);
            }
        }

        #endregion

        /// <summary>
        /// Does nothing when the web app folder is absent; otherwise deletes it along with its
        /// contents.
        /// </summary>
        public static async void RemoveWebapp()
        {
            if (!Directory.Exists("/html/LCD"))
                return;
            CrestronConsole.PrintLine("DorriDex Uninstalling Webapp...");
            DeleteWebapp();
        }

        /// <summary>
        /// Chooses one of three paths: a missing folder is created and the web app installed fresh;
        /// an outdated one is deleted and reinstalled; a current one is left alone. ReInstallWebapp
        /// is async void, so this method returns before the reinstall finishes.
        /// </summary>
        public static async void VerifyWebapp()
        {
            if (!Directory.Exists("/html/LCD"))
            {
                CrestronConsole.PrintLine("DorriDex Installing Webapp...");
                Directory.CreateDirectory("/html/LCD");
                await InstallWebapp(false);
                return;
            }
            else if (await IsUpgradeRequired())
            {
                CrestronConsole.PrintLine("DorriDex Upgrading Webapp...\n");
                ReInstallWebapp();
            }
            else
            {
                CrestronConsole.PrintLine("DorriDex Webapp Up to Date...\n");
            }

        }

        private static async Task<bool> IsUpgradeRequired()
        {
            try
            {
                if (!File.Exists(Path.Combine("/html/LCD", "version.json")))
                {
                    return true;
                }

                LoadedVersion = getLoadedVersion();

                LatestVersion = await LicenceTools.GetVersion(DorriDexMetadata.WebAppProductId);

                if (LoadedVersion.CompareTo(LatestVersion) < 0)
                {
                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                // Names the method where the exception was thrown by reading the top frame of its
                // stack trace.
                var methodName = new System.Diagnostics.StackTrace(e).GetFrame(0).GetMethod().Name;
                CrestronConsole.PrintLine("Error in " + methodName + " : " + e.Message);
            }

            return true;
        }

        private static Version getLoadedVersion()
        {
            try
            {
                return new Version(Parsers.ParseVersion(FileControl.readFile(Path.Combine("/html/LCD", "version.json"))).Trim('"'));
            }
            catch (Exception e)
            {
                CrestronConsole.PrintLine("Error in get Loaded Version : " + e.Message);
            }
            return new Version(00,00,0001,0001);
        }

        /// <summary>
        /// Deletes first so InstallWebapp extracts into an empty folder with no stale files left
        /// over.
        /// </summary>
        private static async void ReInstallWebapp()
        {
            DeleteWebapp();
            await InstallWebapp(true);
        }

        /// <summary>
        /// Deletes the files, then each subdirectory with its contents, so the non-recursive
        /// Directory.Delete at the end finds the folder empty.
        /// </summary>
        private static void DeleteWebapp()
        {
            try
            {
                if (Directory.Exists("/html/LCD"))
                {
                    var di = new DirectoryInfo("/html/LCD");

                    foreach (var file in di.GetFiles())
                        file.Delete();
                    foreach (var subDirectory in di.GetDirectories())
                        subDirectory.Delete(true);
                    Directory.Delete("/html/LCD");
                }
            }
            catch (Exception e)
            {
                var methodName = new System.Diagnostics.StackTrace(e).GetFrame(0).GetMethod().Name;
                CrestronConsole.PrintLine("Error in " + methodName + " : " + e.Message);
            }
        }

        /// <summary>
        /// Downloads the web app zip and extracts it into /html/LCD. Each entry's path is resolved
        /// and skipped unless it lies inside that folder; the prefix ends with a separator, so a
        /// sibling such as /html/LCDX does not count as inside. Entries with an empty Name are
        /// directories. File.Create overwrites files that already exist. When updated is true the
        /// new version is read and logged afterwards.
        /// </summary>
        private static async Task InstallWebapp(bool updated)
        {
            // The guard returns without waiting, so an overlapping call does nothing and leaves
            // the running install to finish alone.
            if (Installing) return;

            Installing = true;

            try
            {
                if (!Directory.Exists("/html/LCD"))
                {
                    Directory.CreateDirectory("/html/LCD");
                }

                // Web client
                using (var client = new HttpClient())
                {
                    using (var response = await client.GetAsync(DorriDexMetadata.WebappDownloadUrl))
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            using (var stream = await response.Content.ReadAsStreamAsync())
                            {
                                // The archive reads straight from the response stream, so the
                                // download and the extraction happen together.
                                var archive = new System.IO.Compression.ZipArchive(stream, System.IO.Compression.ZipArchiveMode.Read);

                                var baseDir = Path.GetFullPath("/html/LCD");
                                var basePrefix = baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()) ? baseDir : baseDir + Path.DirectorySeparatorChar;

                                foreach (var entry in archive.Entries)
                                {
                                    var path = Path.GetFullPath(Path.Combine(baseDir, entry.FullName));

                                    if (!path.StartsWith(basePrefix, StringComparison.Ordinal))
                                    {
                                        CrestronConsole.PrintLine("Skipping archive entry outside webapp folder: " + entry.FullName);
                                        continue;
                                    }

                                    if (string.IsNullOrEmpty(entry.Name))
                                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                                    else
                                    {
                                        using (var entryStream = entry.Open())
                                        {
                                            Directory.CreateDirectory(Path.GetDirectoryName(path));
                                            using (var fileStream = File.Create(path))
                                                entryStream.CopyTo(fileStream);
                                        }
                                    }
                                }
                            }
                        }
                        else if(updated)
                        {
                            LoadedVersion = getLoadedVersion();
                            ErrorLog.Notice("LC Web App Download Error");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                var methodName = new System.Diagnostics.StackTrace(e).GetFrame(0).GetMethod().Name;
                CrestronConsole.PrintLine("Error in " + methodName + " : " + e.Message);
            }
            finally
            {
                // Cleared in finally so a failed download or extraction does not block later
                // installs.
                Installing = false;
            }
            if (updated)
            {
                try
                {
                    LoadedVersion = getLoadedVersion();
                    ErrorLog.Notice("LC Web App Updated Version {0}", LoadedVersion);
                }
                catch (Exception e)
                {
                    CrestronConsole.PrintLine("Error in New Webapp Version Metadata : {0}", e.Message);
                }
            }
        }

        /// <summary>
        /// Looks up the driver's product and its stored instance ID, removes the driver, then
        /// removes that instance from the product, and the product itself once it has no instances
        /// left. A null or unknown ID does nothing.
        /// </summary>
        public static void Remove(string instanceID)
        {
            if (instanceID != null && _drivers.ContainsKey(instanceID))
            {
                var productID = _drivers[instanceID].ProductId;
                var storedInstanceID = _drivers[instanceID].InstanceID;
                _drivers.TryRemove(instanceID, out _);

                if (productID != null && _products.ContainsKey(productID))
                {
                    if (storedInstanceID != null && _products[productID].Instances.ContainsKey(storedInstanceID))
                        _products[productID]._instancebacker.TryRemove(storedInstanceID, out _);

                    if (_products[productID]._instancebacker.Count == 0)
                        _products.TryRemove(productID, out _);
                }
            }
        }

        /// <summary>
        /// Returns "-" when the product is unknown or has no active instance; otherwise the licence
        /// key of the last active instance met while enumerating, so with several active instances
        /// the one chosen follows dictionary order.
        /// </summary>
        public static string GetExsistingLicence(string ProductID)
        {
            var ALicence = "-";

            if (products.ContainsKey(ProductID))
            {
                foreach (var driver in products[ProductID].Instances)
                {
                    if (driver.Value.Active)
                    {
                        ALicence = driver.Value.Driver.BaseDriverSettings.LicenceKey;
                    }
                }
            }

            return ALicence;
        }

        /// <summary>
        /// True when at least one instance of the product has a set licence that is not in demo
        /// mode.
        /// </summary>
        public static bool CheckifLicenceExsists(string ProductID)
        {
            if (products.ContainsKey(ProductID))
            {
                return products[ProductID].Instances.Any(driver => driver.Value.Active);
            }

            return false;
        }

        /// <summary>
        /// Wraps the driver and licence in a new LCdriver and stores it under the instance ID, both
        /// in the global map and in the product's instance map, replacing any earlier entry. A
        /// product seen for the first time is created first. A blank instance ID leaves both maps
        /// untouched.
        /// </summary>
        public static void UpdateKey(IWelvoLio driver, ILCLicence licence)
        {
            var newDriver = new LCdriver(driver, licence);

            if (string.IsNullOrWhiteSpace(driver.InstanceId)) return;

            if (_drivers.ContainsKey(driver.InstanceId))
            {
                _drivers[driver.InstanceId] = newDriver;
            }
            else
            {
                _drivers.TryAdd(driver.InstanceId, newDriver);
            }

            if (_products.ContainsKey(driver.ProductId))
            {
                if (_products[driver.ProductId].Instances.ContainsKey(driver.InstanceId))
                {
                    _products[driver.ProductId]._instancebacker[driver.InstanceId] = newDriver;
                }
                else
                {
                    _products[driver.ProductId]._instancebacker.TryAdd(driver.InstanceId, newDriver);
                }
            }
            else
            {
                try
                {
                    // TryAdd returns false when another thread created the product first, and then
                    // this instance is not added to the product in this call.
                    if (_products.TryAdd(driver.ProductId, new LCProducts(driver.ProductId)))
                    {
                        _products[driver.ProductId]._instancebacker.TryAdd(driver.InstanceId, newDriver);
                    }
                }
                catch (KeyNotFoundException)
                {
                    CrestronConsole.PrintLine("[KEYNOTFOUND]");
                }
                catch (Exception e)
                {
                    CrestronConsole.PrintLine("[KEYNOTFOUND]{0}", e);
                }
            }
        }

        /// <summary>
        /// Serialises as ProductID, InstanceCount and an Instances list. _instancebacker is the
        /// live store that DorriDex changes; Instances and _instances return copies built from it.
        /// </summary>
        public class LCProducts
        {
            public LCProducts(string productId)
            {
                ProductId = productId;
                _instancebacker = new ConcurrentDictionary<string, LCdriver>();
            }

            [JsonProperty("ProductID")]
            public string ProductId { get; set; }

            [JsonProperty("InstanceCount")]
            public int InstanceCount => Instances.Count;

            [JsonIgnore]
            public readonly ConcurrentDictionary<string, LCdriver> _instancebacker;

            [JsonIgnore]
            public Dictionary<string, LCdriver> Instances
            {
                get { return new Dictionary<string, LCdriver>(_instancebacker); }
            }

            [JsonProperty("Instances")]
            public List<LCdriver> _instances
            {
                get { return Instances.Select(kvp => kvp.Value).ToList(); }
            }
        }

        /// <summary>
        /// Snapshot of one registered instance. The IDs, DriverId and InterfaceList are copied from
        /// the driver when it is built, while Active and the version, path and type properties read
        /// the driver or licence live on each access. The CH properties start at their defaults
        /// until UpdateCHInfo fills them.
        /// </summary>
        public class LCdriver
        {
            public LCdriver(IWelvoLio driver, ILCLicence licence)
            {
                ProductId = driver.ProductId;
                InstanceID = driver.InstanceId;
                Licence = licence;
                Driver = driver;
                // DriverIdExt is stored as a string, so it can be matched against LC_DriverID
                // attribute values in LcDevicesFromConfig.
                DriverId = driver.DriverIdExt.ToString();
                InterfaceList = driver.InterfaceList;
            }

            private async Task UpdateWebMetaData()
            {
                VersionInfo = await LicenceTools.GetAllVersionInfo(ProductId);
            }

            public LicenceTools.VersionMessage VersionInfo { get; set; }
            public string InterfaceList { get; }
            public string DriverId { get; set; }

            [JsonIgnore]
            public IWelvoLio Driver { get; set; }

            public string ProductId { get; set; }

            [JsonIgnore]
            public ILCLicence Licence { get; set; }

            public string InstanceID { get; set; }

            /// <summary>
            /// Active means a licence key is set and the demo is not running; a licence in demo
            /// mode counts as inactive.
            /// </summary>
            public bool Active => Licence.Iset && !Licence.DemoActive;

            [JsonProperty("DriverRootApi")]
            public string DriverRootAPI => Driver.DriverApiUri ?? "";

            public string LoadedVersion => Driver.DriverVersion;
            public bool IsPlatformChild => Driver.IsPlatformChild;
            public string DeviceType => Driver.DeviceType;
            public string DriverPath => Driver.DriverPath;
            public int CHRoomID { get; set; }
            public int CHdriverID { get; set; }
            public string CHRoomName { get; set; }
            public string CHInstanceName { get; set; }
            public string CHMake { get; set; }
            public string CHModel { get; set; }
        }

        /// <summary>
        /// Raises LicensingChanged with the driver as sender and its product ID and licence key;
        /// the licence argument is not read.
        /// </summary>
        public static void LicenceActivated(IWelvoLio driver, ILCLicence licence)
        {
            LicensingChanged?.Invoke(driver, new LicenceUpdateEventargs { LicenceAction = LicenceAction.Activated, ProductId = driver.ProductId, LicenceKey = driver.BaseDriverSettings.LicenceKey });
        }

        /// <summary>
        /// Same as LicenceActivated, but reports the action as Deactivated.
        /// </summary>
        public static void LicenceDeActivated(IWelvoLio driver, ILCLicence licence)
        {
            LicensingChanged?.Invoke(driver, new LicenceUpdateEventargs { LicenceAction = LicenceAction.Deactivated, ProductId = driver.ProductId, LicenceKey = driver.BaseDriverSettings.LicenceKey });
        }

        /// <summary>
        /// Returns a fixed licence notice built from constant text.
        /// </summary>
        public static string GetLegalText()
        {
            var txt = "This software provided by Northwind Systems Ltd T/A NWS either by download from our website or by direct installation on your Crestron home system using the Crestron Home Setup App which downloads the software via the drivers.crestron.io Portal API. Is subject to a licence.\r\nLicenses can be purchased from our website using the links earlier in this document. By Installing this software on your Crestron home System you are accepting the Software download terms and conditions as detailed on our website www.vendor.example:\r\nPlease also see some of excerpts of our warranties and Limitations below\r\nWe warrant to you that your software programs will be supplied to you with reasonable care and skill.\r\nWe will not be liable to you in respect of any losses arising out of any event or events beyond our reasonable control.\r\nWe will not be liable to you in respect of any business losses, including (without limitation) loss of or damage to profits, income, revenue, use, production, anticipated savings, business, contracts, commercial opportunities or goodwill.\r\nWe will not be liable to you in respect of any loss or corruption of any data, database or software.\r\nWe will not be liable to you in respect of any special, indirect or consequential loss or damage.\r\nWe will endeavour, through best efforts, to maintain the software programs functionality as detailed in in the software datasheet and any bug fixes will be provided where the software falls short of reasonable acceptance tests.\r\nWhere software is providing control of 3rd party devices or reliant on 3rd party Operating systems no warranty is provided with respect to the reliability of the controlled device or changes to device protocol or indeed that of the consuming operating system.\r\nThe costs of uninstalling and reinstalling software and all commissioning, setup and testing resulting from a bug fix or free of charge upgrade are not included in the licence cost.\r\nSoftware products may be offered as products which offer extended functionality for the same device or function in the future. These may be separate, Purchasable products.\r\nPlease also note for the avoidance of doubt that these excerpts from our software download agreement are superseded by the live full document. Documentation contained in download packages may be out of date and the live document is the relevant contractual document .";
            

            return txt;
        }

        /// <summary>
        /// Prints each product, then its instances numbered from 1, with instance ID, active state
        /// and licence key.
        /// </summary>
        public static void PrintDriverstoConsole() {
            CrestronConsole.PrintLine("\r\n\nSystem Drivers:\n\r");

            foreach (var product in _products.Values)
            {
                CrestronConsole.PrintLine("Driver: {0}", product.ProductId);

                var count = 1;
                foreach (var driver in product.Instances.Values)
                {
                    CrestronConsole.PrintLine("  {0}:Driver: {1} {2} {3}", count, driver.InstanceID, driver.Active, driver.Driver.BaseDriverSettings.LicenceKey);
                    count++;
                }
            }
        }

        public static string getWebAppUrl()
        {
            var adapterId = CrestronEthernetHelper.GetAdapterdIdForSpecifiedAdapterType(EthernetAdapterType.EthernetLANAdapter);
            var address = CrestronEthernetHelper.GetEthernetParameter(CrestronEthernetHelper.ETHERNET_PARAMETER_TO_GET.GET_CURRENT_IP_ADDRESS, adapterId);
            var port = CrestronEthernetHelper.GetEthernetParameter(CrestronEthernetHelper.ETHERNET_PARAMETER_TO_GET.GET_CURRENT_PORT_NUMBER, adapterId);
            return $"http://{address}{(port == "80" ? "" : ":" + port)}/LCD/index.html";
        }
    }
}
