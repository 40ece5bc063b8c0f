/*
 * Joins two strings with +; a null operand counts as empty.
 */
namespace A {
    internal sealed class LVO {
        internal static string I(string I, string Z)
        {
            return I + Z;
        }
    }
}
