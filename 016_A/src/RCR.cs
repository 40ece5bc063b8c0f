namespace A
{
    /// <summary>
    /// The program's translated texts, looked up by key (016's category names and titles, 003's
    /// labels): I(key, english) gives the translation of key, or english when there is none;
    /// I(text) gives the translation of text, or text. No translation table is in the repository
    /// or loaded by any file, so every lookup gives its English text.
    /// </summary>
    internal static class RCR
    {
        internal static string I(string key, string english)
        {
            return english;
        }

        internal static string I(string text)
        {
            return text;
        }
    }
}
