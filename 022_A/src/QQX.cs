using System;

namespace A
{
    /// <summary>
    /// The registration binding's hidden string table (selector and class names, messages). Its
    /// encrypted resource is not in the repository and no file holds the table, so every lookup
    /// fails plainly.
    /// </summary>
    internal static class QQX
    {
        internal static string I(int offset)
        {
            throw new NotSupportedException("hidden string table QQX: resource absent");
        }
    }
}
