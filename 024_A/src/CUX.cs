namespace A
{
    /// <summary>
    /// Kind of a file-system item. The readable names are the same values.
    /// </summary>
    public enum CUX
    {
        I = 0,
        Z = 1,
        DL = 2,
        WL = 3,
        ExistingStream = 4,

        Directory = Z,
        File = DL,
        SymbolicLink = WL,
    }
}
