/*
 * Allocates an object array of size I, with every slot null.
 */
namespace A {
    internal sealed class XOO {
        internal static object[] I(int I)
        {
            return new object[I];
        }
    }
}
