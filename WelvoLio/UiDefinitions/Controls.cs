using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace WelvoLio.UiDefinitions
{
    /// <summary>
    ///     The controls of a layout, in the order they are shown.
    /// </summary>
    [Serializable]
    [GeneratedCode("XmlSchemaClassGenerator", "2.0.97.0")]
    [XmlType("controls", Namespace = "")]
    public class Controls
    {
        [XmlElement("button", typeof(Button), Form = XmlSchemaForm.Unqualified)]
        [XmlElement("checkbox", typeof(Checkbox), Form = XmlSchemaForm.Unqualified)]
        [XmlElement("controlgroup", typeof(Controlgroup), Form = XmlSchemaForm.Unqualified)]
        [XmlElement("listbutton", typeof(Listbutton), Form = XmlSchemaForm.Unqualified)]
        [XmlElement("radialgauge", typeof(Radialgauge), Form = XmlSchemaForm.Unqualified)]
        [XmlElement("raiselowerwithtext", typeof(Raiselowerwithtext), Form = XmlSchemaForm.Unqualified)]
        [XmlElement("segmentedslider", typeof(Segmentedslider), Form = XmlSchemaForm.Unqualified)]
        [XmlElement("selectorbutton", typeof(Selectorbutton), Form = XmlSchemaForm.Unqualified)]
        [XmlElement("statusandbutton", typeof(Statusandbutton), Form = XmlSchemaForm.Unqualified)]
        [XmlElement("subheader", typeof(Subheader), Form = XmlSchemaForm.Unqualified)]
        [XmlElement("textdisplay", typeof(Textdisplay), Form = XmlSchemaForm.Unqualified)]
        [XmlElement("textentry", typeof(Textentry), Form = XmlSchemaForm.Unqualified)]
        [XmlElement("thermostat", typeof(Thermostat), Form = XmlSchemaForm.Unqualified)]
        [XmlElement("toggle", typeof(Toggle), Form = XmlSchemaForm.Unqualified)]
        public List<baseControl> _elements;

        public Controls()
        {
            _elements = new List<baseControl>();
        }
    }

    /// <summary>
    ///     A group of controls shown together (e.g. a row of buttons).
    /// </summary>
    [Serializable]
    [GeneratedCode("XmlSchemaClassGenerator", "2.0.97.0")]
    [XmlType("controlgroup", Namespace = "")]
    public class Controlgroup : baseControl
    {
        [XmlElement("button", typeof(Button), Form = XmlSchemaForm.Unqualified)]
        [XmlElement("checkbox", typeof(Checkbox), Form = XmlSchemaForm.Unqualified)]
        [XmlElement("controlgroup", typeof(Controlgroup), Form = XmlSchemaForm.Unqualified)]
        [XmlElement("listbutton", typeof(Listbutton), Form = XmlSchemaForm.Unqualified)]
        [XmlElement("radialgauge", typeof(Radialgauge), Form = XmlSchemaForm.Unqualified)]
        [XmlElement("raiselowerwithtext", typeof(Raiselowerwithtext), Form = XmlSchemaForm.Unqualified)]
        [XmlElement("segmentedslider", typeof(Segmentedslider), Form = XmlSchemaForm.Unqualified)]
        [XmlElement("selectorbutton", typeof(Selectorbutton), Form = XmlSchemaForm.Unqualified)]
        [XmlElement("statusandbutton", typeof(Statusandbutton), Form = XmlSchemaForm.Unqualified)]
        [XmlElement("subheader", typeof(Subheader), Form = XmlSchemaForm.Unqualified)]
        [XmlElement("textdisplay", typeof(Textdisplay), Form = XmlSchemaForm.Unqualified)]
        [XmlElement("textentry", typeof(Textentry), Form = XmlSchemaForm.Unqualified)]
        [XmlElement("thermostat", typeof(Thermostat), Form = XmlSchemaForm.Unqualified)]
        [XmlElement("toggle", typeof(Toggle), Form = XmlSchemaForm.Unqualified)]
        public List<baseControl> _elements;

        public Controlgroup()
        {
            _elements = new List<baseControl>();
        }

        [XmlAttribute("id", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Id { get; set; }

        [XmlAttribute("visible", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Visible { get; set; }
    }
}
