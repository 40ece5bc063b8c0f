/*
 * Casts an object to Attribute; a mismatched type throws InvalidCastException, and null stays
 * null.
 */
using System;
using System.Xml.Serialization;

namespace A
{
    internal sealed class AttributeCast
    {
        internal static Attribute From(object value)
        {
            return (Attribute)value;
        }
    }
}
