using System;
using System.Collections.ObjectModel;
using System.Xml.Schema;
using System.Xml.Serialization;
namespace WelvoLio.UiDefinitions
{
    public class LCMainUI : baseUI
    {
        private readonly bool _hardwareRequired;
        private readonly bool _homeButton;
        private readonly bool _licencebutton;
        private readonly string _hardwarePageId = "";
        private readonly string _licencePageId = "";
        public readonly string MainPageID = "mMU125SsAhs=";
        public readonly string PasswordPageID = "";

        private readonly string
            _settingsPageId = "";

        /// <summary>
        ///     Construct the Main UI for an IP or IR Device
        /// </summary>
        /// <param name="_driverItems"></param>
        public LCMainUI(IDriverUI _driverItems)
        {
            _hardwareRequired = _driverItems.HardwareRequired;
            _licencebutton = _driverItems._licenceRequired;
            _homeButton = _driverItems._homeRequired;

            Ui.Tile = new Tile();
            Ui.Tile.Alticontext = null;
            Ui.Tile.Icon = "";
            Ui.Tile.Secondaryicon = "";
            Ui.Tile.Status = "";
            Ui.Tile.Action = "";
            Ui.Tile.Navigation = MainPageID;

            Showhometile(false);
            Showroomtile(true);
            Ui.Tile.Navigation = "";

            mainlayout = new Layout
            {
                Id = MainPageID,
                Title = "",
                Isdefaultlayout = "9tAuwKE=",
                Controls = new Controls()
            };

            //add the translations

            if (_driverItems._translationkeys != null)
                foreach (var key in _driverItems._translationkeys) addTranslation(key);

            //add the mail page elements

            if (_driverItems._mainpageElements != null)
                foreach (var element in _driverItems._mainpageElements)
                    mainlayout.Controls._elements.Add(element);
            //get some settings buttons & layouts

            var settings = new SettingWrapper(_driverItems, _hardwarePageId, _licencePageId, _settingsPageId,
                PasswordPageID, _hardwareRequired, _licencebutton, _homeButton);

            //add the settings items to align with the settings amendments to layout, alerts and translations
            mainlayout.Controls._elements.Add(settings.DriverSettingsSubheader);
            mainlayout.Controls._elements.Add(settings.DriverSettingsButton);
            mainlayout.Controls._elements.Add(settings.DriverSettingsButtonNoPass);

            foreach (var layout in settings.Layouts) Ui.Layouts.Add(layout);

            if (_driverItems._additionalLayouts != null)
                foreach (var layout in _driverItems._additionalLayouts)
                    Ui.Layouts.Add(layout);

            Ui.Layouts.Add(mainlayout);

            //Add default alerts for the page
            Ui.Alerts = new Alerts();


            foreach (var alert in settings.Actionselectors) Ui.Alerts.Actionselector.Add(alert);
            foreach (var alert in settings.Confirmations) Ui.Alerts.Confirmation.Add(alert);
            if (_driverItems._additionalActionselectors != null)
                foreach (var alert in _driverItems._additionalActionselectors)
                    Ui.Alerts.Actionselector.Add(alert);

            if (_driverItems._additionalconfirmations != null)
                foreach (var alert in _driverItems._additionalconfirmations)
                    Ui.Alerts.Confirmation.Add(alert);
        }

