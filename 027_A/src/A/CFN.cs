namespace A
{
    /// <summary>Allocates a zero-filled byte array of the given length.</summary>
    internal static class CFN
    {
        internal static byte[] I(int length) { return new byte[length]; }
    }
}
