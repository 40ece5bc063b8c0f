using System.Runtime.InteropServices;

namespace A
{
    /// <summary>
    /// SafeHandle helpers of 011's IOKit layer: I tells whether a handle is there and valid, DL
    /// closes one that is there (the files called both I).
    /// </summary>
    internal static class ZYN
    {
        internal static bool I(SafeHandle handle)
        {
            return handle != null && !handle.IsInvalid && !handle.IsClosed;
        }

        internal static void DL(SafeHandle handle)
        {
            if (handle != null)
                handle.Close();
        }
    }
}
