/*
 * Ordinal string equality; two nulls count as equal.
 */
namespace A {
    internal sealed class ROO {
        internal static bool I(string I, string Z)
        {
            return I == Z;
        }
    }
}
