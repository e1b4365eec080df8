using Crestron.SimplSharp;

namespace WelvoLio
{
    public static class DriversCommonMetadata
    { 
        public const int UIRefreshThrottle = 10;
        public const int StartupDelayBeforeEvents = 30000;
        public const int StartupDelayBeforeWebappVerify = 30000;
        public const string LanguagePageId = "LanguagePageId";
        public const string TranslationCmdReset = @"TranslationCmdReset";
        public const string FeaturesButtonIcon = @"icLocksGroupOnDisabled";
        public const string LicenceButtonIcon = @"icSecurityOn";
        public const string LanguageButtonIcon = @"icGenericDeviceOff";
        public const string FeatureUnlockedIcon = @"icLocksOff";
        public const string FeatureLockedIcon = @"icLocksUnknownDisabled"; 
        public const string TileText = @"tileStatus";
        public const string Tileicon = @"tileIcon";
        public const string Tilecommand = @"tilecommand";
        public const string LCDDriverNotSet = @"LCDDriverNotSet";
        public const string AdditionalLanguagesVisible = @"AdditionalLanguagesVisible";

        public const string enableHardwareDebug = @"enableHardwareDebug";
        public const string enableConsoleDebug = @"enableConsoleDebug";
        public const string enableFileDebug = @"enableFileDebug";

        public const string appJsonMimeType = "application/json";
        public const string Json = "application/json";
        public const string LCLogLightKeyword = "[LC] ";
        public const string oauthbase = "oauth/";
        public const string OAuthquerystring = "callback{0}";
    }
    
    /// <summary>
    /// IDeviceSettings
    /// </summary>
    public interface IDeviceSettings
    {
        /// <summary>
        /// Gets or Sets DeviceDefinition of the driver. <see cref="WelvoLio.DeviceSettings"/>
        /// </summary>
        DeviceSettings Device { get; set; }
    }
    /// <summary>
    /// this provides the common platform contracts between all devices, so we get standard integrations
    /// to platform with every device, and can track the driver on platform.
    /// </summary>
    public interface IDriverContext
    {
        /// <summary>
        /// identifies this instance of the driver
        /// </summary>
        string InstanceId { get; set; }
    }
    public interface IHomeTile
    {
        void SetHometile(bool? enable);
    }
}
