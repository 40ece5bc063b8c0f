/*
 * Direct cast to SyncCompletedHandler; a non-null object of another type throws.
 */
namespace A {
    internal sealed class JOO {
        internal static ZALRELIN.Device.SyncCompletedHandler I(object I)
        {
            return (ZALRELIN.Device.SyncCompletedHandler)I;
        }
    }
}
