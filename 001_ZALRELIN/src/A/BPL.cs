namespace A
{
    /// <summary>Null sentinel: an absent byte array (pair record blobs, usbmuxd payloads).</summary>
    internal sealed class BPL
    {
        internal static byte[] I = null;
        internal static byte[] None = null;
    }
}
