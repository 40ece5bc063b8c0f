/*
 * Joins four strings in order; null operands count as empty.
 */
namespace A {
    internal sealed class NPO {
        internal static string I(string I, string Z, string DL, string LL)
        {
            return I + Z + DL + LL;
        }
    }
}
