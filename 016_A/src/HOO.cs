/*
 * Allocates a string array of size I, with every slot null.
 */
namespace A {
    internal sealed class HOO {
        internal static string[] I(int I)
        {
            return new string[I];
        }
    }
}
