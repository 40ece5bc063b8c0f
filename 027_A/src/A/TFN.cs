using System;

namespace A
{
    /// <summary>Time inequality: a process started at another time is another process.</summary>
    internal static class TFN
    {
        internal static bool I(DateTime a, DateTime b) { return a != b; }
    }
}
