namespace A
{
    /// <summary>Null sentinel: no device (DeviceManager).</summary>
    internal sealed class NIL
    {
        internal static ZALRELIN.Device.IOS.Protocols.AMDeviceId I = null;
    }
}
