/*
 * Allocates a zeroed byte array of size I; a negative size throws OverflowException.
 */
namespace A {
    internal sealed class QVO {
        internal static byte[] I(int I)
        {
            return new byte[I];
        }
    }
}
