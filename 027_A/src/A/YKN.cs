using Utility;

namespace A
{
    /// <summary>
    /// MIME types under the name the other parts call; MimeTypeHelper (Utility.cs) is the
    /// readable copy and does the work.
    /// </summary>
    public static class YKN
    {
        public static string I(string path) { return MimeTypeHelper.GetMimeTypeFromPath(path); }

        public static string Z(string extension) { return MimeTypeHelper.GetMimeTypeFromExtension(extension); }

        public static string DL(string mimeType) { return MimeTypeHelper.GetExtensionFromMimeType(mimeType); }
    }
}
