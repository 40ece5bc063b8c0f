/*
 * Returns the RuntimeTypeHandle of System.Object, taken from typeof.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class ObjectTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(object).TypeHandle;
        }
    }
}
