/*
 * Direct cast to NQO; a non-null object of another type throws.
 */
namespace A {
    internal sealed class XSO {
        internal static NQO I(object I)
        {
            return (NQO)I;
        }
    }
}
