/*
 * Returns the RuntimeTypeHandle of System.Xml.Serialization.XmlEnumAttribute, taken from typeof.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class XmlEnumAttributeTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(XmlEnumAttribute).TypeHandle;
        }
    }
}
