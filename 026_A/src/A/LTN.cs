namespace A
{
    /// <summary>
    /// Null holder the obfuscator put in place of a null XJN[] constant, like YAN and WTN.
    /// </summary>
    sealed class LTN
    {
        internal static XJN[] I;
    }
}
