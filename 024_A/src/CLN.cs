using System.IO;

namespace A
{
    /// <summary>
    /// The stream as a cached stream (LDN), or null when it is another kind.
    /// </summary>
    internal static class CLN
    {
        internal static LDN I(Stream stream) { return stream as LDN; }
    }
}
