namespace A
{
    /// <summary>Joins two strings (path plus fragment, name plus suffix).</summary>
    internal static class MFN
    {
        internal static string I(string a, string b) { return string.Concat(a, b); }
    }
}
