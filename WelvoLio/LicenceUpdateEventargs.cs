using System;

namespace WelvoLio
{
    public enum LicenceAction
    {
        Activated,
        Deactivated
    }

    /// <summary>
    /// Carried by DorriDex.LicensingChanged when a driver's licence is activated or deactivated.
    /// </summary>
    public class LicenceUpdateEventargs : EventArgs
    {
        public LicenceAction LicenceAction { get; set; }
        public string ProductId { get; set; }
        public string LicenceKey { get; set; }
    }
}
