/*
 * Tries to view an object as non-generic IList with "as"; it gives null otherwise.
 */
using System.Security.Cryptography.X509Certificates;
using System.Collections;

namespace A
{
    internal sealed class ListSafeCast
    {
        internal static IList From(object value)
        {
            return value as IList;
        }
    }
}
