using WelvoLio;

namespace VELRAZO
{
    /// <summary>
    /// Saved settings of the alarm panel driver.
    /// </summary>
    public class InnerExtDriverSettings : DriverSettingsBase
    {
        public InceptionDevice Device { get; set; } = new InceptionDevice();

        public IROptionSettings IROption { get; set; } = new IROptionSettings();

        public int CurrentState { get; set; }

        public string CurrentStatus { get; set; }
    }
}