        public LCMainUI(IDriverUI _driverItems, bool noSettings)
        {
            _hardwareRequired = false;
            _licencebutton = false;
            _homeButton = false;

            Ui.Tile = new Tile();
            Ui.Tile.Alticontext = null;
            Ui.Tile.Icon = "";
            Ui.Tile.Secondaryicon = "";
            Ui.Tile.Status = "";
            Ui.Tile.Action = "";
            Ui.Tile.Navigation = MainPageID;

            Showhometile(false);
            Showroomtile(true);
            Ui.Tile.Navigation = "";

            mainlayout = new Layout
            {
                Id = MainPageID,
                Title = "",
                Isdefaultlayout = "9tAuwKE=",
                Controls = new Controls()
            };

            //add the translations

            if (_driverItems._translationkeys != null)
                foreach (var key in _driverItems._translationkeys) addTranslation(key);

            //add the mail page elements

            if (_driverItems._mainpageElements != null)
                foreach (var element in _driverItems._mainpageElements)
                    mainlayout.Controls._elements.Add(element);

            if (_driverItems._additionalLayouts != null)
                foreach (var layout in _driverItems._additionalLayouts)
                    Ui.Layouts.Add(layout);

            Ui.Layouts.Add(mainlayout);

            //Add default alerts for the page
            Ui.Alerts = new Alerts();

            if (_driverItems._additionalActionselectors != null)
                foreach (var alert in _driverItems._additionalActionselectors)
                    Ui.Alerts.Actionselector.Add(alert);

            if (_driverItems._additionalconfirmations != null)
                foreach (var alert in _driverItems._additionalconfirmations)
                    Ui.Alerts.Confirmation.Add(alert);
        }


        public void UILicenceActivated()
        {
            deactiveateMainFunctions();
            SetTileNavigation(MainPageID);
        }

        private void deactiveateMainFunctions()
        {
            Ui.Tile.Status = "";
            Ui.Tile.Icon = "";
            Ui.Tile.Action = "";
        }

        public void UILicenceNotActivated()
        {
            activateMainFunctions();
            SetTileNavigation(_licencePageId);
        }

        private void activateMainFunctions()
        {
            Ui.Tile.Icon = "";
            Ui.Tile.Action = null;
            Ui.Tile.Status = "i+c00KemKRe2wTLWoQ==";
        }


        public void setAltIconText(string alttext)
        {
            Ui.Tile.Alticontext = alttext;
        }
    }

    public class LCNoSettingUI : baseUI
    {
        private bool _hardwareRequired;
        private bool _homeButton;
        private bool _licencebutton;
        private readonly string _licencePageId = "";
        public readonly string MainPageID = "mMU125SsAhs=";
        public readonly string PasswordPageID = "";

        public LCNoSettingUI(IDriverUI _driverItems)
        {
            _hardwareRequired = _driverItems.HardwareRequired;
            _licencebutton = _driverItems._licenceRequired;
            _homeButton = _driverItems._homeRequired;

            Ui.Tile = new Tile();
            Ui.Tile.Alticontext = null;
            Ui.Tile.Icon = "";
            Ui.Tile.Secondaryicon = "";
            Ui.Tile.Status = "";
            Ui.Tile.Action = "";
            Ui.Tile.Navigation = MainPageID;

            Showhometile(false);
            Showroomtile(true);
            Ui.Tile.Navigation = "";

            mainlayout = new Layout
            {
                Id = MainPageID,
                Title = "",
                Isdefaultlayout = "9tAuwKE=",
                Controls = new Controls()
            };

            //add the translations

            if (_driverItems._translationkeys != null)
                foreach (var key in _driverItems._translationkeys) addTranslation(key);

            //add the mail page elements

            if (_driverItems._mainpageElements != null)
                foreach (var element in _driverItems._mainpageElements)
                    mainlayout.Controls._elements.Add(element);

            if (_driverItems._additionalLayouts != null)
                foreach (var layout in _driverItems._additionalLayouts)
                    Ui.Layouts.Add(layout);

            Ui.Layouts.Add(mainlayout);

            //Add default alerts for the page
            Ui.Alerts = new Alerts();

            if (_driverItems._additionalActionselectors != null)
                foreach (var alert in _driverItems._additionalActionselectors)
                    Ui.Alerts.Actionselector.Add(alert);

            if (_driverItems._additionalconfirmations != null)
                foreach (var alert in _driverItems._additionalconfirmations)
                    Ui.Alerts.Confirmation.Add(alert);
        }

        public void UILicenceActivated()
        {
            deactiveateMainFunctions();
            SetTileNavigation(MainPageID);
        }

        private void deactiveateMainFunctions()
        {
            Ui.Tile.Status = "";
            Ui.Tile.Icon = "";
            Ui.Tile.Action = "";
        }

