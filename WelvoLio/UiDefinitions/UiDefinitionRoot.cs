using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace WelvoLio.UiDefinitions
{
    /// <summary>
    ///     Root of the UI definition the host renders: the tile, the layouts (pages) and the alerts.
    /// </summary>
    [Serializable]
    [GeneratedCode("XmlSchemaClassGenerator", "2.0.97.0")]
    [XmlType("uidefinition", Namespace = "")]
    [XmlRoot("uidefinition", Namespace = "")]
    public class UiDefinitionRoot
    {
        [XmlIgnore] private readonly List<Layout> _layouts;

        public UiDefinitionRoot()
        {
            _layouts = new List<Layout>();
        }

        [XmlElement("tile", Form = XmlSchemaForm.Unqualified)]
        public Tile Tile { get; set; }

        [XmlArray("layouts", Form = XmlSchemaForm.Unqualified)]
        [XmlArrayItem("layout", Form = XmlSchemaForm.Unqualified)]
        public List<Layout> Layouts => _layouts;

        [XmlElement("alerts", Form = XmlSchemaForm.Unqualified)]
        public Alerts Alerts { get; set; }
    }
}
