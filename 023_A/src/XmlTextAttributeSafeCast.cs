/*
 * Tries to cast an object to XmlTextAttribute with "as"; a mismatch or null gives null.
 */
using System.Xml.Serialization;

namespace A
{
    internal sealed class XmlTextAttributeSafeCast
    {
        internal static XmlTextAttribute From(object value)
        {
            return value as XmlTextAttribute;
        }
    }
}
