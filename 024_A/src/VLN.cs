using System.Runtime.InteropServices.ComTypes;

namespace A
{
    /// <summary>
    /// The absent COM stream that a released or missing stream compares equal to.
    /// </summary>
    internal static class VLN
    {
        internal static readonly IStream I = null;
    }
}
