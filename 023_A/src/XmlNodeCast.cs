/*
 * Casts an object to XmlNode; a mismatch throws InvalidCastException, and null stays null.
 */
using System.Xml;

namespace A
{
    internal sealed class XmlNodeCast
    {
        internal static XmlNode From(object value)
        {
            return (XmlNode)value;
        }
    }
}
