/*
 * Returns the RuntimeTypeHandle of System.ComponentModel.DefaultValueAttribute, taken from typeof.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace A
{
    internal sealed class DefaultValueAttributeTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(DefaultValueAttribute).TypeHandle;
        }
    }
}
