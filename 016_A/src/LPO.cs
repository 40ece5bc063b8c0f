/*
 * Shared static ECV COM reference; it is null until something assigns it.
 */
namespace A {
	internal sealed class LPO {
        internal static ECV I;
	}
}
