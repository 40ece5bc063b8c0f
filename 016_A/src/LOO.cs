/*
 * Allocates a char array of size I, filled with '\0'.
 */
namespace A {
    internal sealed class LOO {
        internal static char[] I(int I)
        {
            return new char[I];
        }
    }
}
