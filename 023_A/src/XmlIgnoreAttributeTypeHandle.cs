/*
 * Returns the RuntimeTypeHandle of System.Xml.Serialization.XmlIgnoreAttribute, taken from typeof.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class XmlIgnoreAttributeTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(XmlIgnoreAttribute).TypeHandle;
        }
    }
}
