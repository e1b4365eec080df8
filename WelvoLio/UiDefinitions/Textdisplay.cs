using System;
using System.CodeDom.Compiler;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace WelvoLio.UiDefinitions
{
    [Serializable]
    [GeneratedCode("XmlSchemaClassGenerator", "2.0.97.0")]
    [XmlType("textdisplay", Namespace = "")]
    public class Textdisplay : baseControl
    {
        [XmlAttribute("id", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Id { get; set; }

        [XmlAttribute("title", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Title { get; set; }

        [XmlAttribute("line1label", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Line1Label { get; set; }

        [XmlAttribute("line2label", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Line2Label { get; set; }

        [XmlAttribute("line3label", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Line3Label { get; set; }

        [XmlAttribute("visible", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Visible { get; set; }
        [XmlAttribute("enable", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Enable { get; set; }
    }
}
