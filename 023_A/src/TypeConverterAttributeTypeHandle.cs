/*
 * Returns the RuntimeTypeHandle of System.ComponentModel.TypeConverterAttribute, the attribute
 * naming a converter type, taken from typeof.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace A
{
    internal sealed class TypeConverterAttributeTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(TypeConverterAttribute).TypeHandle;
        }
    }
}
