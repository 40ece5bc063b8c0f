/*
 * Tries to view an object as non-generic IEnumerable; it gives null when that fails.
 */
using System.Collections;
using System.Xml.Serialization;

namespace A
{
    internal sealed class EnumerableSafeCast
    {
        internal static IEnumerable From(object value)
        {
            return value as IEnumerable;
        }
    }
}
