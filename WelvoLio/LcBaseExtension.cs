/*
 * Base of every extension driver. The constructor gives each instance a fresh id, a licence and
 * its own web server at ProductId/InstanceId, registers the licence, home tile, update, version,
 * feature and auth routes on it, and enters the driver in the DorriDex registry. Host writes to
 * the two debug switches and the licence key are handled here and committed, and other keys go to
 * the base class. Any licence change saves the settings as JSON, one file per product id, under a
 * lock that all instances share.
 */
using System;
using System.IO;
using System.Linq;
using Crestron.RAD.Common.Interfaces.ExtensionDevice;
using Crestron.RAD.DeviceTypes.ExtensionDevice;
using Crestron.SimplSharp;
using LC;
using Lcd.Logging.Abstractions;
using Newtonsoft.Json;

namespace WelvoLio
{
    /// <summary>
    /// The base of every extension driver: its saved settings, properties, UI, translations, logging,
    /// licence, its own web API and its entry in the driver registry.
    /// </summary>
    public abstract class LcBaseExtension : AExtensionDevice, IWelvoLio, IHomeTile
    {
        /// <summary>
        /// The driver property that takes a licence key.
        /// </summary>
        public const string LicenceKeyProperty = "LicenceKey";

        /// <summary>
        /// The user attribute that carries the id the controller's device list knows this driver by.
        /// </summary>
        public const string DriverIdAttribute = "LC_DriverID";

        /// <summary>
        /// Static because the settings file is named by ProductId only, so every instance of the
        /// same product reads and writes the same file.
        /// </summary>
        private static readonly object SettingsLock = new object();

        protected WelvoLioTranslations translationsDictionary = new WelvoLioTranslations();

        private readonly CwsServerHost _server;

        private bool _consoleDebug;

        private string _driverId;

        protected LcBaseExtension(string productId, bool isPlatformChild, string hash)
        {
            ProductId = productId;
            IsPlatformChild = isPlatformChild;
            // A new id on every construction, so each instance and each program run gets a
            // different web path; DriverIdExt uses it until the host supplies LC_DriverID.
            InstanceId = Guid.NewGuid().ToString("N");
            BaseDriverSettings = new DriverSettingsBase();
            LcdLogger = new ConsoleLcdLogger(GetType().Name);
            Licence = new Licence(this);
            // A stored key or a changed server answer writes BaseDriverSettings to the settings
            // file, and at that point it already holds the new key.
            Licence.LicenceChanged += (sender, args) => SaveDriverSettings();

            _server = new CwsServerHost(ProductId + "/" + InstanceId);
            var adapterId = CrestronEthernetHelper.GetAdapterdIdForSpecifiedAdapterType(EthernetAdapterType.EthernetLANAdapter);
            DriverApiUri = string.Format("http://{0}:{1}/cws/{2}/",
                CrestronEthernetHelper.GetEthernetParameter(CrestronEthernetHelper.ETHERNET_PARAMETER_TO_GET.GET_CURRENT_IP_ADDRESS, adapterId),
                CrestronEthernetHelper.GetEthernetParameter(CrestronEthernetHelper.ETHERNET_PARAMETER_TO_GET.GET_CURRENT_PORT_NUMBER, adapterId),
                _server.BasePath);
            // Runs after _server and Licence exist, because every route handler is built with
            // them.
            RegisterHandlers();

            DorriDex.UpdateKey(this, Licence);
            // The registry is given this driver and its licence before Init is called.
            DorriDex.Init();
        }

        #region Driver identity

        public string ProductId { get; }

        public string InstanceId { get; set; }

        public bool IsPlatformChild { get; }

        public string DeviceType => "Extension";

        public string DriverApiUri { get; }

        /// <summary>
        /// Returns the host's driver id once SetUserAttribute has received it, and InstanceId
        /// before that.
        /// </summary>
        public object DriverIdExt => _driverId ?? InstanceId;

