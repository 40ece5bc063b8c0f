
namespace A
{
    /// <summary>
    /// Length of a byte array as a long.
    /// </summary>
    internal static class QLN
    {
        internal static long I(byte[] array) { return array.LongLength; }
    }
}
