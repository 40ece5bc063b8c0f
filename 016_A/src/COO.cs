/*
 * Shared static YDO field, holding its default until something assigns it.
 */
namespace A {
	internal sealed class COO {
        internal static YDO I;
	}
}
