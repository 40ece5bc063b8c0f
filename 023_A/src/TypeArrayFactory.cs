/*
 * Allocates a Type array of nulls; a negative length throws OverflowException.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class TypeArrayFactory
    {
        internal static Type[] Create(int length)
        {
            return new Type[length];
        }
    }
}
