/*
 * Returns the RuntimeTypeHandle of System.Xml.Serialization.XmlRootAttribute, taken from typeof.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class XmlRootAttributeTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(XmlRootAttribute).TypeHandle;
        }
    }
}
