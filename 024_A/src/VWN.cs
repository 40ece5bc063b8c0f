using System.IO;

namespace A
{
    /// <summary>
    /// The stream as a FileStream, or null when it is another kind.
    /// </summary>
    internal static class VWN
    {
        internal static FileStream I(Stream stream) { return stream as FileStream; }
    }
}
