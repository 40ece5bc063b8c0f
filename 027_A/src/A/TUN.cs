using System.IO;

namespace A
{
    /// <summary>The stream as an unmanaged memory stream, when it is one (its data is at hand).</summary>
    internal static class TUN
    {
        internal static UnmanagedMemoryStream I(Stream stream) { return stream as UnmanagedMemoryStream; }
    }
}
