using System.Collections.Generic;
using WelvoLio.UiDefinitions;

namespace LC
{
    /// <summary>
    ///     A driver UI with nothing in it yet: every list empty, no hardware, licence or home page entries.
    ///     A derived class fills the lists it needs and then builds <see cref="UserInterface" />
    ///     (e.g. <c>UserInterface = new LCMainUI(this, false);</c>).
    /// </summary>
    public abstract class ABaseEmptyUI : IDriverUI
    {
        protected ABaseEmptyUI()
        {
            _mainpageElements = new List<baseControl>();
            _settingElements = new List<baseControl>();
            _licenceElements = new List<baseControl>();
            _additionalLayouts = new List<Layout>();
            _additionalActionselectors = new List<Actionselector>();
            _additionalconfirmations = new List<Confirmation>();
            _translationkeys = new List<string>();
            _translations = new List<LCTranslations>();
        }

        /// <summary>
        ///     The UI definition built from this driver UI; its GetXml() is what the host renders.
        /// </summary>
        public baseUI UserInterface { get; set; }

        public bool HardwareRequired { get; protected set; }

        public bool _licenceRequired { get; protected set; }

        public bool _homeRequired { get; protected set; }

        public List<baseControl> _mainpageElements { get; protected set; }

        public List<baseControl> _settingElements { get; protected set; }

        public List<baseControl> _licenceElements { get; protected set; }

        public List<Layout> _additionalLayouts { get; protected set; }

        public List<Actionselector> _additionalActionselectors { get; protected set; }

        public List<Confirmation> _additionalconfirmations { get; protected set; }

        public List<string> _translationkeys { get; protected set; }

        public List<LCTranslations> _translations { get; protected set; }
    }
}
