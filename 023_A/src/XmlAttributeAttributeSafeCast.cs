/*
 * Tries to cast an object to XmlAttributeAttribute with "as"; a mismatch or null gives null.
 */
using System.Xml.Serialization;

namespace A
{
    internal sealed class XmlAttributeAttributeSafeCast
    {
        internal static XmlAttributeAttribute From(object value)
        {
            return value as XmlAttributeAttribute;
        }
    }
}
