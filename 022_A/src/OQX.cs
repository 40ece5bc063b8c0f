using System;

namespace A
{
    /// <summary>Whether two native handles are the same (RegisterCtl: the handle is gone when it is zero).</summary>
    internal static class OQX
    {
        internal static bool I(IntPtr first, IntPtr second)
        {
            return first == second;
        }
    }
}
