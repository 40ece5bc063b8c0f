using System.IO;

namespace A
{
    /// <summary>
    /// The unset memory stream that the string-table reader starts from.
    /// </summary>
    internal static class XWN
    {
        internal static readonly MemoryStream I = null;
    }
}
