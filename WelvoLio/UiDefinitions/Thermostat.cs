using System;
using System.CodeDom.Compiler;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace WelvoLio.UiDefinitions
{
    [Serializable]
    [GeneratedCode("XmlSchemaClassGenerator", "2.0.97.0")]
    [XmlType("thermostat", Namespace = "")]
    public class Thermostat : baseControl
    {
        [XmlAttribute("id", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Id { get; set; }

        [XmlAttribute("toplefticon", Form = XmlSchemaForm.Unqualified)]
        public string Toplefticon { get; set; }

        [XmlAttribute("title", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Title { get; set; }

        [XmlAttribute("setpointheat", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Setpointheat { get; set; }

        [XmlAttribute("setpointcool", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Setpointcool { get; set; }

        [XmlAttribute("setpointauto", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Setpointauto { get; set; }

        [XmlAttribute("heatmodeenabled", Form = XmlSchemaForm.Unqualified)]
        public string Heatmodeenabled { get; set; }

        [XmlAttribute("coolmodeenabled", Form = XmlSchemaForm.Unqualified)]
        public string Coolmodeenabled { get; set; }

        [XmlAttribute("automodeenabled", Form = XmlSchemaForm.Unqualified)]
        public string Automodeenabled { get; set; }

        [XmlAttribute("modeicon", Form = XmlSchemaForm.Unqualified)]
        public string Modeicon { get; set; }

        [XmlAttribute("currenttemperature", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Currenttemperature { get; set; }

        [XmlAttribute("currenttemperaturelabel", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Currenttemperaturelabel { get; set; }

        [XmlAttribute("temperatureunits", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Temperatureunits { get; set; }

        [XmlAttribute("visible", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Visible { get; set; }

        [XmlAttribute("enabled", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Enabled { get; set; }
    }
}
