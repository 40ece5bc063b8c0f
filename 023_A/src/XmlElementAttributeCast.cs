/*
 * Casts an object to XmlElementAttribute; a mismatch throws InvalidCastException, and null stays
 * null.
 */
using System.Xml.Serialization;

namespace A
{
    internal sealed class XmlElementAttributeCast
    {
        internal static XmlElementAttribute From(object value)
        {
            return (XmlElementAttribute)value;
        }
    }
}
