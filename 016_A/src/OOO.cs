/*
 * Shared static NSDictionary field, holding its default until something assigns it.
 */
using FRX = ZALRELIN.Serialization.NSDictionary;
namespace A {
	internal sealed class OOO {
        internal static FRX I;
	}
}
