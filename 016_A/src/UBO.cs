using System;

namespace A
{
    /// <summary>
    /// The iPod library's hidden string table. Its encrypted resource is not in the repository
    /// and is not made, so every lookup fails plainly.
    /// </summary>
    internal static class UBO
    {
        internal static string I(int offset)
        {
            throw new NotSupportedException("hidden string table UBO: resource absent");
        }
    }
}
