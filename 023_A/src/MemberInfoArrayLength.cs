/*
 * Reports a MemberInfo array's length as UIntPtr by way of uint; a null array throws
 * NullReferenceException.
 */
using System;
using System.Reflection;
using System.Xml.Serialization;

namespace A
{
    internal sealed class MemberInfoArrayLength
    {
        internal static UIntPtr Get(MemberInfo[] items)
        {
            return (UIntPtr)(uint)(items.Length);
        }
    }
}
