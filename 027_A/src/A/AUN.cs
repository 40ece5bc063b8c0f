using System.IO;

namespace A
{
    /// <summary>The stream as a memory stream, when it is one (its data is at hand).</summary>
    internal static class AUN
    {
        internal static MemoryStream I(Stream stream) { return stream as MemoryStream; }
    }
}
