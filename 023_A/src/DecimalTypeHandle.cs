/*
 * Returns the RuntimeTypeHandle of decimal, taken from typeof.
 */
using A;
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class DecimalTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(decimal).TypeHandle;
        }
    }
}
