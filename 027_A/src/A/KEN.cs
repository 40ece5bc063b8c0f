namespace A
{
    /// <summary>
    /// Local path helpers under the name the other parts call; PathUtility is the readable
    /// copy and does the work. I(a, b) = IsSamePath, I/Z with more parts = Combine,
    /// DL = Join, I/Z with a char = replace invalid file name/path characters,
    /// LL = replace invalid file name characters with a space, I(list, name) = HasExtension.
    /// </summary>
    public static class KEN
    {
        public static bool I(string path1, string path2) { return PathUtility.IsSamePath(path1, path2); }

        public static string I(string path1, string path2, string path3) { return PathUtility.Combine(path1, path2, path3); }

        public static string Z(string path1, string path2, string path3, string path4) { return PathUtility.Combine(path1, path2, path3, path4); }

        public static string I(params string[] paths) { return PathUtility.Combine(paths); }

        public static string DL(string part1, string part2) { return PathUtility.Join(part1, part2); }

        public static string DL(string part1, string part2, string part3) { return PathUtility.Join(part1, part2, part3); }

        public static string I(string fileName, char replaceChar) { return PathUtility.ReplaceInvalidFileNameChars(fileName, replaceChar); }

        public static string Z(string path, char replaceChar) { return PathUtility.ReplaceInvalidPathChars(path, replaceChar); }

        public static string LL(string fileName) { return PathUtility.ReplaceInvalidFileNameChars(fileName); }

        public static bool I(string[] extensions, string fileName) { return PathUtility.HasExtension(extensions, fileName); }
    }
}
