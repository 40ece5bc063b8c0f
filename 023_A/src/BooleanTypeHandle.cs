/*
 * Returns the RuntimeTypeHandle of bool, taken from typeof.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class BooleanTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(bool).TypeHandle;
        }
    }
}
