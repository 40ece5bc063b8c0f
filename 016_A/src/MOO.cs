/*
 * Shared static SyncCompletedHandler; it is null until something assigns it.
 */
namespace A {
	internal sealed class MOO {
        internal static ZALRELIN.Device.SyncCompletedHandler I;
	}
}