        public string DriverPath => GetType().Assembly.Location;

        public string DriverVersion => GetType().Assembly.GetName().Version.ToString();

        public string InterfaceList => string.Join(",", GetType().GetInterfaces().Select(i => i.Name));

        public string CurrentHardwareName { get; set; }

        public DriverSettingsBase BaseDriverSettings { get; set; }

        public ILcdLogger LcdLogger { get; }

        public Licence Licence { get; }

        public FeatureCollection Features { get; private set; }

        public ABaseEmptyUI UserInterface { get; set; }

        #endregion

        /// <summary>
        /// Serves the licence, home tile, update, version, feature and auth routes of this driver.
        /// </summary>
        private void RegisterHandlers()
        {
            _server.AddRoute(new LicenceKeyUpdateHandler(this, Licence, "licence/key", "get or update the licence key", _server));
            _server.AddRoute(new LicenceStatusHandler(this, Licence, "licence/status", "licence status", _server));
            _server.AddRoute(new LicenceRefreshHandler(this, Licence, "licence/refresh", "check the licence again", _server));
            _server.AddRoute(new CheckInHandler(this, Licence, "licence/checkin", "licence check-in", _server));
            _server.AddRoute(new CheckInRawHandler(this, Licence, "licence/checkinraw", "licence check-in, raw result", _server));
            _server.AddRoute(new HardwareKeyHandler(this, Licence, "licence/hardwarekey", "hardware key of this controller", _server));
            _server.AddRoute(new HomeTileHandler(this, "hometile", "home tile state", _server));
            _server.AddRoute(new HomeTileHandler(this, "hometile/{state}", "show or hide the home tile", _server));
            _server.AddRoute(new UpdateHandler(this, "update", "update the driver", _server));
            _server.AddRoute(new VersionHandler(this, "version", "latest version", _server));
            // Features stays null until this line; its configuration routes reach the same server
            // through the ConfigApi wrapper.
            Features = new FeatureCollection(ProductId, Licence, new ConfigApi(_server), _server, this);
            // The registrar gets the server and this driver; the object itself is not kept.
            new AuthRouteRegistrar(_server, this);
        }

        public override void SetUserAttribute(string id, string value)
        {
            // UpdateKey runs after the id is stored, so DriverIdExt already returns the new id
            // when the registry is told.
            if (id == DriverIdAttribute)
            {
                _driverId = value;
                DorriDex.UpdateKey(this, Licence);
            }

            base.SetUserAttribute(id, value);
        }

        public override void Connect()
        {
            base.Connect();

            // A stored key is checked again through UpdateLicenceKey, which waits for the licence
            // server and saves the settings through LicenceChanged; with no key the registry is
            // only updated.
            if (!string.IsNullOrEmpty(BaseDriverSettings?.LicenceKey))
            {
                Licence.UpdateLicenceKey(BaseDriverSettings.LicenceKey);
            }
            else
            {
                DorriDex.UpdateKey(this, Licence);
            }
        }

        public override void Dispose()
        {
            // The server is stopped and the registry entry removed before the base class is
            // disposed.
            _server.Stop();
            DorriDex.Remove(InstanceId);
            base.Dispose();
        }

        protected override string GetUiDefinition(string uiFolderPath)
        {
            // Gives an empty definition while no UI, or no built UserInterface, is set.
            return UserInterface?.UserInterface?.GetXml() ?? string.Empty;
        }

