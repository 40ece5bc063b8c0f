/*
 * Casts an object to XmlDeclaration; a mismatch throws InvalidCastException, and null stays null.
 */
using System.Xml;
using System.Xml.Serialization;

namespace A
{
    internal sealed class XmlDeclarationCast
    {
        internal static XmlDeclaration From(object value)
        {
            return (XmlDeclaration)value;
        }
    }
}
