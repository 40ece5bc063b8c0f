using System;

namespace A
{
    /// <summary>
    /// The user-interface text table the readable iOS copy's Service reads its messages from by
    /// number. Its resource is not in the repository and no file holds the table, so every
    /// lookup fails plainly, as KOL does.
    /// </summary>
    internal static class LanguageUI
    {
        internal static string LoadString(int id)
        {
            throw new NotSupportedException("user-interface text table: resource absent");
        }
    }
}