        protected override IOperationResult SetDriverPropertyValue<T>(string propertyKey, T value)
        {
            switch (propertyKey)
            {
                // Each case matches only when the value has the expected type; a value of another
                // type falls through to the base class. A handled value is stored as a property
                // and committed.
                case DriversCommonMetadata.enableHardwareDebug when value is bool hardwareDebug:
                    OnHardwareDebugUpdated(hardwareDebug);
                    SetValueToProperty(propertyKey, hardwareDebug);
                    Commit();
                    return new OperationResult(OperationResultCode.Success);

                case DriversCommonMetadata.enableConsoleDebug when value is bool consoleDebug:
                    _consoleDebug = consoleDebug;
                    SetValueToProperty(propertyKey, consoleDebug);
                    Commit();
                    return new OperationResult(OperationResultCode.Success);

                case LicenceKeyProperty when value is string licenceKey:
                    // Blocks until the licence server answers and throws when BaseDriverSettings
                    // is null; the property is stored only after this call returns.
                    Licence.UpdateLicenceKey(licenceKey);
                    SetValueToProperty(propertyKey, licenceKey);
                    Commit();
                    return new OperationResult(OperationResultCode.Success);
            }

            return base.SetDriverPropertyValue(propertyKey, value);
        }

        /// <summary>
        /// Called when the hardware debug property changes.
        /// </summary>
        protected virtual void OnHardwareDebugUpdated(bool hardwareDebug)
        {
            DPrint("Hardware debug: " + hardwareDebug, "Debug");
        }

        public void SetHometile(bool? enable)
        {
            // Null toggles the current choice, so true becomes false, while a value sets it
            // directly. The settings are saved either way.
            BaseDriverSettings.HomeTileEnable = enable ?? !BaseDriverSettings.HomeTileEnable;
            SaveDriverSettings();
        }

        #region Properties

        public void AddStringProperty(string key, string value)
        {
            SetPropertyValue(key, value);
        }

        public void AddBoolProperty(string key, bool value)
        {
            SetPropertyValue(key, value);
        }

        public void SetValueToProperty<T>(string key, T value)
        {
            SetPropertyValue(key, value);
        }

        public void ModuleCommit()
        {
            Commit();
        }

        protected void RemoveUserAttributeCustom(string attributeId)
        {
            RemoveUserAttribute(attributeId);
        }

        #endregion

        #region Settings

        /// <summary>
        /// Only an unset variable falls back to the temp folder.
        /// </summary>
        private static string SettingsFolder =>
            Environment.GetEnvironmentVariable("WELVOLIO_SETTINGS_DIR") ?? Path.Combine(Path.GetTempPath(), "welvolio", "settings");

        /// <summary>
        /// Characters not allowed in file names are dropped, so ProductId "LC/Lights" gives
        /// "LCLights.json".
        /// </summary>
        private string SettingsFile =>
            Path.Combine(SettingsFolder, string.Concat(ProductId.Split(Path.GetInvalidFileNameChars())) + ".json");

        /// <summary>
        /// Returns the saved settings as the type of the current settings, or null when none are saved.
        /// </summary>
        protected object GetDriverSettings()
        {
            lock (SettingsLock)
            {
                if (!File.Exists(SettingsFile))
                    return null;

                // Reads into the runtime type of BaseDriverSettings so a derived settings class
                // keeps its extra fields; BaseDriverSettings must not be null here.
                return JsonConvert.DeserializeObject(File.ReadAllText(SettingsFile), BaseDriverSettings.GetType());
            }
        }

        protected void SaveDriverSettings()
        {
            SaveDriverSettings(BaseDriverSettings);
        }

        protected void SaveDriverSettings(DriverSettingsBase settings)
        {
            lock (SettingsLock)
            {
                Directory.CreateDirectory(SettingsFolder);
                // Replaces the whole file with the indented JSON of the given settings.
                File.WriteAllText(SettingsFile, JsonConvert.SerializeObject(settings, Formatting.Indented));
            }
        }

        #endregion

        /// <summary>
        /// Prints a debug line when console debug is on.
        /// </summary>
        public void DPrint(string message, string category)
        {
            // Stays off until the console debug property is set to true.
            if (_consoleDebug)
            {
                CrestronConsole.PrintLine("[{0}] {1} {2}", GetType().Name, category, message);
            }
        }
    }
}
