namespace A {



    /// <summary>
    /// Casts an object to SyncCompletedHandler; null passes through, a mismatched type throws
    /// InvalidCastException.
    /// </summary>
    static class PGL {

        internal static ZALRELIN.Device.SyncCompletedHandler I(object value) {

            return ((ZALRELIN.Device.SyncCompletedHandler)(value));
        }
    }
}
