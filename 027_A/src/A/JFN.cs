using System.Diagnostics;

namespace A
{
    /// <summary>Casts the cached version information back to its type.</summary>
    internal static class JFN
    {
        internal static FileVersionInfo I(object info) { return (FileVersionInfo)info; }
    }
}
