/*
 * Casts an object to XmlArrayAttribute; a mismatch throws InvalidCastException, and null stays
 * null.
 */
using System.Xml.Serialization;

namespace A
{
    internal sealed class XmlArrayAttributeCast
    {
        internal static XmlArrayAttribute From(object value)
        {
            return (XmlArrayAttribute)value;
        }
    }
}
