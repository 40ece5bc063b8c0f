/*
 * Holds one shared XmlNode in a static field; it is null until assigned.
 */
using System.Xml;
using System.Xml.Serialization;

namespace A
{
    internal sealed class XmlNodeField
    {
        internal static XmlNode Value;
    }
}
