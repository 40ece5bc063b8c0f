using System;

namespace A
{
    /// <summary>
    /// The utility library's hidden string table. Its encrypted resource is not in the
    /// repository and nothing in this family holds the table, so every lookup fails plainly.
    /// </summary>
    internal static class WFN
    {
        internal static string I(int offset)
        {
            throw new NotSupportedException("hidden string table WFN: resource absent");
        }
    }
}
