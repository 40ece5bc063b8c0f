/*
 * Reports a Type array's length as UIntPtr by way of uint; a null array throws
 * NullReferenceException.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class TypeArrayLength
    {
        internal static UIntPtr Get(Type[] items)
        {
            return (UIntPtr)(uint)(items.Length);
        }
    }
}
