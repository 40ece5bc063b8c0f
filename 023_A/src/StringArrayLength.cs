/*
 * Reports a string array's length as UIntPtr by way of uint; a null array throws
 * NullReferenceException.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class StringArrayLength
    {
        internal static UIntPtr Get(string[] items)
        {
            return (UIntPtr)(uint)(items.Length);
        }
    }
}
