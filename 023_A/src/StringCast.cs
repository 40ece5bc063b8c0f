/*
 * Casts an object to string; a mismatch throws InvalidCastException, and null stays null.
 */
using System.Xml.Serialization;

namespace A
{
    internal sealed class StringCast
    {
        internal static string From(object value)
        {
            return (string)value;
        }
    }
}
