/*
 * Holds one shared XmlResolver in a static field; it is null until assigned.
 */
using System.Xml;
using System.Xml.Serialization;

namespace A
{
    internal sealed class XmlResolverField
    {
        internal static XmlResolver Value;
    }
}
