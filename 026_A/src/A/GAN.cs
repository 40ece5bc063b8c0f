namespace A
{
    /// <summary>
    /// Cast helper the obfuscator put in place of "as ZJN": the XJN as a ZJN, or null.
    /// </summary>
    sealed class GAN
    {
        internal static ZJN I(XJN value)
        {
            return value as ZJN;
        }
    }
}
