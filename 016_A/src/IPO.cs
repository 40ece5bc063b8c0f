/*
 * Shared static ACV COM reference; it is null until something assigns it.
 */
namespace A {
	internal sealed class IPO {
        internal static ACV I;
	}
}
