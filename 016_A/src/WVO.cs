/*
 * Direct cast to YFV; a non-null object of another type throws.
 */
namespace A {
    internal sealed class WVO {
        internal static YFV I(object I)
        {
            return (YFV)I;
        }
    }
}
