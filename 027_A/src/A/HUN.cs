using System.IO;

namespace A
{
    /// <summary>The stream as a local file stream, when it is one (its data is at hand).</summary>
    internal static class HUN
    {
        internal static FileStream I(Stream stream) { return stream as FileStream; }
    }
}
