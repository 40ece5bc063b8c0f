using System;

namespace A
{
    /// <summary>
    /// The hidden string table of the iOS library's third copy (Sync, Backup and its A files, such
    /// as the photo library saver CBB). Its encrypted resource is not in the repository and no
    /// file holds the table, so every lookup fails plainly, as KOL does.
    /// </summary>
    internal static class IGB
    {
        internal static string I(int offset)
        {
            throw new NotSupportedException("hidden string table IGB: resource absent");
        }
    }
}
