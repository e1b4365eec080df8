/*
 * Builds the panel connection section as a list of controls: a subheader, host name, user name and
 * password entries bound to UITags property keys, and a reconnect button. The button's action name
 * comes from StringDecryptor when the list is built.
 */
using System.Collections.Generic;
using WelvoLio;
using WelvoLio.UiDefinitions;

namespace VELRAZO
{
    /// <summary>
    /// The panel login entries and the reconnect button, used by the online and the offline UI.
    /// </summary>
    internal static class ConnectionControls
    {
        public static List<baseControl> Create()
        {
            // Value carries the bound property key rather than text to show, and obscure set to
            // true masks the entry, as used for the password.
            Textentry Entry(string label, string propertyKey, bool obscure) => new Textentry
            {
                Id = UIExtentions.genUniqueID(),
                Label = label,
                Value = propertyKey,
                Errortext = "",
                Obscureinput = obscure ? "true" : "false",
                Numericinputonly = "false",
                Visible = "true"
            };

            return new List<baseControl>
            {
                new Subheader
                {
                    // Ids are generated per call, so each returned list has fresh ids.
                    Id = UIExtentions.genUniqueID(),
                    Label = "Panel connection"
                },
                Entry("Host name", UITags.HOSTNAME, false),
                Entry("User name", UITags.USERNAME, false),
                Entry("Password", UITags.PASS, true),
                new Button
                {
                    Id = UIExtentions.genUniqueID(),
                    Label = "Reconnect",
                    Action = StringDecryptor.Decrypt("gcUu2aivCxSgxjfBs6Q="),
                    Visible = "true"
                }
            };
        }
    }
}
