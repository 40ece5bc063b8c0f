/*
 * Tries to cast an object to byte[] with "as"; a mismatch or null gives null.
 */
namespace A
{
    internal sealed class ByteArraySafeCast
    {
        internal static byte[] From(object value)
        {
            return value as byte[];
        }
    }
}
