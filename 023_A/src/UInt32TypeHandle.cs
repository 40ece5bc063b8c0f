/*
 * Returns the RuntimeTypeHandle of uint, taken from typeof.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class UInt32TypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(uint).TypeHandle;
        }
    }
}
