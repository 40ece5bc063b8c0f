namespace A
{
    /// <summary>
    /// Null holder the obfuscator put in place of a null XAN constant, like YAN and WTN.
    /// </summary>
    sealed class OTN
    {
        internal static XAN I;
    }
}
