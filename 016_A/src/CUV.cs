namespace A
{
    /// <summary>
    /// There is no member with value 4: WL is explicitly 5.
    /// </summary>
    internal enum CUV
    {
        I,
        Z,
        DL,
        LL,
        WL = 5
    }
}
