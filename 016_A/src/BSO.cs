/*
 * Direct cast to SyncItemCompletedHandler; a non-null object of another type throws.
 */
namespace A {
    internal sealed class BSO {
        internal static ZALRELIN.Device.SyncItemCompletedHandler I(object I)
        {
            return (ZALRELIN.Device.SyncItemCompletedHandler)I;
        }
    }
}
