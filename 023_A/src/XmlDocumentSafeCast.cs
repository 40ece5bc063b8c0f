/*
 * Tries to cast an object to XmlDocument with "as"; a mismatch or null gives null.
 */
using System.Xml;
using System.Xml.Serialization;

namespace A
{
    internal sealed class XmlDocumentSafeCast
    {
        internal static XmlDocument From(object value)
        {
            return value as XmlDocument;
        }
    }
}
