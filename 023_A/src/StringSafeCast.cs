/*
 * Tries to cast an object to string with "as"; a mismatch or null gives null.
 */
namespace A
{
    internal sealed class StringSafeCast
    {
        internal static string From(object value)
        {
            return value as string;
        }
    }
}
