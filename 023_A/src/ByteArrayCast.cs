/*
 * Casts an object to byte[]; a mismatched type throws InvalidCastException, and null stays null.
 */
namespace A
{
    internal sealed class ByteArrayCast
    {
        internal static byte[] From(object value)
        {
            return (byte[])value;
        }
    }
}
