/*
 * Returns the RuntimeTypeHandle of byte, taken from typeof.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class ByteTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(byte).TypeHandle;
        }
    }
}
