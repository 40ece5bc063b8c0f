using System.IO;

namespace A
{
    /// <summary>The stream's progress source, when it has one.</summary>
    internal static class JUN
    {
        internal static TKN I(Stream stream) { return stream as TKN; }
    }
}
