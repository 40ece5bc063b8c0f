using System;

namespace A
{
    /// <summary>Whether two native pointers differ.</summary>
    internal static class SVB
    {
        internal static bool I(IntPtr first, IntPtr second)
        {
            return first != second;
        }
    }
}
