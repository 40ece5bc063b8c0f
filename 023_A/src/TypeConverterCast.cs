/*
 * Casts an object to TypeConverter; a mismatch throws InvalidCastException, and null stays null.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace A
{
    internal sealed class TypeConverterCast
    {
        internal static TypeConverter From(object value)
        {
            return (TypeConverter)value;
        }
    }
}
