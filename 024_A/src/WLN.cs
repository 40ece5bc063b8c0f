
namespace A
{
    /// <summary>
    /// Allocates a byte buffer of the given size.
    /// </summary>
    internal static class WLN
    {
        internal static byte[] I(int size) { return new byte[size]; }
    }
}
