namespace A
{
    /// <summary>Null sentinel: a detached socket connection (MuxConnection).</summary>
    internal sealed class KNL
    {
        internal static ZALRELIN.Device.IOS.Protocols.AppleSocket I = null;
    }
}
