/*
 * Shared static object reference; it is null until something assigns it.
 */
namespace A {
	internal sealed class BOO {
        internal static object I;
	}
}
