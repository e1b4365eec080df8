/*
 * Builds the UI shown when the panel cannot be reached. It contains a status display bound to the
 * same text tags as the online UI, a notice built once from the configured address, and the shared
 * connection controls on both the main page and the settings page. It then wraps itself in an
 * LCMainUI.
 */
using LC;
using WelvoLio;
using WelvoLio.UiDefinitions;

namespace VELRAZO
{
    /// <summary>
    /// UI of the alarm panel driver while the panel cannot be reached: the error lines and the login entries.
    /// </summary>
    public class ZalnonexuiOffline : ABaseEmptyUI
    {
        public ZalnonexuiOffline(InnerExtDriverSettings settings, ZALNONEX driver)
        {
            _mainpageElements.Add(new Textdisplay
            {
                Id = UIExtentions.genUniqueID(),
                Title = UITags.CONNECTIONTYPE,
                Line1Label = UITags.TEXTLINE1,
                Line2Label = UITags.TEXTLINE2,
                Line3Label = UITags.TEXTLINE3,
                Visible = "true"
            });

            // The only line fixed at construction: null settings or an empty IpAddress give the
            // "No panel address set" text; otherwise the address is appended to "Panel address: ".
            _mainpageElements.Add(new Textdisplay
            {
                Id = UIExtentions.genUniqueID(),
                Title = "Panel not reachable",
                Line1Label = string.IsNullOrEmpty(settings?.Device?.IpAddress) ? "No panel address set" : "Panel address: " + settings.Device.IpAddress,
                Line2Label = "Check the host name, user name and password, then press Reconnect",
                Visible = "true"
            });

            _mainpageElements.AddRange(ConnectionControls.Create());

            _settingElements.AddRange(ConnectionControls.Create());

            UserInterface = new LCMainUI(this);
        }
    }
}
