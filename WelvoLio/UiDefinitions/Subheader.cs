using System;
using System.CodeDom.Compiler;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace WelvoLio.UiDefinitions
{
    [Serializable]
    [GeneratedCode("XmlSchemaClassGenerator", "2.0.97.0")]
    [XmlType("subheader")]
    public class Subheader : baseControl
    {
        [XmlAttribute("id", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Id { get; set; }

        [XmlAttribute("label", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Label { get; set; }

        [XmlAttribute("visible", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Visible { get; set; }
    }
}
