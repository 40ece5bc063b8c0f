namespace A
{
    /// <summary>
    /// Null holder the obfuscator put in place of a null XJN constant, like YAN and WTN.
    /// </summary>
    sealed class HAN
    {
        internal static XJN I;
    }
}
