using System;
using System.CodeDom.Compiler;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace WelvoLio.UiDefinitions
{
    [Serializable]
    [GeneratedCode("XmlSchemaClassGenerator", "2.0.97.0")]
    [XmlType("statusandbutton", Namespace = "")]
    public class Statusandbutton : baseControl
    {
        [XmlAttribute("id", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Id { get; set; }

        [XmlAttribute("label", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Label { get; set; }

        [XmlAttribute("status", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Status { get; set; }

        [XmlAttribute("buttonlabel", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Buttonlabel { get; set; }

        [XmlAttribute("buttonaction", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Buttonaction { get; set; }

        [XmlAttribute("navigation", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Navigation { get; set; }

        [XmlAttribute("actionparameters", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Actionparameters { get; set; }

        [XmlAttribute("navigationparameters", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Navigationparameters { get; set; }

        [XmlAttribute("statusicon", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Statusicon { get; set; }

        [XmlAttribute("visible", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Visible { get; set; }

        [XmlAttribute("enabled", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Enabled { get; set; }
    }
}
