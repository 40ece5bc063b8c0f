/*
 * Casts an object to XmlDocument; a mismatch throws InvalidCastException, and null stays null.
 */
using System.Xml;

namespace A
{
    internal sealed class XmlDocumentCast
    {
        internal static XmlDocument From(object value)
        {
            return (XmlDocument)value;
        }
    }
}
