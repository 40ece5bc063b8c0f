namespace A
{
    /// <summary>
    /// Public enum with four sequential values, 0 through 3.
    /// </summary>
    public enum OUV
    {
        I,
        Z,
        DL,
        LL,
    }
}
