namespace WelvoLio
{
    /// <summary>
    /// The contract every extension driver gives the framework's web handlers and the driver registry.
    /// </summary>
    public interface IWelvoLio : IDriverContext
    {
        DriverSettingsBase BaseDriverSettings { get; }

        string ProductId { get; }

        string DeviceType { get; }

        string DriverApiUri { get; }

        object DriverIdExt { get; }

        string DriverPath { get; }

        string DriverVersion { get; }

        string InterfaceList { get; }

        bool IsPlatformChild { get; }
    }

    /// <summary>
    /// The settings every driver saves: its licence key, its one-time unique id and the home tile choice.
    /// </summary>
    public class DriverSettingsBase
    {
        public string LicenceKey { get; set; }

        public string UniqueID { get; set; }

        public bool HomeTileEnable { get; set; }
    }
}

namespace WelvoLio
{
    /// <summary>
    /// The device definition a driver's settings hold (see <see cref="IDeviceSettings"/>).
    /// </summary>
    public class DeviceSettings
    {
    }
}
