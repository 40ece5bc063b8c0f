namespace A {
    /// <summary>
    /// Direct cast to DeviceTrack; unlike RPO, a mismatched type throws.
    /// </summary>
    internal sealed class VPO {
        internal static DeviceTrack I(object I)
        {
            return (DeviceTrack)I;
        }
    }
}
