namespace A
{
    /// <summary>Helper the obfuscated copy calls: a plist value as a dictionary, or null (MuxConnection).</summary>
    internal static class DIL
    {
        internal static ZALRELIN.Serialization.NSDictionary I(object value)
        {
            return value as ZALRELIN.Serialization.NSDictionary;
        }
    }
}
