namespace A
{
    /// <summary>
    /// Powers of two after 0, but the type has no Flags attribute.
    /// </summary>
    internal enum WDO
    {
        I = 0,
        Z = 1,
        DL = 2,
        LL = 4,
        WL = 8,
    }
}
