namespace A
{
    /// <summary>
    /// The two-string concatenation the obfuscator routed through a helper.
    /// </summary>
    sealed class FTN
    {
        internal static string I(string first, string second)
        {
            return string.Concat(first, second);
        }
    }
}
