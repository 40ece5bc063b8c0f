/*
 * Soft cast to EFV: a mismatched type yields null, not an exception.
 */
namespace A {
    internal sealed class DSO {
        internal static EFV I(object I)
        {
            return I as EFV;
        }
    }
}
