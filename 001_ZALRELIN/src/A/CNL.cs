namespace A
{
    /// <summary>Helper the obfuscated copy calls: clears a usbmuxd device record before it is filled (MuxConnection).</summary>
    internal static class CNL
    {
        internal static void I(ref OBL device)
        {
            device = default(OBL);
        }
    }
}
