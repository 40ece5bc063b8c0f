/*
 * Casts an object to TypeConverterAttribute; a mismatch throws InvalidCastException, and null
 * stays null.
 */
using System.ComponentModel;

namespace A
{
    internal sealed class TypeConverterAttributeCast
    {
        internal static TypeConverterAttribute From(object value)
        {
            return (TypeConverterAttribute)value;
        }
    }
}
