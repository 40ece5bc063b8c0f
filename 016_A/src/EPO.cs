/*
 * Shared static FDO field, holding its default until something assigns it.
 */
namespace A {
	internal sealed class EPO {
        internal static FDO I;
	}
}
