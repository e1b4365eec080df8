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
            return new List<baseControl>
            {
                new Subheader
                {
                    Id = UIExtentions.genUniqueID(),
                    Label = "Panel connection"
                },
                new Textentry
                {
                    Id = UIExtentions.genUniqueID(),
                    Label = "Host name",
                    Value = UITags.HOSTNAME,
                    Errortext = "",
                    Obscureinput = "false",
                    Numericinputonly = "false",
                    Visible = "true"
                },
                new Textentry
                {
                    Id = UIExtentions.genUniqueID(),
                    Label = "User name",
                    Value = UITags.USERNAME,
                    Errortext = "",
                    Obscureinput = "false",
                    Numericinputonly = "false",
                    Visible = "true"
                },
                new Textentry
                {
                    Id = UIExtentions.genUniqueID(),
                    Label = "Password",
                    Value = UITags.PASS,
                    Errortext = "",
                    Obscureinput = "true",
                    Numericinputonly = "false",
                    Visible = "true"
                },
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
