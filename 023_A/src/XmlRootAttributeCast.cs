/*
 * Casts an object to XmlRootAttribute; a mismatch throws InvalidCastException.
 */
using System.Xml.Serialization;

namespace A
{
    internal sealed class XmlRootAttributeCast
    {
        internal static XmlRootAttribute From(object value)
        {
            return (XmlRootAttribute)value;
        }
    }
}
