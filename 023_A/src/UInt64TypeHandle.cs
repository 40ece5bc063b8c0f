/*
 * Returns the RuntimeTypeHandle of ulong, taken from typeof.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class UInt64TypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(ulong).TypeHandle;
        }
    }
}
