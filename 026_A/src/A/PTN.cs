namespace A
{
    /// <summary>
    /// Null holder the obfuscator put in place of a null YMN constant, like YAN and WTN.
    /// </summary>
    sealed class PTN
    {
        internal static YMN I;
    }
}
