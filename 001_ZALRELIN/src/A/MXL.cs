namespace A
{
    /// <summary>Helper the obfuscated copy calls: a plist value as an array, or null (DeviceManager).</summary>
    internal static class MXL
    {
        internal static ZALRELIN.Serialization.NSArray I(object value)
        {
            return value as ZALRELIN.Serialization.NSArray;
        }
    }
}
