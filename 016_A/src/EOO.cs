/*
 * Shared static string array; it is null until something assigns it.
 */
namespace A {
	internal sealed class EOO {
        internal static string[] I;
	}
}
