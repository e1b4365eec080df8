using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace WelvoLio.UiDefinitions
{
    /// <summary>
    ///     The pop-ups a UI definition can raise: action selectors and confirmations.
    /// </summary>
    [Serializable]
    [GeneratedCode("XmlSchemaClassGenerator", "2.0.97.0")]
    [XmlType("alerts", Namespace = "")]
    public class Alerts
    {
        [XmlIgnore] private readonly List<Actionselector> _actionselector;

        [XmlIgnore] private readonly List<Confirmation> _confirmation;

        public Alerts()
        {
            _actionselector = new List<Actionselector>();
            _confirmation = new List<Confirmation>();
        }

        [XmlElement("actionselector", Form = XmlSchemaForm.Unqualified)]
        public List<Actionselector> Actionselector => _actionselector;

        [XmlElement("confirmation", Form = XmlSchemaForm.Unqualified)]
        public List<Confirmation> Confirmation => _confirmation;
    }

    /// <summary>
    ///     A yes/no question; the proceed button sends <see cref="Proceedaction" />.
    /// </summary>
    [Serializable]
    [GeneratedCode("XmlSchemaClassGenerator", "2.0.97.0")]
    [XmlType("confirmation", Namespace = "")]
    public class Confirmation
    {
        [XmlAttribute("id", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Id { get; set; }

        [XmlAttribute("messagelabel", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Messagelabel { get; set; }

        [XmlAttribute("cancelbuttonlabel", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Cancelbuttonlabel { get; set; }

        [XmlAttribute("proceedbuttonlabel", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Proceedbuttonlabel { get; set; }

        [XmlAttribute("proceedaction", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Proceedaction { get; set; }
    }

    /// <summary>
    ///     A pop-up list of actions to choose from, each one a button.
    /// </summary>
    [Serializable]
    [GeneratedCode("XmlSchemaClassGenerator", "2.0.97.0")]
    [XmlType("actionselector", Namespace = "")]
    public class Actionselector
    {
        [XmlIgnore] private readonly List<Button> _button;

        public Actionselector()
        {
            _button = new List<Button>();
        }

        [XmlAttribute("id", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Id { get; set; }

        [XmlAttribute("title", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Title { get; set; }

        [XmlAttribute("cancelbuttonlabel", Form = XmlSchemaForm.Unqualified, DataType = "string")]
        public string Cancelbuttonlabel { get; set; }

        [XmlElement("button", Form = XmlSchemaForm.Unqualified)]
        public List<Button> Button => _button;
    }
}
