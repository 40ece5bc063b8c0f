/*
 * Direct cast to WBO; a non-null object of another type throws.
 */
namespace A {
    internal sealed class HSO {
        internal static WBO I(object I)
        {
            return (WBO)I;
        }
    }
}
