namespace A
{
    /// <summary>
    /// Sequential enum with values 0 through 10, in declaration order.
    /// </summary>
    internal enum GCV
    {
        I,
        Z,
        DL,
        LL,
        WL,
        QL,
        BL,
        VL,
        OL,
        PL,
        SL
    }
}
