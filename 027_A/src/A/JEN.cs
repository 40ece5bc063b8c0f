namespace A
{
    /// <summary>
    /// The system information under the name the other parts call it by; SystemInfo is its
    /// readable copy and does the work. LL = IsWindows, OL = IsMac, BL = IsDarwin10OrLater,
    /// I() = GetSystemKindCode, I(ref GEN) = GetNativeSystemInfo.
    /// </summary>
    public static class JEN
    {
        public static bool LL { get { return SystemInfo.IsWindows; } }

        public static bool OL { get { return SystemInfo.IsMac; } }

        public static bool BL { get { return SystemInfo.IsDarwin10OrLater; } }

        public static int I() { return SystemInfo.GetSystemKindCode(); }

        public static void I(ref GEN info) { SystemInfo.GetNativeSystemInfo(ref info); }
    }
}
