using System;

namespace A
{
    /// <summary>
    /// The item as IDisposable, or null when it holds nothing to release.
    /// </summary>
    internal static class BWN
    {
        internal static IDisposable I(object item) { return item as IDisposable; }
    }
}
