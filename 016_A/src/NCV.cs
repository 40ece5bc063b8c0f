namespace A
{
    /// <summary>
    /// Explicit values 0 through 7, in declaration order.
    /// </summary>
    internal enum NCV
    {
        I = 0,
        Z = 1,
        DL = 2,
        LL = 3,
        WL = 4,
        QL = 5,
        BL = 6,
        VL = 7,
    }
}