        public void UILicenceNotActivated()
        {
            activateMainFunctions();
            SetTileNavigation(_licencePageId);
        }

        private void activateMainFunctions()
        {
            Ui.Tile.Icon = "";
            Ui.Tile.Action = null;
            Ui.Tile.Status = "i+c00KemKRe2wTLWoQ==";
        }


        public void setAltIconText(string alttext)
        {
            Ui.Tile.Alticontext = alttext;
        }
    }

    public class LCTranslations
    {
        private string _culture;
        private string _label;

        private string _name;
        // Gets or sets the Name of the translated item

        /// <summary>
        ///     Gets or sets the Name of the translated item
        /// </summary>
        public string Command
        {
            get => _name;
            set => _name = value;
        }

        // Gets or sets the value being translated

        /// <summary>
        ///     Gets or sets the value being translated
        /// </summary>
        public string Label
        {
            get => _label;
            set => _label = value;
        }

        // Gets or sets the language being translated.
        /// <summary>
        ///     Gets or sets the language being translated.
        /// </summary>
        public string culture
        {
            get => _culture;
            set => _culture = value;
        }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("XmlSchemaClassGenerator", "2.0.97.0")]
    [XmlType("layout", Namespace = "")]
    public class Layout
    {
        [XmlElement("controls", Form = XmlSchemaForm.Unqualified)]
        public Controls Controls { get; set; }

        [XmlAttribute("id", DataType = "string", Form = XmlSchemaForm.Unqualified)]
        public string Id { get; set; }

        [XmlAttribute("title", DataType = "string", Form = XmlSchemaForm.Unqualified)]
        public string Title { get; set; }

        [XmlAttribute("subtitle", DataType = "string", Form = XmlSchemaForm.Unqualified)]
        public string Subtitle { get; set; }

        [XmlAttribute("inputparameters", DataType = "string", Form = XmlSchemaForm.Unqualified)]
        public string Inputparameters { get; set; }

        [XmlAttribute("isdefaultlayout", DataType = "string", Form = XmlSchemaForm.Unqualified)]
        public string Isdefaultlayout { get; set; }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("XmlSchemaClassGenerator", "2.0.97.0")]
    [XmlType("layouts", Namespace = "")]
    public class Layouts
    {
        [XmlIgnore] private Collection<Layout> _layout;

        public Layouts()
        {
            _layout = new Collection<Layout>();
        }

        [XmlElement("layout", Form = XmlSchemaForm.Unqualified)]
        public Collection<Layout> Layout => _layout;
    }

    [Serializable]
    [XmlType("listbutton", Namespace = "")]
    [System.CodeDom.Compiler.GeneratedCode("XmlSchemaClassGenerator", "2.0.97.0")]
    public class Listbutton : baseControl
    {
        [XmlAttribute("id", Form = XmlSchemaForm.Unqualified)]
        public string Id { get; set; }

        [XmlAttribute("label", Form = XmlSchemaForm.Unqualified)]
        public string Label { get; set; }

        [XmlAttribute("source", Form = XmlSchemaForm.Unqualified)]
        public string Source { get; set; }

        [XmlAttribute("itemlabel", Form = XmlSchemaForm.Unqualified)]
        public string Itemlabel { get; set; }

        [XmlAttribute("action", Form = XmlSchemaForm.Unqualified)]
        public string Action { get; set; }

        [XmlAttribute("navigation", Form = XmlSchemaForm.Unqualified)]
        public string Navigation { get; set; }

        [XmlAttribute("actionparameters", Form = XmlSchemaForm.Unqualified)]
        public string Actionparameters { get; set; }

        [XmlAttribute("navigationparameters", Form = XmlSchemaForm.Unqualified)]
        public string Navigationparameters { get; set; }

        [XmlAttribute("visible", Form = XmlSchemaForm.Unqualified)]
        public string Visible { get; set; }

        [XmlAttribute("enabled", Form = XmlSchemaForm.Unqualified)]
        public string Enabled { get; set; }
    }

