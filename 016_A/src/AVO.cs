/*
 * Shared static string field; it is null until something assigns it.
 */
namespace A {
	internal sealed class AVO {
        internal static string I;
	}
}
