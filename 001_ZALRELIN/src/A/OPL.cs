namespace A
{
    /// <summary>Helper the obfuscated copy calls: two strings joined (DeviceManager pairing file names).</summary>
    internal static class OPL
    {
        internal static string I(string first, string second)
        {
            return first + second;
        }
    }
}
