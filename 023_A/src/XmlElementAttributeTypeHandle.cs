/*
 * Returns the RuntimeTypeHandle of System.Xml.Serialization.XmlElementAttribute, taken from
 * typeof.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class XmlElementAttributeTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(XmlElementAttribute).TypeHandle;
        }
    }
}
