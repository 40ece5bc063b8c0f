namespace A
{
    /// <summary>Helper the obfuscated copy calls: a new byte buffer of the given length (SocketConnection).</summary>
    internal static class COL
    {
        internal static byte[] I(int length)
        {
            return new byte[length];
        }
    }
}
