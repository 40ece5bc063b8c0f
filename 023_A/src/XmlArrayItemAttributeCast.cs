/*
 * Casts an object to XmlArrayItemAttribute; a mismatch throws InvalidCastException, and null stays
 * null.
 */
using System.Xml.Serialization;

namespace A
{
    internal sealed class XmlArrayItemAttributeCast
    {
        internal static XmlArrayItemAttribute From(object value)
        {
            return (XmlArrayItemAttribute)value;
        }
    }
}
