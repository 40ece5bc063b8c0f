/*
 * Reports a FieldInfo array's length as UIntPtr by way of uint; a null array throws
 * NullReferenceException.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;

namespace A
{
    internal sealed class FieldInfoArrayLength
    {
        internal static UIntPtr Get(FieldInfo[] items)
        {
            return (UIntPtr)(uint)(items.Length);
        }
    }
}