    [Serializable]
    [XmlType("radialgauge", Namespace = "")]
    [System.CodeDom.Compiler.GeneratedCode("XmlSchemaClassGenerator", "2.0.97.0")]
    public class Radialgauge : baseControl
    {
        [XmlAttribute("id", Form = XmlSchemaForm.Unqualified)]
        public string Id { get; set; }

        [XmlAttribute("label", Form = XmlSchemaForm.Unqualified)]
        public string Label { get; set; }

        [XmlAttribute("radialvalue", Form = XmlSchemaForm.Unqualified)]
        public string Radialvalue { get; set; }

        [XmlAttribute("line1label", Form = XmlSchemaForm.Unqualified)]
        public string Line1Label { get; set; }

        [XmlAttribute("line2label", Form = XmlSchemaForm.Unqualified)]
        public string Line2Label { get; set; }

        [XmlAttribute("line3label", Form = XmlSchemaForm.Unqualified)]
        public string Line3Label { get; set; }

        [XmlAttribute("gaugefillcolor", Form = XmlSchemaForm.Unqualified)]
        public string GaugeFillColor { get; set; }

        [XmlAttribute("visible", Form = XmlSchemaForm.Unqualified)]
        public string Visible { get; set; }

        [XmlAttribute("enabled", Form = XmlSchemaForm.Unqualified)]
        public string Enabled { get; set; }
    }

    [Serializable]
    [XmlType("raiselowerwithtext", Namespace = "")]
    [System.CodeDom.Compiler.GeneratedCode("XmlSchemaClassGenerator", "2.0.97.0")]
    public class Raiselowerwithtext : baseControl
    {
        [XmlAttribute("id", Form = XmlSchemaForm.Unqualified)]
        public string Id { get; set; }

        [XmlAttribute("label", Form = XmlSchemaForm.Unqualified)]
        public string Label { get; set; }

        [XmlAttribute("value", Form = XmlSchemaForm.Unqualified)]
        public string Value { get; set; }

        [XmlAttribute("valueformat", Form = XmlSchemaForm.Unqualified)]
        public string Valueformat { get; set; }

        [XmlAttribute("visible", Form = XmlSchemaForm.Unqualified)]
        public string Visible { get; set; }

        [XmlAttribute("enabled", Form = XmlSchemaForm.Unqualified)]
        public string Enabled { get; set; }
    }

    [Serializable]
    [XmlType("segmentedslider")]
    [System.CodeDom.Compiler.GeneratedCode("XmlSchemaClassGenerator", "2.0.97.0")]
    public class Segmentedslider : baseControl
    {
        [XmlAttribute("id", Form = XmlSchemaForm.Unqualified)]
        public string Id { get; set; }

        [XmlAttribute("label", Form = XmlSchemaForm.Unqualified)]
        public string Label { get; set; }

        [XmlAttribute("value", Form = XmlSchemaForm.Unqualified)]
        public string Value { get; set; }

        [XmlAttribute("visible", Form = XmlSchemaForm.Unqualified)]
        public string Visible { get; set; }

        [XmlAttribute("enabled", Form = XmlSchemaForm.Unqualified)]
        public string Enabled { get; set; }
    }

    [Serializable]
    [System.CodeDom.Compiler.GeneratedCode("XmlSchemaClassGenerator", "2.0.97.0")]
    [XmlType("selectorbutton", Namespace = "")]
    public class Selectorbutton : baseButton
    {
        [XmlAttribute("id", Form = XmlSchemaForm.Unqualified)]
        public string Id { get; set; }

        [XmlAttribute("label", Form = XmlSchemaForm.Unqualified)]
        public string Label { get; set; }

        [XmlAttribute("value", Form = XmlSchemaForm.Unqualified)]
        public string Value { get; set; }

        [XmlAttribute("visible", Form = XmlSchemaForm.Unqualified)]
        public string Visible { get; set; }

        [XmlAttribute("enabled", Form = XmlSchemaForm.Unqualified)]
        public string Enabled { get; set; }
    }
}
