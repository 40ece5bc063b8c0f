/*
 * Casts an object to non-generic IEnumerable; a mismatch throws InvalidCastException, and null
 * stays null.
 */
using System.Collections;
using System.Xml.Serialization;

namespace A
{
    internal sealed class EnumerableCast
    {
        internal static IEnumerable From(object value)
        {
            return (IEnumerable)value;
        }
    }
}
