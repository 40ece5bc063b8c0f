/*
 * Returns the RuntimeTypeHandle of short, taken from typeof.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class Int16TypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(short).TypeHandle;
        }
    }
}
