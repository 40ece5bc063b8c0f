/*
 * Returns the RuntimeTypeHandle of double, taken from typeof.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class DoubleTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(double).TypeHandle;
        }
    }
}
