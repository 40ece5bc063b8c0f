/*
 * Holds one shared byte array in a static field; it is null until something assigns it.
 */
namespace A
{
    internal sealed class ByteArrayField
    {
        internal static byte[] Value;
    }
}
