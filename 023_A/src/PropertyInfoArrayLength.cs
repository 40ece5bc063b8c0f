/*
 * Reports a PropertyInfo array's length as UIntPtr by way of uint; a null array throws
 * NullReferenceException.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;

namespace A
{
    internal sealed class PropertyInfoArrayLength
    {
        internal static UIntPtr Get(PropertyInfo[] items)
        {
            return (UIntPtr)(uint)(items.Length);
        }
    }
}
