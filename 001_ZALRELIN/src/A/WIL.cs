namespace A
{
    /// <summary>Helper the obfuscated copy calls: clears a usbmuxd header before it is filled (MuxConnection).</summary>
    internal static class WIL
    {
        internal static void I(ref WBL header)
        {
            header = default(WBL);
        }
    }
}
