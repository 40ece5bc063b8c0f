namespace A
{
    /// <summary>An object array's length (the custom attributes found).</summary>
    internal static class OFN
    {
        internal static int I(object[] values) { return values.Length; }
    }
}
