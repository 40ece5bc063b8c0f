/*
 * Joins three strings in order; null operands count as empty.
 */
namespace A {
    internal sealed class MVO {
        internal static string I(string I, string Z, string DL)
        {
            return I + Z + DL;
        }
    }
}
