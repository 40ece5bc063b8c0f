/*
 * Tries to cast an object to XmlIgnoreAttribute with "as"; a mismatch or null gives null.
 */
using System.Xml.Serialization;

namespace A
{
    internal sealed class XmlIgnoreAttributeSafeCast
    {
        internal static XmlIgnoreAttribute From(object value)
        {
            return value as XmlIgnoreAttribute;
        }
    }
}
