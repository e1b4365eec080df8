using System;
using System.CodeDom.Compiler;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace WelvoLio.UiDefinitions
{
    [Serializable]
    [GeneratedCode("XmlSchemaClassGenerator", "2.0.97.0")]
    [XmlType("textentry", Namespace = "")]
    public class Textentry : baseControl
    {
        [XmlAttribute("id", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Id { get; set; }

        [XmlAttribute("label", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Label { get; set; }

        [XmlAttribute("value", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Value { get; set; }

        [XmlAttribute("errortext", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Errortext { get; set; }

        [XmlAttribute("obscureinput", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Obscureinput { get; set; }

        [XmlAttribute("numericinputonly", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Numericinputonly { get; set; }

        [XmlAttribute("visible", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Visible { get; set; }

        [XmlAttribute("enabled", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Enabled { get; set; }
    }
}
