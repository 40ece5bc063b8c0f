using System;

namespace A
{
    /// <summary>
    /// The iOS library's hidden string table (the obfuscated copy of 001 reads its texts, socket
    /// paths and keys from it). Its encrypted resource is not in the repository and no file holds
    /// the table, so every lookup fails plainly, as 027's WFN does.
    /// </summary>
    internal static class KOL
    {
        internal static string I(int offset)
        {
            throw new NotSupportedException("hidden string table KOL: resource absent");
        }

        internal static string GetString(int offset)
        {
            return I(offset);
        }
    }
}
