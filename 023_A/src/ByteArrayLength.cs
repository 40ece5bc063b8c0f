/*
 * Reports a byte array's length as UIntPtr by way of uint; a null array throws
 * NullReferenceException.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class ByteArrayLength
    {
        internal static UIntPtr Get(byte[] items)
        {
            return (UIntPtr)(uint)(items.Length);
        }
    }
}
