/*
 * Shared static ONR field, holding its default until something assigns it.
 */
namespace A {
	internal sealed class XPO {
        internal static ONR I;
	}
}
