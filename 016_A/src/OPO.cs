/*
 * Shared static CFV reference; it is null until something assigns it.
 */
namespace A {
	internal sealed class OPO {
        internal static CFV I;
	}
}
