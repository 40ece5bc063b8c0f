/*
 * Reports a uint array's length as UIntPtr by way of uint; a null array throws
 * NullReferenceException.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class UInt32ArrayLength
    {
        internal static UIntPtr Get(uint[] items)
        {
            return (UIntPtr)(uint)(items.Length);
        }
    }
}
