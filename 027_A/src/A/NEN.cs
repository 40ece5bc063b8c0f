using System.Text;

namespace A
{
    /// <summary>
    /// Hashing under the name the other parts call it by; Hashing is its readable copy and does
    /// the work. I = MD5 of a file or of text, Z = SHA-1 of text, Z(text) = MD5 of UTF-8 text.
    /// </summary>
    public static class NEN
    {
        public static string I(string path, bool upperCase) { return Hashing.GetFileMd5Hash(path, upperCase); }

        public static string I(string text, Encoding encoding, bool upperCase) { return Hashing.GetMd5Hash(text, encoding, upperCase); }

        public static string Z(string text, Encoding encoding, bool upperCase) { return Hashing.GetSha1Hash(text, encoding, upperCase); }

        public static string Z(string text) { return Hashing.GetMd5Hash(text); }
    }
}
