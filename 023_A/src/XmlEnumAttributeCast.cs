/*
 * Casts an object to XmlEnumAttribute; a mismatch throws InvalidCastException.
 */
using System.Xml.Serialization;

namespace A
{
    internal sealed class XmlEnumAttributeCast
    {
        internal static XmlEnumAttribute From(object value)
        {
            return (XmlEnumAttribute)value;
        }
    }
}
