namespace A
{
    /// <summary>Process bitness, from the pointer size: 2, 4 or 8 bytes.</summary>
    public enum TEN
    {
        I,      // unknown
        Z,      // 16-bit
        DL,     // 32-bit
        LL,     // 64-bit
    }
}
