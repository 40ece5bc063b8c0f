namespace A
{
    /// <summary>
    /// Device path helpers ('/' separated) under the name the other parts call; FilePath is
    /// the readable copy and does the work.
    /// </summary>
    public static class NKN
    {
        public static string I(string path) { return FilePath.GetFileName(path); }

        public static string Z(string path) { return FilePath.GetFileNameWithoutExtension(path); }

        public static string DL(string path) { return FilePath.GetDirectoryName(path); }

        public static string QL(string path) { return FilePath.GetExtension(path); }

        public static string VL(string path) { return FilePath.ToSlash(path); }

        // 003's photo list (PhotoFileCollection) tests the root of a path it is given, as the
        // video and music lists do with GetPathRoot.
        public static string LL(string path) { return FilePath.GetPathRoot(path); }

        public static string I(string path, string extension) { return FilePath.ChangeExtension(path, extension); }

        public static string Z(string path1, string path2) { return FilePath.Combine(path1, path2); }

        public static string BL(string path1, string path2, string path3) { return FilePath.Combine(path1, path2, path3); }

        public static string I(params string[] paths) { return FilePath.Combine(paths); }

        public static char[] Z() { return FilePath.GetDirectorySeparatorChars(); }

        public static char[] I() { return FilePath.GetVolumeSeparatorChars(); }
    }
}
