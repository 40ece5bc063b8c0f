/*
 * Ordinal string inequality; two nulls count as equal, and null differs from empty.
 */
namespace A {
    internal sealed class DPO {
        internal static bool I(string I, string Z)
        {
            return I != Z;
        }
    }
}
