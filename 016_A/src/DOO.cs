/*
 * Allocates a zeroed long array of size I; a negative size throws OverflowException.
 */
namespace A {
    internal sealed class DOO {
        internal static long[] I(int I)
        {
            return new long[I];
        }
    }
}
