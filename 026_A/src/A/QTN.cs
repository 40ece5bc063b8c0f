namespace A
{
    /// <summary>
    /// Cast helper the obfuscator put in place of "as AJN": the ZJN as a AJN, or null.
    /// </summary>
    sealed class QTN
    {
        internal static AJN I(ZJN value)
        {
            return value as AJN;
        }
    }
}
