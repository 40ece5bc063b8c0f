/*
 * Casts an object to a DOM XmlAttribute node; a mismatch throws InvalidCastException.
 */
using System.Xml;

namespace A
{
    internal sealed class XmlAttributeCast
    {
        internal static XmlAttribute From(object value)
        {
            return (XmlAttribute)value;
        }
    }
}
