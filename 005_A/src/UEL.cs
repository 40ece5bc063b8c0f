namespace A {



    /// <summary>
    /// Converts an object to SyncItemCompletedHandler using as, giving null on mismatch.
    /// </summary>
    static class UEL {

        internal static ZALRELIN.Device.SyncItemCompletedHandler I(object value) {

            return (value as ZALRELIN.Device.SyncItemCompletedHandler);
        }
    }
}
