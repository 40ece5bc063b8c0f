/*
 * Returns the RuntimeTypeHandle of long, taken from typeof.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class Int64TypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(long).TypeHandle;
        }
    }
}
