/*
 * Allocates a zeroed int array of size I; a negative size throws OverflowException.
 */
namespace A {
    internal sealed class KOO {
        internal static int[] I(int I)
        {
            return new int[I];
        }
    }
}
