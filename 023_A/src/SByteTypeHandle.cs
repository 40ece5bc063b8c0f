/*
 * Returns the RuntimeTypeHandle of sbyte, taken from typeof.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class SByteTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(sbyte).TypeHandle;
        }
    }
}
