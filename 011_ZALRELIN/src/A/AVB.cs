using System;

namespace A
{
    /// <summary>Whether two GUIDs are the same.</summary>
    internal static class AVB
    {
        internal static bool I(Guid first, Guid second)
        {
            return first == second;
        }
    }
}
