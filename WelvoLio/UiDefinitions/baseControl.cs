using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace WelvoLio.UiDefinitions
{
    /// <summary>
    ///     Base of every control that can sit in a layout's controls (or a control group).
    ///     Each derived type is written as its own element, see <see cref="Controls" />.
    /// </summary>
    [Serializable]
    [GeneratedCode("XmlSchemaClassGenerator", "2.0.97.0")]
    [XmlType("control", Namespace = "")]
    public abstract class baseControl
    {
    }

    /// <summary>
    ///     Base of the button-like controls.
    /// </summary>
    [Serializable]
    [GeneratedCode("XmlSchemaClassGenerator", "2.0.97.0")]
    [XmlType("basebutton", Namespace = "")]
    public abstract class baseButton : baseControl
    {
    }
}
