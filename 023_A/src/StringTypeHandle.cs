/*
 * Returns the RuntimeTypeHandle of string, taken from typeof.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class StringTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(string).TypeHandle;
        }
    }
}
