/*
 * Tries to cast an object to XmlElementAttribute with "as"; a mismatch or null gives null.
 */
using System.Xml.Serialization;

namespace A
{
    internal sealed class XmlElementAttributeSafeCast
    {
        internal static XmlElementAttribute From(object value)
        {
            return value as XmlElementAttribute;
        }
    }
}
