/*
 * Returns the RuntimeTypeHandle of char, taken from typeof.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class CharTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(char).TypeHandle;
        }
    }
}
