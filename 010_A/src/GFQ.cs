namespace A
{
    /// <summary>
    /// Joins a message and a value into one string (the obfuscator's stand-in for string
    /// concatenation, as LVO in 016_A).
    /// </summary>
    internal static class GFQ
    {
        internal static string I(string I, object Z)
        {
            return I + Z;
        }
    }
}
