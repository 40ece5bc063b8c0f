/*
 * Returns the RuntimeTypeHandle of System.Xml.Serialization.XmlArrayItemAttribute, taken from
 * typeof.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class XmlArrayItemAttributeTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(XmlArrayItemAttribute).TypeHandle;
        }
    }
}
