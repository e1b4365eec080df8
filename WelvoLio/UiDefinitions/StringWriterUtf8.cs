/*
 * In-memory string writer whose Encoding property reports UTF-8 instead of UTF-16.
 */
using System.IO;
using System.Text;

namespace WelvoLio.UiDefinitions
{
    public class StringWriterUtf8 : StringWriter
    {
        public override Encoding Encoding
        {
            get { return Encoding.UTF8; }
        }
    }
}
