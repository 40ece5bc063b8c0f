/*
 * Concatenates the ToString results of three objects; nulls become empty strings.
 */
namespace A {
    internal sealed class YPO {
        internal static string I(object I, object Z, object DL)
        {
            return string.Concat(I, Z, DL);
        }
    }
}
