using System;
using System.CodeDom.Compiler;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace WelvoLio.UiDefinitions
{
    [Serializable]
    [GeneratedCode("XmlSchemaClassGenerator", "2.0.97.0")]
    [XmlType("button", Namespace = "")]
    public class Button : baseControl
    {
        [XmlAttribute("id", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Id { get; set; }

        [XmlAttribute("label", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Label { get; set; }

        [XmlAttribute("icon", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Icon { get; set; }

        [XmlAttribute("action", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Action { get; set; }

        [XmlAttribute("navigation", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Navigation { get; set; }

        [XmlAttribute("actionparameters", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Actionparameters { get; set; }

        [XmlAttribute("navigationparameters", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Navigationparameters { get; set; }

        [XmlAttribute("visible", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Visible { get; set; }

        [XmlAttribute("enabled", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Enabled { get; set; }
    }
}
