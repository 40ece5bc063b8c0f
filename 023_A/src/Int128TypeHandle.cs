/*
 * Returns the RuntimeTypeHandle of ZALRELIN.Serialization.NSInt128, taken from typeof.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class Int128TypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(ZALRELIN.Serialization.NSInt128).TypeHandle;
        }
    }
}
