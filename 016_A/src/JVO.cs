/*
 * Concatenates the ToString results of two objects; null arguments become empty strings.
 */
namespace A {
    internal sealed class JVO {
        internal static string I(object I, object Z)
        {
            return string.Concat(I, Z);
        }
    }
}
