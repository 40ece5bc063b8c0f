using System;
using Utility;

namespace A
{
    /// <summary>
    /// String helpers under the name the other parts call; StringHelper (Utility.cs) is the
    /// readable copy and does the work. I(text) tests for empty text, I(pointer) reads a native
    /// UTF-8 string, I(a, b) compares two string arrays, Z(text) lower-cases
    /// (019's extension filter looks its keys up lower-cased).
    /// </summary>
    public static class EKN
    {
        public static bool I(string value) { return StringHelper.IsNullOrWhiteSpace(value); }

        public static string I(IntPtr pointer) { return StringHelper.PtrToStringUtf8(pointer); }

        public static bool I(string[] first, string[] second) { return StringHelper.ArraysEqual(first, second); }

        public static string Z(string value) { return StringHelper.ToLowerSafe(value); }
    }
}
