/*
 * Tries to cast an object to XmlElement with "as"; a mismatch or null gives null.
 */
using System.Xml;

namespace A
{
    internal sealed class XmlElementSafeCast
    {
        internal static XmlElement From(object value)
        {
            return value as XmlElement;
        }
    }
}
