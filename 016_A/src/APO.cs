/*
 * Direct cast to byte[]; a mismatched type throws InvalidCastException.
 */
namespace A {
    internal sealed class APO {
        internal static byte[] I(object I)
        {
            return (byte[])I;
        }
    }
}
