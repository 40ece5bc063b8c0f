/*
 * Holds one shared XmlElement in a static field; it is null until assigned.
 */
using System.Xml;
using System.Xml.Serialization;

namespace A
{
    internal sealed class XmlElementField
    {
        internal static XmlElement Value;
    }
}
