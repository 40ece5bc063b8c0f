namespace A
{
    /// <summary>A byte array's length, unsigned.</summary>
    internal static class YFN
    {
        internal static uint I(byte[] values) { return (uint)values.Length; }
    }
}
