/*
 * Casts an object to XmlElement; a mismatch throws InvalidCastException, and null stays null.
 */
using System.Xml;

namespace A
{
    internal sealed class XmlElementCast
    {
        internal static XmlElement From(object value)
        {
            return (XmlElement)value;
        }
    }
}
