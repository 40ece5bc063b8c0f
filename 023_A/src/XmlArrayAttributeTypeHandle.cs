/*
 * Returns the RuntimeTypeHandle of System.Xml.Serialization.XmlArrayAttribute, taken from typeof.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class XmlArrayAttributeTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(XmlArrayAttribute).TypeHandle;
        }
    }
}
