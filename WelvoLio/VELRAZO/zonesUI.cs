using InnerRangeHardware.Entity;
using WelvoLio;
using WelvoLio.UiDefinitions;

namespace VELRAZO
{
    /// <summary>
    /// One area of the panel in the online UI: a button that selects the area.
    /// </summary>
    public class zonesUI
    {
        public zonesUI(EntityInfo info)
        {
            Entry = new Listbutton
            {
                Id = UIExtentions.genUniqueID(),
                Label = info.Name,
                Action = StringDecryptor.Decrypt("hsEo9LaoBA=="),
                Actionparameters = info.Id,
                Visible = "true"
            };
        }

        /// <summary>
        /// The control for the main page.
        /// </summary>
        public Listbutton Entry { get; }
    }
}
