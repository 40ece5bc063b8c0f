/*
 * Casts an object to an XmlDocumentType node; a mismatch throws InvalidCastException.
 */
using System.Xml;

namespace A
{
    internal sealed class XmlDocumentTypeCast
    {
        internal static XmlDocumentType From(object value)
        {
            return (XmlDocumentType)value;
        }
    }
}
