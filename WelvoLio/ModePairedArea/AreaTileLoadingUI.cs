/*
 * Builds a placeholder UI for an area tile. The constructor adds one button with a freshly
 * generated id, the area tile label and a fixed icon to the main page elements, then wraps this
 * instance in an LCMainUI.
 */
using Crestron.SimplSharp;
using LC;
using WelvoLio;
using WelvoLio.UiDefinitions;

namespace ModePairedArea
{
    /// <summary>
    /// loading tile for an area, with a single button.
    /// </summary>
    public class AreaTileLoadingUI : ABaseEmptyUI
    {
        public AreaTileLoadingUI()
        {
            _mainpageElements.Add(new Button
            {
                Id = UIExtentions.genUniqueID(),
                Label = LCExtensionErrorStrings.areatileName,
                Icon = StringDecryptor.Decrypt("vMcPxa2jCxun")

            });
           
            UserInterface = new LCMainUI(this, false);
        }
    }
}
