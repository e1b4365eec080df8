using System;
using System.CodeDom.Compiler;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace WelvoLio.UiDefinitions
{
    [Serializable]
    [GeneratedCode("XmlSchemaClassGenerator", "2.0.97.0")]
    [XmlType("tile", Namespace = "")]
    public class Tile
    {
        [XmlAttribute("icon", Form = XmlSchemaForm.Unqualified)]
        public string Icon { get; set; }

        [XmlAttribute("secondaryicon", Form = XmlSchemaForm.Unqualified)]
        public string Secondaryicon { get; set; }

        [XmlAttribute("alticontext", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Alticontext { get; set; }

        [XmlAttribute("status", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Status { get; set; }

        [XmlAttribute("action", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Action { get; set; }

        [XmlAttribute("showinhomepage", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Showinhomepage { get; set; }

        [XmlAttribute("showinroompage", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Showinroompage { get; set; }

        [XmlAttribute("navigation", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Navigation { get; set; }
    }
}
