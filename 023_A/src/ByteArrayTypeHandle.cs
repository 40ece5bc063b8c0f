/*
 * Returns the RuntimeTypeHandle of the byte[] array type, taken from typeof.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class ByteArrayTypeHandle
    {
        internal static RuntimeTypeHandle Get()
        {
            return typeof(byte[]).TypeHandle;
        }
    }
}
