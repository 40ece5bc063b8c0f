/*
 * Reports an object array's length as UIntPtr by way of uint; a null array throws
 * NullReferenceException.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class ObjectArrayLength
    {
        internal static UIntPtr Get(object[] items)
        {
            return (UIntPtr)(uint)(items.Length);
        }
    }
}
