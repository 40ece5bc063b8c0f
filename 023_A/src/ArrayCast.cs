/*
 * Casts an object to Array; a mismatched type throws InvalidCastException, and null stays null.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class ArrayCast
    {
        internal static Array From(object value)
        {
            return (Array)value;
        }
    }
}
