namespace A
{
    /// <summary>Helper the obfuscated copy calls: a new argument array of the given length (DeviceManager log lines).</summary>
    internal static class CSL
    {
        internal static object[] I(int length)
        {
            return new object[length];
        }
    }
}
