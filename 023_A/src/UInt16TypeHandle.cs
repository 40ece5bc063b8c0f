/*
 * Returns the RuntimeTypeHandle of ushort, taken from typeof.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class UInt16TypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(ushort).TypeHandle;
        }
    }
}
