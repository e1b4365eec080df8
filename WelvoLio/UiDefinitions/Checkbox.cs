using System;
using System.CodeDom.Compiler;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace WelvoLio.UiDefinitions
{
    [Serializable]
    [GeneratedCode("XmlSchemaClassGenerator", "2.0.97.0")]
    [XmlType("checkbox", Namespace = "")]
    public class Checkbox : baseControl
    {
        [XmlAttribute("id", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Id { get; set; }

        [XmlAttribute("label", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Label { get; set; }

        [XmlAttribute("secondarylabel", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Secondarylabel { get; set; }

        [XmlAttribute("value", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Value { get; set; }

        [XmlAttribute("visible", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Visible { get; set; }

        [XmlAttribute("enabled", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Enabled { get; set; }
    }
}
