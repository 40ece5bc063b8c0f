namespace A
{
    /// <summary>
    /// How an item's stream is opened: read, write, read and write, create. The other names
    /// are those the parts' other versions use for the same modes (each switch of theirs
    /// keeps its cases apart): AFC reads map Z/QL/L/RT, writes WL/BL/LL, read-write DL/VL;
    /// P is the plain create; ReadOnlyNoTemp reads without a temporary copy; Original is the
    /// item's own data, read.
    /// </summary>
    public enum AKN
    {
        Read = 1,
        ReadOnly = Read,
        Z = Read,
        QL = Read,
        L = Read,
        RT = Read,
        Original = Read,
        Write = 2,
        WriteOnly = Write,
        WL = Write,
        BL = Write,
        LL = Write,
        ReadWrite = 3,
        DL = ReadWrite,
        VL = ReadWrite,
        Create = 4,
        P = Create,
        ReadOnlyNoTemp = 5,
    }
}
