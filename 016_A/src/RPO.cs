namespace A {
    /// <summary>
    /// Soft cast to DeviceTrack: a mismatched type yields null rather than an exception.
    /// </summary>
    internal sealed class RPO {
        internal static DeviceTrack I(object I)
        {
            return I as DeviceTrack;
        }
    }
}
