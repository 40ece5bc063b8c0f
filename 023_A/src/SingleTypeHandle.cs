/*
 * Returns the RuntimeTypeHandle of float, taken from typeof.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class SingleTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(float).TypeHandle;
        }
    }
}
