using System.Collections.Generic;

namespace WelvoLio.UiDefinitions
{
    /// <summary>
    ///     What a driver hands to <see cref="LCMainUI" /> / <see cref="LCNoSettingUI" /> to build its UI definition.
    /// </summary>
    public interface IDriverUI
    {
        /// <summary>Adds the hardware status page and its button to the settings.</summary>
        bool HardwareRequired { get; }

        /// <summary>Adds the licensing button to the settings.</summary>
        bool _licenceRequired { get; }

        /// <summary>Adds the home page selection to the settings.</summary>
        bool _homeRequired { get; }

        /// <summary>Controls of the main page.</summary>
        List<baseControl> _mainpageElements { get; }

        /// <summary>Controls added to the driver settings page.</summary>
        List<baseControl> _settingElements { get; }

        /// <summary>Controls added to the driver settings page after the licensing entry.</summary>
        List<baseControl> _licenceElements { get; }

        /// <summary>Pages beside the main page.</summary>
        List<Layout> _additionalLayouts { get; }

        List<Actionselector> _additionalActionselectors { get; }

        List<Confirmation> _additionalconfirmations { get; }

        /// <summary>Translation keys the UI uses.</summary>
        List<string> _translationkeys { get; }

        /// <summary>Languages offered on the driver language page.</summary>
        List<LCTranslations> _translations { get; }
    }
}
