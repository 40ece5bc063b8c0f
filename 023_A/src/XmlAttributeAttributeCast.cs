/*
 * Casts an object to XmlAttributeAttribute; a mismatch throws InvalidCastException, and null stays
 * null.
 */
using System.Xml.Serialization;

namespace A
{
    internal sealed class XmlAttributeAttributeCast
    {
        internal static XmlAttributeAttribute From(object value)
        {
            return (XmlAttributeAttribute)value;
        }
    }
}
