/*
 * Returns the RuntimeTypeHandle of int, taken from typeof.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class Int32TypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(int).TypeHandle;
        }
    }
}
