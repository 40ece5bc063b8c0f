/*
 * Shared static BDO field, holding its default until something assigns it.
 */
namespace A {
	internal sealed class RSO {
        internal static BDO I;
	}
}
